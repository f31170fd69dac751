/*
 * Holds only what Exception holds. The three public constructors forward the message and inner
 * exception, and the protected one, required by [Serializable], rebuilds them from
 * SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The communication layer could not be closed.
    /// </summary>
    [Serializable]
    public class CommunicationShutdownException : Exception
    {
        public CommunicationShutdownException()
        {
        }

        public CommunicationShutdownException(string message)
            : base(message)
        {
        }

        public CommunicationShutdownException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CommunicationShutdownException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
