using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The server refused to check the entity out (it is already checked out).
    /// </summary>
    [Serializable]
    public class CheckOutFailureException : PCRemoteException
    {
        public CheckOutFailureException() { }
        public CheckOutFailureException(string message) : base(message) { }
        public CheckOutFailureException(string message, Exception inner) : base(message, inner) { }
        protected CheckOutFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The server's title of the error (kept in Data by the REST client).
        /// </summary>
        public string ServerTitleString
        {
            get { return Data["server_title_string"] as string; }
        }

        /// <summary>
        /// The user who holds the entity checked out (the server's CheckOutUser property).
        /// </summary>
        public string CheckOutUser
        {
            get { return Data["CheckOutUser"] as string; }
        }
    }
}
