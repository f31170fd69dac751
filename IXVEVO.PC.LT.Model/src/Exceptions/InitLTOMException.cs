/*
 * Run initialization failure for LTOM setup. Because it derives from RunInitializationException,
 * it inherits that type's mapping to the RunInitializationFault data contract, and its
 * constructors only forward to the base.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an operation error
    /// </summary>
    [Serializable]
    public class InitLTOMException : RunInitializationException
    {
        public InitLTOMException()
        {
        }

        public InitLTOMException(string message) : base(message)
        {
        }

        public InitLTOMException(string message, Exception inner) : base(message, inner)
        {
        }

        protected InitLTOMException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
