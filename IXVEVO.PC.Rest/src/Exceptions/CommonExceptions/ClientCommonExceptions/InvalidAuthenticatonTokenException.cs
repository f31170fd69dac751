using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Rest.Exceptions.CommonExceptions.ClientCommonExceptions
{
    /// <summary>
    ///     Represents an invalid authentication token error.
    /// </summary>
    [Serializable]
    public class InvalidAuthenticatonTokenException : PCRemoteException
    {
        /// <summary>
        ///     error message
        /// </summary>
        private static string ERROR_MESSAGE = "The authentication token is invalid: ";

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidAuthenticatonTokenException"/> class.
        /// </summary>
        public InvalidAuthenticatonTokenException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InvalidAuthenticatonTokenException"/> class.
        /// </summary>
        /// <param name="message"> The message that describes the error. </param>
        public InvalidAuthenticatonTokenException(string message)
            : base(ERROR_MESSAGE + message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidAuthenticatonTokenException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception
        /// </summary>
        /// <param name="message"> The error message that explains the reason for the exception </param>
        /// <param name="inner"> The exception that is the cause of the current exception </param>
        public InvalidAuthenticatonTokenException(string message, Exception inner) : base(ERROR_MESSAGE + message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidAuthenticatonTokenException"/> class with serialized data.
        /// </summary>
        /// <param name="info"> The object that holds the serialized object data </param>
        /// <param name="context"> The contextual information about the source or destination </param>
        protected InvalidAuthenticatonTokenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

    }
}
