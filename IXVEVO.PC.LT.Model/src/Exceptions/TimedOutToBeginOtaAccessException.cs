/*
 * OTAAccessException subtype for a timeout before OTA access begins. It exposes only message and
 * inner-exception constructors, so its base's overloads that fill Data are not reachable through
 * it.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class TimedOutToBeginOtaAccessException : OTAAccessException
    {
        public TimedOutToBeginOtaAccessException() { }

        public TimedOutToBeginOtaAccessException(string message) : base(message) { }

        public TimedOutToBeginOtaAccessException(string message, Exception inner) : base(message, inner) { }

        protected TimedOutToBeginOtaAccessException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
