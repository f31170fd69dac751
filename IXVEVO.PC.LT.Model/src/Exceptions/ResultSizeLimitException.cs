using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// ResultSizeLimitException. Thrown if result files size exceeds a predefined size-limit.
	/// </summary>
	[System.Serializable]
	public class ResultSizeLimitException : PCException
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ResultSizeLimitException()
		{
		}

		/// <summary>
		/// cTOR
		/// </summary>
		/// <param name="qcRunID"></param>
		/// <param name="fileName"></param>
		/// <param name="sizeInBytes"></param>
		/// <param name="sizeLimitInGB"></param>
		public ResultSizeLimitException(int qcRunID, string fileName, long sizeInBytes, double sizeLimitInGB)
		{
			// Data.Add throws on a duplicate key, so each key is added only once, here in the
			// constructor. The sizes are mixed units: Size is in bytes and SizeLimit is in GB.
			this.Data.Add("FileName", fileName);
			this.Data.Add("Size", sizeInBytes);
			this.Data.Add("SizeLimit", sizeLimitInGB);
			this.Data.Add("QCRunID", qcRunID);
		}

		/// <summary>
		/// cTOR
		/// </summary>
		/// <param name="message"></param>
		public ResultSizeLimitException(string message) 
			: base(message)
		{
		}

		/// <summary>
		/// cTOR
		/// </summary>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		public ResultSizeLimitException(string message, System.Exception inner) 
			: base(message, inner)
		{
		}

		/// <summary>
		/// Serialization Ctor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ResultSizeLimitException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}
	}
}
