/*
 * Reports analytics errors as a PCException subtype and keeps the serialization constructor, so an
 * instance can be rebuilt from SerializationInfo after it has been serialized.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Common.Exceptions
{
    [Serializable]
    public class NVAnalyticsException : PCException
    {
        public NVAnalyticsException() { }
        public NVAnalyticsException(string message) : base(message) { }
        public NVAnalyticsException(string message, System.Exception inner) : base(message, inner) { }
        protected NVAnalyticsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
         : base(info, context) { }
    }
}
