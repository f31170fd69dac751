using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// An exception indicated the testing tool was not responsive
    /// </summary>
    [Serializable]
    public class TestingToolNotResponsiveException : Exception
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public TestingToolNotResponsiveException()
        {
        }

        /// <summary>
        /// Ctor with message
        /// </summary>
        /// <param name="message">Message</param>
        public TestingToolNotResponsiveException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Ctor with message and inner exception
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="innerException">Inner exception</param>
        public TestingToolNotResponsiveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization ctor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Stream context</param>
        protected TestingToolNotResponsiveException(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
