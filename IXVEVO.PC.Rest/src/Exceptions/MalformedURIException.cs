using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Rest.Exceptions
{
    /// <summary>
    /// exception when given URL is not valid.
    /// </summary>
    [Serializable]
    public class MalformedURIException : PCRemoteException
    {
        /// <summary>
        ///     error message.
        /// </summary>
        private static string ERROR_MESSAGE = "The provided URI is not valid, failed to create a joined URI. ";

        /// <summary>
        ///     Initializes a new instance of the <see cref="MalformedURIException"/> class.
        /// </summary>
        public MalformedURIException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MalformedURIException"/> class.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        public MalformedURIException(string message)
            : base(ERROR_MESSAGE + message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MalformedURIException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception
        /// </summary>
        /// <param name="message"> The error message that explains the reason for the exception </param>
        /// <param name="inner"> The exception that is the cause of the current exception </param>
        public MalformedURIException(string message, Exception inner) : base(ERROR_MESSAGE + message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MalformedURIException"/> class with serialized data.
        /// </summary>
        /// <param name="info"> The object that holds the serialized object data </param>
        /// <param name="context"> The contextual information about the source or destination </param>
        protected MalformedURIException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
