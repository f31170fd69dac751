/*
 * Defines a serializable exception type that carries a message and, optionally, an inner
 * exception, and passes every constructor's arguments on to System.Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IXVEVO.PC.Security.Context
{
    /// <summary>
    /// System.Exception implementation for Security related exception.
    /// </summary>
    [Serializable]
    public class SecurityContextDataCreationException : Exception
    {
        #region Constructor

        public SecurityContextDataCreationException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The runtime formatter calls this during deserialization, and the base class restores the
        /// message and inner exception from the serialized data.
        /// </summary>
        protected SecurityContextDataCreationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SecurityContextDataCreationException(string message)
            : base(message)
        {
        }

        public SecurityContextDataCreationException()
        {
        }

        #endregion
    }
}
