/*
 * Exception type for a failed setup of the authentication service. It holds no state of its own:
 * each constructor forwards to LoadTestException, so handlers that catch that base type also catch
 * this one.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Thrown due to problems with initialization of authentication service. 
    /// </summary>
    [System.Serializable]
    public class InvalidAuthenticationParamsException : LoadTestException
    {
        public InvalidAuthenticationParamsException()
        { }

        public InvalidAuthenticationParamsException(string message)
            : base(message)
        { }

        public InvalidAuthenticationParamsException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Lets the serializable exception be rebuilt when it is deserialized.
        /// </summary>
        protected InvalidAuthenticationParamsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

    }
}
