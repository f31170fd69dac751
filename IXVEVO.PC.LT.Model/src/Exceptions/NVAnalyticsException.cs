/*
 * Exception type that adds no state or behavior of its own; each constructor passes straight to
 * PCException, so handlers that catch PCException also catch it.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class NVAnalyticsException : PCException
    {
        public NVAnalyticsException() { }

        public NVAnalyticsException(string message) : base(message) { }

        public NVAnalyticsException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Deserialization constructor; together with the Serializable attribute, it lets binary
        /// serialization rebuild the exception from SerializationInfo.
        /// </summary>
        protected NVAnalyticsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
