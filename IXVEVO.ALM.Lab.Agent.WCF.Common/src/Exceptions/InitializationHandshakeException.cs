using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The connect handshake with the client failed.
    /// The message may hold a {0} place for the reason, which is the inner exception's message.
    /// </summary>
    [Serializable]
    public class InitializationHandshakeException : Exception
    {
        public InitializationHandshakeException()
        {
        }

        public InitializationHandshakeException(string message)
            : base(message)
        {
        }

        public InitializationHandshakeException(string message, Exception innerException)
            : base(innerException == null ? message : string.Format(message, innerException.Message), innerException)
        {
        }

        protected InitializationHandshakeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
