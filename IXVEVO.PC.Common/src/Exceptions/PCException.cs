/*
 * Common base of the program's exceptions; each constructor only hands its arguments to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Common.Exceptions
{
    /// <summary>
    /// Base of the PC exceptions.
    /// </summary>
    [Serializable]
    public class PCException : Exception
    {
        public PCException() { }
        public PCException(string message) : base(message) { }
        public PCException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Used when a serialized exception is turned back into an object.
        /// </summary>
        protected PCException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
