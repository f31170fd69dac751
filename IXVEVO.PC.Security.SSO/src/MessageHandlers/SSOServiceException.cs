/*
 * Defines the exception for SSO service failures, extending PCServiceException and reporting
 * SSOServiceExceptionData as its data contract type.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace IXVEVO.PC.Security.SSO.MessageHandlers
{
    [Serializable]
    public class SSOServiceException : PCServiceException
    {
        public SSOServiceException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Rebuilds the exception from serialized data, the constructor that runtime serialization
        /// of a Serializable exception relies on.
        /// </summary>
        protected SSOServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public SSOServiceException(string message) : base(message) { }

        protected override Type GetDataContractType()
        {
            return typeof(SSOServiceExceptionData);
        }
    }
}
