/*
 * Reports that a run is not active, with messages built from localized templates that take the run
 * id.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Serializable exception. Thrown whenever a particular run does not exist.
	/// </summary>
	[System.Serializable]
	public class RunIsNotActiveException : LoadTestException
	{
		public RunIsNotActiveException(int runID) : base(string.Format(ResourceManager.ExceptionMessages[StringKey.strRunIsNotActiveOEx], runID))
		{
		}

		/// <summary>
		/// Uses a different template that also receives controllerDown; string.Format writes the
		/// bool as True or False, so run 7 with true supplies 7 and True as the two arguments.
		/// </summary>
		public RunIsNotActiveException(int runID, bool controllerDown) : 
			base(string.Format(ResourceManager.ExceptionMessages[StringKey.strRunIsNotRunningAndControllerDown], runID, controllerDown))
		{
		}

		public RunIsNotActiveException(string message) 
			: base(message)
		{
		}

		public RunIsNotActiveException(string message, System.Exception inner) 
			: base(message, inner)
		{
		}

		protected RunIsNotActiveException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
