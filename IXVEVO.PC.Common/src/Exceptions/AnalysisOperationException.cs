/*
 * Signals that an analysis operation failed; it extends PCException and is the base for more
 * specific analysis errors such as cancellation.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Common.Exceptions
{
    [Serializable]
    public class AnalysisOperationException : PCException
    {
        public AnalysisOperationException() { }
        public AnalysisOperationException(string message) : base(message) { }
        public AnalysisOperationException(string message, Exception inner) : base(message, inner) { }
        protected AnalysisOperationException(
           SerializationInfo info,
           StreamingContext context)
            : base(info, context) { }
    }
}
