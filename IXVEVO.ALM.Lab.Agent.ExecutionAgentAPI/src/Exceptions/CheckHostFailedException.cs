/*
 * Exception whose Message is replaced by a lookup through its inner exception. When the inner
 * exception also implements IOriginalMessageProvider, that exception's original text appears
 * instead of this one's.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable()]
	public class CheckHostFailedException : Exception, IOriginalMessageProvider
	{
		public CheckHostFailedException()
		{
		}

		public CheckHostFailedException(string message) : base(message)
		{
		}

		public CheckHostFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected CheckHostFailedException(SerializationInfo info, StreamingContext context)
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
				var exceptionAsProvider = InnerException as IOriginalMessageProvider;

				// The lookup repeats through each layer of providers. For example, a
				// TestNotValidException("bad test") wrapped in this type with message "host check"
				// makes Message return "bad test". A plain Exception as the inner exception stops
				// the lookup.
				return exceptionAsProvider != null ? exceptionAsProvider.OriginalMessage : base.Message;
			}
		}
		#endregion
	}
}
