/*
 * PCException subtype for failures in the zip service. It declares no fields, and its constructors
 * pass the message, inner exception or serialization data to PCException unchanged.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class ZipServiceException : PCException
    {
        public ZipServiceException()
        {
        }

        public ZipServiceException(string message)
            : base(message)
        {
        }

        public ZipServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Called by runtime deserialization.
        /// </summary>
        protected ZipServiceException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
