/*
 * Defines a serializable exception that adds no state of its own; the constructors with arguments
 * pass their message, inner exception or serialization data straight to the matching Exception
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.LT.Logger
{
    [Serializable]
    public class LoggerConfigurationException : Exception
    {
        /// <summary>
        /// Wraps only a cause, with the message set to an empty string rather than the default text
        /// Exception gives a null message.
        /// </summary>
        public LoggerConfigurationException(Exception innerException)
            : base(string.Empty, innerException)
        {
        }

        public LoggerConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LoggerConfigurationException(string message)
            : base(message)
        {
        }

        public LoggerConfigurationException()
        {
        }

        /// <summary>
        /// Rebuilds the exception during deserialization; the base constructor restores everything,
        /// since this class stores no extra fields.
        /// </summary>
        protected LoggerConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
