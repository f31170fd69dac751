using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// MachineAllocationException is being thrown when there is no enough machines to allcate, so that a run could execute.
    /// </summary>
    [Serializable]
    public class MachineAllocationException : NotEnoughRunResourcesException
    {
        /// <summary>
        /// Catching NotEnoughRunResourcesException also catches this machine shortage.
        /// </summary>
        public MachineAllocationException()
        { }

        public MachineAllocationException(string message)
            : base(message)
        { }

        public MachineAllocationException(string message, Exception inner)
            : base(message, inner)
        { }

        protected MachineAllocationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
