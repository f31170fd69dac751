/*
 * PCException subtype for a failed OTA download. It adds no state, and its constructors forward
 * the message, inner exception or serialization data unchanged to the base.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToDownloadOTAException : PCException
    {
        public FailedToDownloadOTAException()
        {
        }

        public FailedToDownloadOTAException(string message)
            : base(message)
        {
        }

        public FailedToDownloadOTAException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Protected, so only runtime deserialization and subclasses call it.
        /// </summary>
        protected FailedToDownloadOTAException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
