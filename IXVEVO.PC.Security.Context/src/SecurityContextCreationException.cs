using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Security.Context
{
    /// <summary>
    /// System.Exception implementation for a security context that can not be created.
    /// </summary>
    [Serializable]
    public class SecurityContextCreationException : Exception
    {
        public SecurityContextCreationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SecurityContextCreationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SecurityContextCreationException(string message)
            : base(message)
        {
        }
    }
}
