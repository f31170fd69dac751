/*
 * PCException subtype for a status update that failed. It adds no members, so the message and any
 * inner exception carry all the detail, and the protected constructor supports deserialization.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Represents an failed update status
    /// </summary>
    [Serializable]
    public class FailedUpdateStatusException : PCException
    {
        public FailedUpdateStatusException()
        {
        }

        public FailedUpdateStatusException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Pass the underlying exception as inner so its details stay reachable.
        /// </summary>
        public FailedUpdateStatusException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected FailedUpdateStatusException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
