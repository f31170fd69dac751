/*
 * Serializable exception for a failed testing-tool reservation whose Message comes from
 * OriginalMessage instead of its own text. When the inner exception implements
 * IOriginalMessageProvider, that inner exception supplies the message, so nested providers pass
 * the innermost text up the chain.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    internal class CanNotReserveTestingToolException : Exception, IOriginalMessageProvider
    {
        public CanNotReserveTestingToolException()
        {
        }

        public CanNotReserveTestingToolException(string message)
            : base(message)
        {
        }

        public CanNotReserveTestingToolException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CanNotReserveTestingToolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Message
        {
            get { return OriginalMessage; }
        }

        public virtual string OriginalMessage
        {
            get
            {
                // For example, if this exception is built with "outer" around an inner provider
                // whose OriginalMessage is "busy", Message returns "busy" and the outer text is
                // dropped.
                var originalMessageProvider = InnerException as IOriginalMessageProvider;
                if (originalMessageProvider != null)
                {
                    return originalMessageProvider.OriginalMessage;
                }
                return base.Message;
            }
        }
    }
}
