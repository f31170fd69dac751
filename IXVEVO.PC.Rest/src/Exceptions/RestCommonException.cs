using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Rest.Exceptions
{
    /// <summary>
    /// Unlike the other exceptions here, this derives straight from Exception and adds no fixed
    /// explanation, so Message is exactly the text the caller passes.
    /// </summary>
    [Serializable]
    public class RestCommonException : Exception
    {
        /// <summary>
        /// With no text given, Message falls back to the framework's default wording.
        /// </summary>
        public RestCommonException() { }

        /// <summary>
        /// The title is used unchanged as the message.
        /// </summary>
        public RestCommonException(string title)
            : base(title)
        { }

        public RestCommonException(string title, string summary)
            : this(string.Format(title, summary))
        { }

        public RestCommonException(string title, string summary, string content)
            : this(title, summary)
        { }

        public RestCommonException(QCRestException entity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestCommonException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception
        /// </summary>
        /// <param name="message"> The error message that explains the reason for the exception </param>
        /// <param name="inner"> The exception that is the cause of the current exception </param>
        public RestCommonException(string message, Exception inner)
            : base(message, inner)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestCommonException"/> class with serialized data.
        /// </summary>
        /// <param name="info"> The object that holds the serialized object data </param>
        /// <param name="context"> The contextual information about the source or destination </param>
        protected RestCommonException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
