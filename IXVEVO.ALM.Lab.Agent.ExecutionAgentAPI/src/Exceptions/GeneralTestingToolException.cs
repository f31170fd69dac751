using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class GeneralTestingToolException : Exception, IOriginalMessageProvider
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public GeneralTestingToolException()
        {
        }

        /// <summary>
        /// Ctor with message
        /// </summary>
        /// <param name="message">Message</param>
        public GeneralTestingToolException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Ctor with message and inner exception
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerException">Inner exception</param>
        public GeneralTestingToolException(string message, Exception innerException) : base(message, innerException)
        {       
        }

        /// <summary>
        /// Serialization ctor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Stream context</param>
        protected GeneralTestingToolException(SerializationInfo info, StreamingContext context)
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
                // Message delegates to OriginalMessage, so a subclass that overrides
                // OriginalMessage changes Message as well.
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
                // If the inner exception also provides an original message, that one wins,
                // following nested providers down the chain. For example, wrapping a
                // WrongFlowException("x") gives Message "x".
                var exception = InnerException as IOriginalMessageProvider;
                if (exception != null)
                {
                    return exception.OriginalMessage;
                }

                // Use base.Message, not Message, because Message calls back into this getter and
                // would recurse without end.
                return base.Message;
            }
        }
    }
}
