/*
 * A PCException subtype with no state of its own, with message, inner-exception and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception for failed analyze cancel.
    /// </summary>
    [Serializable]
    public class FailedCancelAnalyzeException : PCException
    {
        public FailedCancelAnalyzeException()
        { }

        public FailedCancelAnalyzeException(string message)
            : base(message)
        { }

        public FailedCancelAnalyzeException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception during deserialization, passing the work to the base class.
        /// </summary>
        protected FailedCancelAnalyzeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
