/*
 * A plain Exception subtype with the usual four constructors; each one passes its arguments to the
 * base. The protected serialization constructor restores Message and InnerException from
 * SerializationInfo when the exception is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The communication with the other side could not be established.
    /// </summary>
    [Serializable]
    public class CommunicationInitException : Exception
    {
        public CommunicationInitException()
        {
        }

        public CommunicationInitException(string message)
            : base(message)
        {
        }

        public CommunicationInitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CommunicationInitException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
