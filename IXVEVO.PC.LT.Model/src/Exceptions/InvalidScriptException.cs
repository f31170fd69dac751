using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// InvalidScriptException is thrown in order to indicate one of the SLA rule elements refers to a PC transaction that does not exsits.
    /// </summary>
    [Serializable]
    public class InvalidScriptException : LoadTestException
    {
        /// <summary>
        /// Parameterless form for rule references to missing transactions, with the base default
        /// message.
        /// </summary>
        public InvalidScriptException()
        { }

        public InvalidScriptException(string message)
            : base(message)
        { }

        public InvalidScriptException(string message, Exception inner)
            : base(message, inner)
        { }

        protected InvalidScriptException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
