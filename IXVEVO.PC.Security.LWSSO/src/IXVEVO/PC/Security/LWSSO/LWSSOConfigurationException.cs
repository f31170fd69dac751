/*
 * Declares the exception raised when single sign-on configuration cannot be set up, with the usual
 * message, inner-exception and default constructors.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Security.LWSSO
{
    [Serializable]
    public class LWSSOConfigurationException : Exception
    {
        public LWSSOConfigurationException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used when an instance of this serializable exception is deserialized.
        /// </summary>
        protected LWSSOConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public LWSSOConfigurationException(String message) : base(message)
        {
        }

        public LWSSOConfigurationException() : base()
        {
        }
    }
}
