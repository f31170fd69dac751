/*
 * Declares a serializable exception whose Message reports OriginalMessage, which is an inner
 * IOriginalMessageProvider's OriginalMessage, or else its own message.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class WrongFlowException : Exception, IOriginalMessageProvider
    {
        public WrongFlowException()
        {
        }

        public WrongFlowException(string message)
            : base(message)
        {
        }

        public WrongFlowException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected WrongFlowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Provides the potentially useful inner exception message
        /// </summary>
        public override string Message
        {
            get
            {
                return OriginalMessage;
            }
        }

        /// <summary>
        /// Provides the potentially useful inner exception message
        /// </summary>
        public virtual string OriginalMessage
        {
            get
            {
                // Only the direct InnerException is tested; when it is null or not a provider, the
                // cast yields null and this exception's own text is used.
                var exception = InnerException as IOriginalMessageProvider;
                if (exception != null)
                {
                    return exception.OriginalMessage;
                }

                // This must read base.Message, since Message itself calls this getter and would
                // recurse without end.
                return base.Message;
            }
        }
    }
}
