/*
 * A LoadTestException subtype with no state of its own. Unlike MachineAllocationException, it does
 * not derive from NotEnoughRunResourcesException, so handlers for that type do not catch it.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToAllocateResourcesException : LoadTestException
    {
        public FailedToAllocateResourcesException()
        { }

        public FailedToAllocateResourcesException(string message)
            : base(message)
        { }

        public FailedToAllocateResourcesException(string message, Exception inner)
            : base(message, inner)
        { }

        protected FailedToAllocateResourcesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
