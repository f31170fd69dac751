/*
 * PCServiceException subtype for a case where temporary results were deleted. It forwards its
 * constructors to the base and names TempResultsDeletedFault as its data contract type.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class TempResultsDeletedException : PCServiceException
    {
        public TempResultsDeletedException()
        {

        }

        public TempResultsDeletedException(string message) : base(message)
        {

        }

        public TempResultsDeletedException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        protected TempResultsDeletedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Keep this in step with the fault class declared alongside; it is the only contract type
        /// this exception reports.
        /// </summary>
        protected override Type GetDataContractType()
        {
            return typeof(TempResultsDeletedFault);
        }
    }
}
