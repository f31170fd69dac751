using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The server refused to undo the check-out (the entity is not checked out by the user).
    /// </summary>
    [Serializable]
    public class UndoCheckOutFailureException : PCRemoteException
    {
        public UndoCheckOutFailureException() { }
        public UndoCheckOutFailureException(string message) : base(message) { }
        public UndoCheckOutFailureException(string message, Exception inner) : base(message, inner) { }
        protected UndoCheckOutFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The server's title of the error (kept in Data by the REST client).
        /// </summary>
        public string ServerTitleString
        {
            get { return Data["server_title_string"] as string; }
        }
    }
}
