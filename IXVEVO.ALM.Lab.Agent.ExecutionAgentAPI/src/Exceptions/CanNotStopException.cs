using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// An exception indicated the execution can not be stopped
    /// </summary>
    [Serializable]
    public class CanNotStopException : Exception
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public CanNotStopException()
        {
        }

        /// <summary>
        /// Ctor with message
        /// </summary>
        /// <param name="message">Message</param>
        public CanNotStopException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Ctor with message and inner exception
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerException">Inner exception</param>
        public CanNotStopException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization ctor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Stream context</param>
        protected CanNotStopException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
