/*
 * Exception that passes the innermost provider's message up through Message. Wrapping one provider
 * exception in another therefore keeps the earliest provider text rather than the outer wrapper's
 * text.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable]
	public class TestingToolNonOperationalException : Exception, IOriginalMessageProvider
	{
		#region Constructor
		public TestingToolNonOperationalException()
		{
		}

		public TestingToolNonOperationalException(string message) : base(message)
		{
		}

		public TestingToolNonOperationalException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected TestingToolNonOperationalException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion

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
				// If the inner exception is null or not an IOriginalMessageProvider, the cast
				// yields null and base.Message is returned. For example, new this("tool down", new
				// Exception("x")) reports "tool down".
				var exceptionAsProvider = InnerException as IOriginalMessageProvider;

				return exceptionAsProvider != null ? exceptionAsProvider.OriginalMessage : base.Message;
			}
		}
		#endregion
	}
}
