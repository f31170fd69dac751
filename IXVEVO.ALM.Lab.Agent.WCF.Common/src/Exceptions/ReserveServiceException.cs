/*
 * Exception type for a testing tool service that fails to reserve the testing tool. It has the
 * standard message and inner-exception constructors and a serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The testing tool service could not reserve the testing tool.
    /// </summary>
    [Serializable]
    public class ReserveServiceException : Exception
    {
        public ReserveServiceException()
        {
        }

        public ReserveServiceException(string message)
            : base(message)
        {
        }

        public ReserveServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; only the state kept by the base Exception
        /// is restored.
        /// </summary>
        protected ReserveServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
