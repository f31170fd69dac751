using System;
using System.Runtime.Serialization;
using IXVEVO.PC.LT.Model.DataProcessor;


namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// FailedToAnalyzeResultException indicates exception from analyze logic.
    /// </summary>
    [Serializable]
    public class FailedToAnalyzeResultException : AnalysisOperationFailedException
    {
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public FailedToAnalyzeResultException()
        { }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="message">Summary of the reason for the exception.</param>
        public FailedToAnalyzeResultException(string message)
            : base(message)
        { }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="message">Summary of the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference Nothing in Visual Basic) if no inner exception is specified. </param>
        public FailedToAnalyzeResultException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="info">Represents the SerializationInfo of the exception.</param>
        /// <param name="context">Represents the context information about the source or destination.</param>
        protected FailedToAnalyzeResultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
