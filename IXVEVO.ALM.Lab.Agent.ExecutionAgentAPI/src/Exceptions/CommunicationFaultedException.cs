using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// An exception indicated the communication with the Execution Server is faulted
    /// </summary>
    [Serializable]
    public class CommunicationFaultedException : Exception
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public CommunicationFaultedException()
        {
        }

        /// <summary>
        /// Ctor with message
        /// </summary>
        /// <param name="message">Message</param>
        public CommunicationFaultedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Ctor with message and inner exception
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerException">Inner exception</param>
        public CommunicationFaultedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization ctor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Stream context</param>
        protected CommunicationFaultedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
