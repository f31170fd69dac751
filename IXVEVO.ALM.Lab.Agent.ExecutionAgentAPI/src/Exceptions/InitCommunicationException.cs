/*
 * Serializable exception type with no members of its own. The message and inner exception given to
 * its constructors are kept by the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable]
	public class InitCommunicationException : Exception
	{
		#region Constructors

		public InitCommunicationException()
		{
		}

		public InitCommunicationException(string message) : base(message)
		{
		}

		public InitCommunicationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InitCommunicationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
