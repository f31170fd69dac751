/*
 * A MachineAllocationException subtype with no state of its own. Through
 * MachineAllocationException and NotEnoughRunResourcesException it is also a LoadTestException, so
 * handlers for any of those types catch it.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// ReplaceControllerException is thrown when failed to find proper replacement controller for machine.
    /// </summary>
      [Serializable]
    public class FailedToReplaceControllerException : MachineAllocationException
    {
    public FailedToReplaceControllerException()
        { }

        public FailedToReplaceControllerException(string message)
            : base(message)
        { }

        public FailedToReplaceControllerException(string message, Exception inner)
            : base(message, inner)
        { }

        protected FailedToReplaceControllerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
