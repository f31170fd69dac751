/*
 * Analysis-operation exception for a failed operation. Beyond forwarding constructors, it can
 * record the operation name and the inner exception's type name in the exception's Data
 * dictionary.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class AnalysisOperationFailedException : AnalysisOperationException
    {
        public AnalysisOperationFailedException()
        {

        }

        public AnalysisOperationFailedException(string message)
            : base(message)
        {

        }

        public AnalysisOperationFailedException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected AnalysisOperationFailedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Writes under fixed keys, so a second call replaces both entries rather than adding new
        /// ones.
        /// </summary>
        public void AddAddtionalData(string operation,string innerExceptionType)
        {
            Data["Operation"]= operation;
            Data["Inner Exception type"]=innerExceptionType;
        }
    }
}
