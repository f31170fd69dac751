using System;
using System.Runtime.Serialization;
using IXVEVO.PC.LT.Model;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    ///  This exception is thrown when there are not enough hosts in state available for a specified number of VUsers.
    /// </summary>
    [System.Serializable]
    public class NotEnoughAvailableHostsException : MachineAllocationException
    {
        /// <summary>
        /// Derives from MachineAllocationException, so a catch of that base also covers a shortage
        /// of available hosts.
        /// </summary>
        public NotEnoughAvailableHostsException()
        { }

        public NotEnoughAvailableHostsException(string message)
            : base(message)
        { }

        public NotEnoughAvailableHostsException(string message, System.Exception inner)
            : base(message, inner)
        { }

        protected NotEnoughAvailableHostsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
