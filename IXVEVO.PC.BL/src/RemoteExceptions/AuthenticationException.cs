/*
 * Marks a remote failure as an authentication error by fixing its status code to HTTP 401
 * Unauthorized in each of the three public constructors.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Net;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The server refused the user's credentials or token (HTTP 401).
    /// </summary>
    [Serializable]
    public class AuthenticationException : PCRemoteException
    {
        public AuthenticationException()
        {
            StatusCode = HttpStatusCode.Unauthorized;
        }

        public AuthenticationException(string message)
            : base(message)
        {
            StatusCode = HttpStatusCode.Unauthorized;
        }

        public AuthenticationException(string message, Exception inner)
            : base(message, inner)
        {
            StatusCode = HttpStatusCode.Unauthorized;
        }

        /// <summary>
        /// Sets no status code itself, so a deserialized instance holds whatever the base
        /// serialization constructor leaves.
        /// </summary>
        protected AuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
