/*
 * Serializable exception type with no members of its own; each constructor passes its arguments to
 * Exception unchanged.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable]
	public class OperationOnIdleException : Exception
	{
		#region Constructors

		public OperationOnIdleException()
		{
		}

		public OperationOnIdleException(string message) : base(message)
		{
		}

		public OperationOnIdleException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		#endregion
	}
}
