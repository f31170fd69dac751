/*
 * Serializable exception type that adds no members; its three constructors pass the message and
 * inner exception on to Exception unchanged.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable]
	public class DecryptionException : Exception
	{
		#region Constructors

		public DecryptionException()
		{
		}

		public DecryptionException(string message) : base(message)
		{
		}

		public DecryptionException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		#endregion
	}
}
