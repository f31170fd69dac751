/*
 * Derives directly from PCException, not from AnalysisOperationException, so handlers written for
 * AnalysisOperationException do not catch it. It carries no state of its own.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class AnalyzeOperationCanceledException : PCException
    {
        public AnalyzeOperationCanceledException()
        { }

        public AnalyzeOperationCanceledException(string message)
            : base(message)
        { }

        public AnalyzeOperationCanceledException(string message, Exception inner)
            : base(message, inner)
        { }

        protected AnalyzeOperationCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
