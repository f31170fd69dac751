using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The server refused to lock the entity (it is locked by another user).
    /// </summary>
    [Serializable]
    public class LockFailureException : PCRemoteException
    {
        public LockFailureException() { }
        public LockFailureException(string message) : base(message) { }
        public LockFailureException(string message, Exception inner) : base(message, inner) { }
        protected LockFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The server's title of the error (kept in Data by the REST client).
        /// </summary>
        public string ServerTitleString
        {
            get { return Data["server_title_string"] as string; }
        }
    }
}
