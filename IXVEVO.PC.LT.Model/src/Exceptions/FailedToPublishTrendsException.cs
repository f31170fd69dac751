using System;
using System.Linq;
using System.Runtime.Serialization;


namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// FailedToPublishTrendsException indicates exception from trending operation.
    /// </summary>
    [Serializable]
    public class FailedToPublishTrendsException : AnalysisOperationFailedException
    {
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public FailedToPublishTrendsException()
        { }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="message">Summary of the reason for the exception.</param>
        public FailedToPublishTrendsException(string message)
            : base(message)
        { }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="message">Summary of the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference Nothing in Visual Basic) if no inner exception is specified. </param>
        public FailedToPublishTrendsException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="info">Represents the SerializationInfo of the exception.</param>
        /// <param name="context">Represents the context information about the source or destination.</param>
        protected FailedToPublishTrendsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
