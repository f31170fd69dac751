/*
 * Exception type for a service host that could not be shut down. It has the standard three
 * constructors plus a serialization constructor that restores the base state.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The service host could not be shut down.
    /// </summary>
    [Serializable]
    public class ServiceShutdownException : Exception
    {
        public ServiceShutdownException()
        {
        }

        public ServiceShutdownException(string message)
            : base(message)
        {
        }

        public ServiceShutdownException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the class adds no fields to restore.
        /// </summary>
        protected ServiceShutdownException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
