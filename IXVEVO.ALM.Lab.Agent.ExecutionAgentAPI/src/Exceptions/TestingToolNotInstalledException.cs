/*
 * Exception that implements IOriginalMessageProvider and routes Message through OriginalMessage,
 * so an inner provider's text replaces this exception's own message.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable()]
	public class TestingToolNotInstalledException : Exception, IOriginalMessageProvider
	{
		public TestingToolNotInstalledException()
		{
		}

		public TestingToolNotInstalledException(string message) : base(message)
		{
		}

		public TestingToolNotInstalledException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected TestingToolNotInstalledException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#region Overrides
		public override string Message
		{
			get { return OriginalMessage; }
		}
		#endregion

		#region IOriginalMessageProvider Implemenetation

		public virtual string OriginalMessage
		{
			get
			{
				// Each provider in the chain asks its own inner exception, so the message comes
				// from the last provider before a non-provider or a missing inner exception.
				// Example: this("outer") wrapping TestNotValidException("inner") gives "inner".
				var exceptionAsProvider = InnerException as IOriginalMessageProvider;

				return exceptionAsProvider != null ? exceptionAsProvider.OriginalMessage : base.Message;
			}
		}
		#endregion
	}
}
