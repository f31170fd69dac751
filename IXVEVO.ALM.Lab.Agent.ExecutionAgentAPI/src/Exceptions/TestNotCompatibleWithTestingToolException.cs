/*
 * Serializable exception type that only forwards a message and optional inner exception to
 * Exception, so it adds no behavior of its own.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable]
	public class TestNotCompatibleWithTestingToolException : Exception
	{
		#region Constructors

		public TestNotCompatibleWithTestingToolException()
		{
		}

		public TestNotCompatibleWithTestingToolException(string message)
			: base(message)
		{
		}

		public TestNotCompatibleWithTestingToolException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		#endregion
	}
}
