/*
 * Signals that the server answered HTTP 404 for a requested entity. Each constructor except the
 * serialization one sets StatusCode to NotFound, so callers can branch on the status rather than
 * on the type.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Net;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The entity asked for does not exist on the server (HTTP 404).
    /// </summary>
    [Serializable]
    public class EntityNotFoundException : PCRemoteException
    {
        public EntityNotFoundException()
        {
            // The base constructors leave StatusCode unset, so every public constructor here sets
            // it itself.
            StatusCode = HttpStatusCode.NotFound;
        }

        public EntityNotFoundException(string message)
            : base(message)
        {
            StatusCode = HttpStatusCode.NotFound;
        }

        public EntityNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
            StatusCode = HttpStatusCode.NotFound;
        }

        /// <summary>
        /// Rebuilds the exception from serialized data and sets no StatusCode of its own.
        /// </summary>
        protected EntityNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
