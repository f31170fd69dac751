/*
 * Carries no data beyond Exception: the public constructors hand the message and inner exception
 * to the base. The protected constructor, together with [Serializable], lets a formatter rebuild
 * the exception from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The callback service of the client is flagged as down.
    /// </summary>
    [Serializable]
    public class CallbackServiceUnavailableException : Exception
    {
        public CallbackServiceUnavailableException()
        {
        }

        public CallbackServiceUnavailableException(string message)
            : base(message)
        {
        }

        public CallbackServiceUnavailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CallbackServiceUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
