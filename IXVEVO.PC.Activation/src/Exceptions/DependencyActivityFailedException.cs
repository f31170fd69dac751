/*
 * Serializable ActivationException subtype that adds no members of its own; each constructor,
 * including the protected one used when deserializing, passes its arguments straight to the base.
 */
using System.Runtime.Serialization;

namespace IXVEVO.PC.Activation.Exceptions
{
    [System.Serializable]
    public class DependencyActivityFailedException : ActivationException
    {
        public DependencyActivityFailedException() { }
        public DependencyActivityFailedException(string message) : base(message) { }
        public DependencyActivityFailedException(string message, System.Exception inner) : base(message, inner) { }
        protected DependencyActivityFailedException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        { }
    }
}
