/*
 * Signals a failed upload of a result file. It adds no state, and all four constructors forward to
 * LoadTestException, so it can be caught by its own type or through that base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Thrown if result file uploading fails.
	/// </summary>
	[System.Serializable]
	public class ResultFileUploadingException : LoadTestException
	{
		#region ctors
		public ResultFileUploadingException()
		{
		}

		public ResultFileUploadingException(string message) 
			: base(message)
		{
		}

		public ResultFileUploadingException(string message, System.Exception inner) 
			: base(message, inner)
		{
		}

		protected ResultFileUploadingException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}

		#endregion
	}
}
