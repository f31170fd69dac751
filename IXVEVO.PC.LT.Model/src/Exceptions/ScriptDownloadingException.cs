/*
 * Signals a failed script download while a run starts up. Deriving from RunInitializationException
 * lets handlers for run-initialization failures catch it, and every constructor only forwards to
 * that base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Thrown if script downloading fails.
	/// </summary>
	[System.Serializable]
	public class ScriptDownloadingException : RunInitializationException
	{
		#region ctors
		public ScriptDownloadingException()
		{
		}

		public ScriptDownloadingException(string message) 
			: base(message)
		{
		}

		public ScriptDownloadingException(string message, System.Exception inner) 
			: base(message, inner)
		{
		}

		protected ScriptDownloadingException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}

		#endregion
	}
}
