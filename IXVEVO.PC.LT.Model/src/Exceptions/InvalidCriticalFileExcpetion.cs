/*
 * Signals an invalid critical file. It declares no state of its own, and its four constructors
 * forward the message, inner exception or serialization data unchanged to PCException.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class InvalidCriticalFileExcpetion : PCException
    {
        public InvalidCriticalFileExcpetion()
        {
        }

        public InvalidCriticalFileExcpetion(string message)
            : base(message)
        {
        }

        public InvalidCriticalFileExcpetion(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Called by runtime deserialization.
        /// </summary>
        protected InvalidCriticalFileExcpetion(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
