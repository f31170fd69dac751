/*
 * Serializable exception with the four standard Exception constructors and no added members, so
 * its Message is the one it was built with.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class TTInfoNotSetException : Exception
    {
        public TTInfoNotSetException()
        {
        }

        public TTInfoNotSetException(String message)
            : base(message)
        {
        }

        public TTInfoNotSetException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, which lets the [Serializable] type be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected TTInfoNotSetException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
