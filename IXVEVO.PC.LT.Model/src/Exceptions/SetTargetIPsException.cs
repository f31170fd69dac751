/*
 * Run initialization failure raised while setting target IPs. As a RunInitializationException it
 * inherits the RunInitializationFault data contract mapping, and its constructors forward their
 * arguments unchanged.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an operation error
    /// </summary>
    [Serializable]
    public class SetTargetIPsException : RunInitializationException
    {
        public SetTargetIPsException()
        {
        }

        public SetTargetIPsException(string message)
          : base(message)
        {

        }

        public SetTargetIPsException(string message, Exception inner)
          : base(message, inner)
        {
        }

        /// <summary>
        /// Protected serialization constructor used when the exception is deserialized.
        /// </summary>
        protected SetTargetIPsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }
    }
}
