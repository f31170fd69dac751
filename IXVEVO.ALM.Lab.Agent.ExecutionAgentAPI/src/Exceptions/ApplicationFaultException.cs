/*
 * Declares a serializable exception whose three constructors only forward an optional message and
 * inner exception to the Exception base.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class ApplicationFaultException : Exception
    {
        public ApplicationFaultException()
        {
        }

        public ApplicationFaultException(string message) : base(message)
        {
        }

        public ApplicationFaultException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
