/*
 * Plain exception type with no members of its own; every constructor hands its arguments straight
 * to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	public class CanNotReleaseApplication : Exception
	{
		#region Constructors

		public CanNotReleaseApplication()
		{
		}

		public CanNotReleaseApplication(string message): base(message)
		{
		}

		public CanNotReleaseApplication(string message, Exception innerException): base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the message and inner exception from serialized data through the base
		/// constructor.
		/// </summary>
		protected CanNotReleaseApplication(SerializationInfo info, StreamingContext context): base(info, context)
		{
		}

		#endregion
	}
}
