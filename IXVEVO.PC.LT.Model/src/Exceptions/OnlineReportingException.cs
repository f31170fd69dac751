using System;
using IXVEVO.PC.Globalization;
using IXVEVO.PC.LT.Model;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an Online Reporting Service Preconfigured Machine 
    /// </summary>
    [Serializable]
    public class OnlineReportingException : LoadTestException
    {
        /// <summary>
        /// The message is looked up when the exception is built, so it follows the current resource
        /// culture.
        /// </summary>
        public OnlineReportingException() : base(IXVEVO.PC.Globalization.ResourceManager.ExceptionMessages[StringKey.LTERR112])
        {} 

        /// <summary>
        /// Create new OnlineReportingException with message
        /// </summary>
        /// <param name="message"></param>
        public OnlineReportingException(string message) : base(message)
        {}

        public OnlineReportingException(string message, Exception inner) : base(message, inner)
        {}

        protected OnlineReportingException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context)
        {}
    }
}
