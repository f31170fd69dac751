/*
 * A subtype of AnalysisOperationException with no state of its own, so handlers that catch
 * AnalysisOperationException also receive it.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception for analysis operation cancel.
    /// </summary>
    [Serializable]
    public class AnalysisOperationCanceldException : AnalysisOperationException
    { 
        public AnalysisOperationCanceldException()
        { }

        public AnalysisOperationCanceldException(string message)
            : base(message)
        { }

        public AnalysisOperationCanceldException( string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception during deserialization, passing the work to the base class.
        /// </summary>
        protected AnalysisOperationCanceldException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
     }
}
