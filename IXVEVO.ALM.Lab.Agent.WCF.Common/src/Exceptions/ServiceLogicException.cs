/*
 * Exception type for an error raised inside the service logic. It has the standard three
 * constructors and a serialization constructor for crossing serialization boundaries.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// An error occurred in the service logic.
    /// </summary>
    [Serializable]
    public class ServiceLogicException : Exception
    {
        public ServiceLogicException()
        {
        }

        public ServiceLogicException(string message)
            : base(message)
        {
        }

        public ServiceLogicException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; only the base Exception state is involved.
        /// </summary>
        protected ServiceLogicException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
