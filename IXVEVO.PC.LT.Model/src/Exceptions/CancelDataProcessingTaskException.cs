/*
 * Service exception raised to cancel a data processing task. It forwards its constructors to
 * PCServiceException and pairs itself with the CancelDataProcessingTaskFault data contract.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class CancelDataProcessingTaskException : PCServiceException
    {
        public CancelDataProcessingTaskException()
        {

        }

        public CancelDataProcessingTaskException(string message)
            : base(message)
        {

        }

        public CancelDataProcessingTaskException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        protected CancelDataProcessingTaskException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Returns the fault class paired with this exception, a PCServiceExceptionData subtype
        /// declared alongside it.
        /// </summary>
        protected override Type GetDataContractType()
        {
            return typeof(CancelDataProcessingTaskFault);
        }
    }
}
