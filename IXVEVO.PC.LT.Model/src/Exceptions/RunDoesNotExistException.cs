using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Serializable exception. Thrown if a particular run does not belong to any active worker.
	/// </summary>
	[System.Serializable]
	public class RunDoesNotExistException : LoadTestException
	{
		#region ctors
		/// <summary>
		/// For a client rebuilding the exception from its fault (the text comes with the fault).
		/// </summary>
		public RunDoesNotExistException()
		{
		}

		/// <summary>
		/// Default ctor. Throws the exception with run id specified.
		/// </summary>
		/// <param name="runID">PC run id</param>
		public RunDoesNotExistException(int runID)
			: base(string.Format(ResourceManager.ExceptionMessages[StringKey.strRunDoesNotExistOEx], runID))
		{
		}

		/// <summary>
		/// ctor with inner exception.
		/// </summary>
		/// <param name="runID">PC run id</param>
		/// <param name="inner">inner exception.</param>
		public RunDoesNotExistException(int runID, System.Exception inner)
			: base(string.Format(ResourceManager.ExceptionMessages[StringKey.strRunDoesNotExistOEx], runID), inner)
		{
		}

		/// <summary>
		/// Default ctor with parameters.
		/// </summary>
		/// <param name="qcRunId">QC run id</param>
		/// <param name="qcDomain">Run domain</param>
		/// <param name="qcProject">Run project</param>
		public RunDoesNotExistException(int qcRunId, string qcDomain, string qcProject)
			: base(string.Format(ResourceManager.ExceptionMessages[StringKey.strSpecifiedRunDoesNotExist], qcRunId, qcDomain, qcProject))
		{
		}

		/// <summary>
		/// Uses a separate format string that takes the name and value of the lookup parameter, for
		/// runs found by something other than the run id.
		/// </summary>
		public RunDoesNotExistException(string qcParamName, int qcParamValue, string qcDomain, string qcProject):
            base(string.Format(ResourceManager.ExceptionMessages[StringKey.strSpecifiedRunDoesNotExist_Alt], qcParamName, qcParamValue, qcDomain, qcProject))
        {
        }

		public RunDoesNotExistException(int qcRunId, string qcDomain, string qcProject, System.Exception inner)
			: base(string.Format(ResourceManager.ExceptionMessages[StringKey.strSpecifiedRunDoesNotExist], qcRunId, qcDomain, qcProject), inner)
		{
		}

		protected RunDoesNotExistException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion


		/// <summary>
		/// Overriden for returning the type of the data contract that is used for fault communication.
		/// Must be overriden in each sub-class.
		/// </summary>
		/// <returns>type of the data contract that is used for fault communication</returns>
		protected override System.Type GetDataContractType()
		{
			// Maps this exception to its own fault contract, so clients can tell a missing run
			// apart from other service faults.
			return typeof (RunDoesNotExistFault);
		}
	}
}
