using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The disconnect handshake with the client failed.
    /// The message may hold a {0} place for the reason, which is the inner exception's message.
    /// </summary>
    [Serializable]
    public class TerminationHandshakeException : Exception
    {
        public TerminationHandshakeException()
        {
        }

        public TerminationHandshakeException(string message)
            : base(message)
        {
        }

        public TerminationHandshakeException(string message, Exception innerException)
            : base(innerException == null ? message : string.Format(message, innerException.Message), innerException)
        {
        }

        protected TerminationHandshakeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
