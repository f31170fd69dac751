/*
 * Signals that an HTTP proxy between client and server demanded credentials. Each public
 * constructor stamps StatusCode with ProxyAuthenticationRequired (407), so handlers that test
 * StatusCode treat it like any other remote error with that status.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Net;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// An outgoing HTTP proxy between the client and the server asked for credentials (HTTP 407).
    /// </summary>
    [Serializable]
    public class ProxyAuthenticationRequiredException : PCRemoteException
    {
        public ProxyAuthenticationRequiredException()
        {
            StatusCode = HttpStatusCode.ProxyAuthenticationRequired;
        }

        public ProxyAuthenticationRequiredException(string message)
            : base(message)
        {
            StatusCode = HttpStatusCode.ProxyAuthenticationRequired;
        }

        /// <summary>
        /// Keeps the original transport failure as InnerException alongside the 407 status.
        /// </summary>
        public ProxyAuthenticationRequiredException(string message, Exception inner)
            : base(message, inner)
        {
            StatusCode = HttpStatusCode.ProxyAuthenticationRequired;
        }

        /// <summary>
        /// Restores the exception from serialized data; unlike the other constructors, it assigns
        /// no StatusCode.
        /// </summary>
        protected ProxyAuthenticationRequiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
