using System;
using System.Net;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Common.Exceptions
{
    /// <summary>
    /// An error that a remote server returned; the server's details stand in Data.
    /// </summary>
    [Serializable]
    public class PCRemoteException : PCException
    {
        public PCRemoteException() { }
        public PCRemoteException(string message) : base(message) { }
        public PCRemoteException(string message, Exception inner) : base(message, inner) { }
        protected PCRemoteException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The HTTP status that this exception stands for.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        public void AddOrChangeData(string key, object value)
        {
            Data[key] = value;
        }
    }
}
