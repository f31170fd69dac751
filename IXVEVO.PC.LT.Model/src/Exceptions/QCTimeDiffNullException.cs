/*
 * A PCException subtype with no state of its own, offering message, inner-exception and
 * serialization constructors.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class QCTimeDiffNullException : PCException
    {
        public QCTimeDiffNullException()
        { }

        public QCTimeDiffNullException(string message)
            : base(message)
        { }

        public QCTimeDiffNullException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Rebuilds the exception during deserialization, passing the work to the base class.
        /// </summary>
        protected QCTimeDiffNullException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
