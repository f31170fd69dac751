/*
 * Raised when a PAL report item cannot be generated. As an AnalysisOperationFailedException it
 * inherits AddAddtionalData, so callers can attach the operation and the inner exception type to
 * Data.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToGeneratePALReportItemException : AnalysisOperationFailedException
    {
        public FailedToGeneratePALReportItemException()
        {

        }

        public FailedToGeneratePALReportItemException(string message)
            : base(message)
        {

        }

        public FailedToGeneratePALReportItemException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Lets runtime deserialization rebuild the exception through the base constructor chain.
        /// </summary>
        protected FailedToGeneratePALReportItemException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
    }
}
