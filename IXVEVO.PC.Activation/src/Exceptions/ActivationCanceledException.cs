/*
 * A cancellation-specific subtype of ActivationException, so handlers that catch
 * ActivationException also catch it. It adds no members beyond constructors forwarding to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Activation.Exceptions
{
    [Serializable]
    public class ActivationCanceledException : ActivationException
    {
        public ActivationCanceledException()
        {
        }
        public ActivationCanceledException(string message) : base(message)
        {
        }

        public ActivationCanceledException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ActivationCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
