using System;
using System.Net;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The server refused the request (HTTP 403); the agent's poll gets it when the server does
    /// not accept the host's version.
    /// </summary>
    [Serializable]
    public class ForbiddenException : PCRemoteException
    {
        public ForbiddenException()
        {
            StatusCode = HttpStatusCode.Forbidden;
        }

        public ForbiddenException(string message)
            : base(message)
        {
            StatusCode = HttpStatusCode.Forbidden;
        }

        public ForbiddenException(string message, Exception inner)
            : base(message, inner)
        {
            StatusCode = HttpStatusCode.Forbidden;
        }

        protected ForbiddenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
