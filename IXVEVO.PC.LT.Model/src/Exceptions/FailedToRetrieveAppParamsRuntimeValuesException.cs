/*
 * LoadTestException subtype for a failure to retrieve the runtime values of app params. It holds
 * no state of its own, and each constructor forwards its arguments to LoadTestException.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToRetrieveAppParamsRuntimeValuesException : LoadTestException
    {
        public FailedToRetrieveAppParamsRuntimeValuesException()
        {

        }

        public FailedToRetrieveAppParamsRuntimeValuesException(string message)
            : base(message)
        {

        }

        public FailedToRetrieveAppParamsRuntimeValuesException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Required for [Serializable] types so the exception can be rebuilt after serialization.
        /// </summary>
        protected FailedToRetrieveAppParamsRuntimeValuesException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
    }
}
