/*
 * Base exception for analysis operations, derived from PCException. Its four constructors only
 * forward to the base, including the protected one used when the exception is deserialized.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Represents an analysis operation exception
    /// </summary>
    [Serializable]
    public class AnalysisOperationException : PCException
    {
        public AnalysisOperationException()
        {

        }

        public AnalysisOperationException(string message)
            : base(message)
        {

        }

        public AnalysisOperationException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Needed alongside [Serializable] so runtime serialization can rebuild this exception and
        /// its subclasses.
        /// </summary>
        protected AnalysisOperationException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
    }
}
