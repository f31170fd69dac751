/*
 * PCException subtype for a cancelled OTA access. It derives from PCException directly, not from
 * OTAAccessException, so handlers for that type do not catch it.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class OtaAccessCanceledException : PCException
    {
        public OtaAccessCanceledException() { }

        public OtaAccessCanceledException(string message) : base(message) { }

        public OtaAccessCanceledException(string message, Exception inner) : base(message, inner) { }

        protected OtaAccessCanceledException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
