using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Common.Exceptions
{
    /// <summary>
    /// A service exception that crosses WCF as a data contract fault: the service side sends
    /// the data contract that GetDataContractType names, and the client side rebuilds the
    /// exception from it with SetBasicData.
    /// </summary>
    [Serializable]
    public class PCServiceException : PCException
    {
        private string _message;
        private string _stackTrace;

        public PCServiceException() { }
        public PCServiceException(string message) : base(message) { }
        public PCServiceException(string message, Exception inner) : base(message, inner) { }
        protected PCServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override string Message
        {
            get { return _message ?? base.Message; }
        }

        public override string StackTrace
        {
            get { return _stackTrace ?? base.StackTrace; }
        }

        /// <summary>
        /// The data contract type of this exception's fault.
        /// </summary>
        public Type DataContractType
        {
            get { return GetDataContractType(); }
        }

        /// <summary>
        /// Overridden by each sub-class that has its own fault data contract.
        /// </summary>
        protected virtual Type GetDataContractType()
        {
            return typeof(PCServiceExceptionData);
        }

        /// <summary>
        /// Restores the data that came with a fault.
        /// </summary>
        public void SetBasicData(string message, string stackTrace, string helpLink)
        {
            _message = message;
            _stackTrace = stackTrace;
            HelpLink = helpLink;
        }
    }
}
