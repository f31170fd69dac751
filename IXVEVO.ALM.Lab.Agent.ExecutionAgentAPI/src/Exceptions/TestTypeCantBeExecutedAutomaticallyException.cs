/*
 * Public serializable exception for a test type that can't run automatically, whose Message yields
 * OriginalMessage. The lookup recurses through inner exceptions that implement
 * IOriginalMessageProvider and returns the base message of the deepest exception in that unbroken
 * chain.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class TestTypeCantBeExecutedAutomaticallyException : Exception, IOriginalMessageProvider
    {
        public TestTypeCantBeExecutedAutomaticallyException()
        {
        }

        public TestTypeCantBeExecutedAutomaticallyException(string message)
            : base(message)
        {
        }

        public TestTypeCantBeExecutedAutomaticallyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TestTypeCantBeExecutedAutomaticallyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Message
        {
            get { return OriginalMessage; }
        }

        public virtual string OriginalMessage
        {
            get
            {
                var originalMessageProvider = InnerException as IOriginalMessageProvider;
                if (originalMessageProvider != null) {
                    return originalMessageProvider.OriginalMessage;
                }

                // Reached when InnerException is null or doesn't implement the interface. It
                // returns the message passed to the constructor, or the default Exception text
                // when none was given.
                return base.Message;
            }
        }
    }
}
