/*
 * LoadTestException subtype for a failure to use an LG. It adds no fields, and each of its four
 * constructors forwards to the matching LoadTestException constructor.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToUseLGException : LoadTestException
    {
        public FailedToUseLGException()
        {

        }

        public FailedToUseLGException(string message)
            : base(message)
        {

        }

        public FailedToUseLGException(string message, Exception inner)
            : base(message, inner)
        {

        }

        protected FailedToUseLGException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {

        }
    }
}
