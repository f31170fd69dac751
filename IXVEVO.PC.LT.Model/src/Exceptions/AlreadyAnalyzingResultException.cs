/*
 * A PCException subtype with no state of its own. Callers can catch it apart from other
 * PCExceptions.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class AlreadyAnalyzingResultException : PCException
    {
        public AlreadyAnalyzingResultException()
        { }

        public AlreadyAnalyzingResultException(string message)
            : base(message)
        { }

        public AlreadyAnalyzingResultException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception during deserialization; it is needed alongside [Serializable] for
        /// the type to round-trip.
        /// </summary>
        protected AlreadyAnalyzingResultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
