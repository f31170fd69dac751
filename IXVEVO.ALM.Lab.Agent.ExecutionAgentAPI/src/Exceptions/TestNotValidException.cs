/*
 * Exception whose Message comes from the provider chain beneath it. An inner
 * IOriginalMessageProvider supplies the text; otherwise this exception's own message is used.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable()]
	public class TestNotValidException : Exception, IOriginalMessageProvider
	{
		#region Constructor
		public TestNotValidException()
		{
		}

		public TestNotValidException(string message) : base(message)
		{
		}

		public TestNotValidException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected TestNotValidException(SerializationInfo info, StreamingContext context)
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
				// Because providers delegate in turn, a chain such as this type over
				// InitTestingToolException("no license") over Exception("io") yields "no license":
				// the plain Exception at the end is never consulted.
				var exceptionAsProvider = InnerException as IOriginalMessageProvider;

				return exceptionAsProvider != null ? exceptionAsProvider.OriginalMessage : base.Message;
			}
		}
		#endregion
	}
}
