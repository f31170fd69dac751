/*
 * The base exception for activation errors, derived from PCException. ChainActivity catches this
 * type to shut down every contained activity before rethrowing.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.Activation.Exceptions
{
    [Serializable]
    public class ActivationException : PCException
    {
        public ActivationException()
        {
        }
        public ActivationException(string message) : base(message)
        {
        }

        public ActivationException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ActivationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
