/*
 * Exception type for a primary service that cannot be initialized. It has the usual message and
 * inner-exception constructors and a serialization constructor, so it keeps both when serialized.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The primary service could not be initialized.
    /// </summary>
    [Serializable]
    public class ServiceInitalizationException : Exception
    {
        public ServiceInitalizationException()
        {
        }

        public ServiceInitalizationException(string message)
            : base(message)
        {
        }

        public ServiceInitalizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data; no extra fields are restored.
        /// </summary>
        protected ServiceInitalizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
