/*
 * LoadTestException subtype that marks a load test failure as unrecoverable. Subclasses such as
 * FailedToSetAppParamsRuntimeValuesException inherit that classification, and the constructors
 * only forward to the base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class LTUnrecoverableException : LoadTestException
    {
        public LTUnrecoverableException()
        {

        }

        public LTUnrecoverableException(string message)
            : base(message)
        {

        }

        public LTUnrecoverableException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected LTUnrecoverableException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {

        }
    }
}
