using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// A failure of the execution agent, with the cause the server is told. The cause is found
    /// from the inner exception and may be changed afterwards.
    /// </summary>
    [Serializable]
    public class ExecutionAgentException : Exception
    {
        public ExecutionFailureCause.FailureCauses FailureCause { get; set; }

        public ExecutionAgentException()
        {
        }

        public ExecutionAgentException(string message)
            : base(message)
        {
        }

        public ExecutionAgentException(string message, Exception innerException)
            : base(message, innerException)
        {
            FailureCause = ExecutionFailureCause.FromException(innerException);
        }

        protected ExecutionAgentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            FailureCause = (ExecutionFailureCause.FailureCauses)info.GetInt32("FailureCause");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("FailureCause", (int)FailureCause);
        }
    }
}
