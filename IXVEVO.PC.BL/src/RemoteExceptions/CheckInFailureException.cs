using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    /// <summary>
    /// The server refused to check the entity in (it is not checked out by the user).
    /// </summary>
    [Serializable]
    public class CheckInFailureException : PCRemoteException
    {
        public CheckInFailureException() { }
        public CheckInFailureException(string message) : base(message) { }
        public CheckInFailureException(string message, Exception inner) : base(message, inner) { }
        protected CheckInFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The server's title of the error (kept in Data by the REST client).
        /// </summary>
        public string ServerTitleString
        {
            get { return Data["server_title_string"] as string; }
        }
    }
}
