/*
 * Adds a FaultCause to Exception and keeps it through serialization. GetObjectData writes it as an
 * int under "FaultCause", and the protected constructor reads it back by the same key.
 * IsServiceException is derived from FaultCause, so it needs no storage.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Enum;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// A call sent through the command executor failed; FaultCause tells where, and
    /// IsServiceException is true when the service itself raised the error.
    /// </summary>
    [Serializable]
    public class CommandExecutorException : Exception
    {
        /// <summary>
        /// The private setter means only a constructor, whether building or deserializing, fixes
        /// the cause.
        /// </summary>
        public CommandExecutorFaultCauses FaultCause { get; private set; }

        public bool IsServiceException
        {
            get { return FaultCause == CommandExecutorFaultCauses.ServiceLogicFaulted; }
        }

        public CommandExecutorException(string message, CommandExecutorFaultCauses faultCause)
            : base(message)
        {
            FaultCause = faultCause;
        }

        public CommandExecutorException(string message, CommandExecutorFaultCauses faultCause, Exception innerException)
            : base(message, innerException)
        {
            FaultCause = faultCause;
        }

        protected CommandExecutorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws SerializationException when the key is missing, so this name must
            // match the one GetObjectData writes.
            FaultCause = (CommandExecutorFaultCauses)info.GetInt32("FaultCause");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("FaultCause", (int)FaultCause);
        }
    }
}
