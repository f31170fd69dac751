/*
 * Exception type for a testing tool service that fails to release the testing tool. It offers the
 * usual constructors and a serialization constructor, so its message and inner exception survive
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The testing tool service could not release the testing tool.
    /// </summary>
    [Serializable]
    public class ReleaseServiceException : Exception
    {
        public ReleaseServiceException()
        {
        }

        public ReleaseServiceException(string message)
            : base(message)
        {
        }

        public ReleaseServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; the class stores no fields of its own.
        /// </summary>
        protected ReleaseServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
