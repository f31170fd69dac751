using System;
using System.Runtime.Serialization;


namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// this exception indicate that an SLA related configured problem has been detected by PC.  
    /// </summary>
    [Serializable]
    public class FailedToPublishSLAException : AnalysisOperationFailedException
    {
        /// <summary>
        /// Catching AnalysisOperationFailedException also catches this SLA publishing failure.
        /// </summary>
        public FailedToPublishSLAException()
        { }

        public FailedToPublishSLAException(string message) : base(message)
        {}

        public FailedToPublishSLAException(string message, Exception inner)
            : base(message, inner)
        {}

        protected FailedToPublishSLAException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {}
    }
}
