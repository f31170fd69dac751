/*
 * Signals a failed controller launch as a kind of RunInitializationException, so code that catches
 * run-initialization failures handles it too. Every constructor just forwards to the base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
	/// <summary>
	/// Thrown if launch cntrl fails. 
	/// </summary>
	[System.Serializable]
	public class LaunchCntrlException : RunInitializationException
	{
		#region ctors
		public LaunchCntrlException()
		{
		}

		public LaunchCntrlException(string message) 
			: base(message)
		{
		}

		public LaunchCntrlException(string message, System.Exception inner) 
			: base(message, inner)
		{
		}

		protected LaunchCntrlException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}

		#endregion
	}
}
