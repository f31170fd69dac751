/*
 * Signals that a remote server did not respond. Every constructor that takes a message puts a
 * fixed troubleshooting text in front of it before passing it to the PCRemoteException base. Two
 * of those constructors also record the client's request description in the exception's Data
 * dictionary.
 */
using IXVEVO.PC.Common.Exceptions;
using System;

using System.Runtime.Serialization;

namespace IXVEVO.PC.BL.RemoteExceptions
{
    [Serializable]
    public class ServerUnavailableException:PCRemoteException
    {
        /// <summary>
        /// Prefix joined directly before the caller's text; it ends with a space so the two read
        /// apart.
        /// </summary>
        private static string ERROR_MESSAGE = "The server is not responding, check configuration, check if request is made to correct server, check if the server is up. ";

        public ServerUnavailableException(string message, Exception inner, string requestInfo)
            : base(ERROR_MESSAGE + message, inner)
        {
            this.Data.Add("client_requiest_info", requestInfo);
        }

        public ServerUnavailableException(string message, string requestInfo)
            : base(ERROR_MESSAGE + message)
        {
            this.Data.Add("client_requiest_info", requestInfo);
        }

        public ServerUnavailableException(string message, Exception inner)
            : base(ERROR_MESSAGE + message, inner)
        { }

        protected ServerUnavailableException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        public ServerUnavailableException(string message)
            : base(ERROR_MESSAGE + message)
        { }
         public ServerUnavailableException()
        { }
    }
}
