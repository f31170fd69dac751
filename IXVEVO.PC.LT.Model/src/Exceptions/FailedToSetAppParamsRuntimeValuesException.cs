/*
 * Failure to set the runtime values of app params. It is classed under LTUnrecoverableException
 * rather than directly under LoadTestException, so handlers catching that type also catch this
 * one. Its constructors only forward to the base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToSetAppParamsRuntimeValuesException : LTUnrecoverableException
    {
        public FailedToSetAppParamsRuntimeValuesException()
        {

        }

        public FailedToSetAppParamsRuntimeValuesException(string message)
            : base(message)
        {

        }

        public FailedToSetAppParamsRuntimeValuesException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected FailedToSetAppParamsRuntimeValuesException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {

        }
    }
}
