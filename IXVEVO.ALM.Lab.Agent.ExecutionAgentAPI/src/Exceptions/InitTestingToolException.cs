/*
 * Exception that reports the original message of the innermost chain of wrapped
 * IOriginalMessageProvider exceptions as its Message, so wrapping it keeps the first provider's
 * text visible.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
	[Serializable]
	public class InitTestingToolException : Exception, IOriginalMessageProvider
	{
		#region Constructor
		public InitTestingToolException()
		{
		}

		public InitTestingToolException(string message) : base(message)
		{
		}

		public InitTestingToolException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InitTestingToolException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Message and OriginalMessage return the same text. Overriding the virtual OriginalMessage
		/// in a subclass therefore changes Message as well.
		/// </summary>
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

				// Falls back to this exception's own message when there is no inner exception, or
				// when the inner one is not a provider.
				return exceptionAsProvider != null ? exceptionAsProvider.OriginalMessage : base.Message;
			}
		}
		#endregion
	}
}
