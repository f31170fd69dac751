/*
 * Marks an analysis operation that was cancelled; because it derives from
 * AnalysisOperationException, a handler that catches the base type also receives cancellations
 * unless this type is caught first.
 */
using System;

namespace IXVEVO.PC.Common.Exceptions
{
    [Serializable]
    public class AnalyzeOperationCanceledException : AnalysisOperationException
    {
        public AnalyzeOperationCanceledException() { }
        public AnalyzeOperationCanceledException(string message) : base(message) { }
        public AnalyzeOperationCanceledException(string message, Exception inner) : base(message, inner) { }
        protected AnalyzeOperationCanceledException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
