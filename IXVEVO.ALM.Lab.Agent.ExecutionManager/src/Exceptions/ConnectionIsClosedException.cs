/*
 * Exception raised when a connection is not open: one constructor builds its message from a Uri,
 * the others pass through to Exception.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Exceptions
{
    [Serializable]
    public class ConnectionIsClosedException : Exception
    {
        /// <summary>
        /// Only the path of the uri goes into the message, so host and query are left out; a null
        /// uri throws NullReferenceException.
        /// </summary>
        public ConnectionIsClosedException(Uri uri)
            : base(String.Format("The connection to {0} is closed. Try to login first.", uri.AbsolutePath))
        {
        }

        public ConnectionIsClosedException()
            : base()
        {
        }

        public ConnectionIsClosedException(string message)
            : base(message)
        {
        }

        public ConnectionIsClosedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets serialization rebuild the exception, as the Serializable attribute requires.
        /// </summary>
        protected ConnectionIsClosedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

    }
}
