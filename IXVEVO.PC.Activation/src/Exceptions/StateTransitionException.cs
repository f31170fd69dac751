/*
 * An ActivationException subtype with no members of its own. It has only constructors forwarding
 * to the base, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.Activation.Exceptions
{
    [Serializable]
    public class StateTransitionException : ActivationException
    {
        public StateTransitionException()
        {
        }
        public StateTransitionException(string message) : base(message)
        {
        }

        public StateTransitionException(string message, Exception inner) : base(message, inner)
        {
        }

        protected StateTransitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
