/*
 * Adds nothing to Exception: the public constructors pass the message and inner exception to the
 * base. The protected one lets a formatter rebuild the exception from SerializationInfo, which a
 * [Serializable] exception needs in order to round-trip.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The command receiver failed to receive a WCF contract method.
    /// </summary>
    [Serializable]
    public class CommandRecieverException : Exception
    {
        public CommandRecieverException()
        {
        }

        public CommandRecieverException(string message)
            : base(message)
        {
        }

        public CommandRecieverException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CommandRecieverException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
