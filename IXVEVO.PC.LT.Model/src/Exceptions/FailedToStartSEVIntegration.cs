/*
 * LoadTestException subtype for a failure to start the SEV integration. It carries no extra data,
 * and its constructors pass the message, inner exception or serialization state straight to the
 * base.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToStartSEVIntegration : LoadTestException
    {
        public FailedToStartSEVIntegration()
        {
        }

        public FailedToStartSEVIntegration(string message) : base(message)
        {
        }

        public FailedToStartSEVIntegration(string message, Exception inner) : base(message, inner)
        {
        }

        protected FailedToStartSEVIntegration(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
