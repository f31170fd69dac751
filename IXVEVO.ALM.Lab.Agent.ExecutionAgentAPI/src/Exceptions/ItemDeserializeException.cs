/*
 * Declares a serializable exception with no state of its own; each of its three constructors
 * passes the message and inner exception, when given, to Exception.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class ItemDeserializeException : Exception
    {
        public ItemDeserializeException()
        {
        }

        public ItemDeserializeException(string message)
            : base(message)
        {
        }

        public ItemDeserializeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
