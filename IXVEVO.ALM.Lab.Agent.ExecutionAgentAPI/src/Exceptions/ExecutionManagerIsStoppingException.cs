/*
 * Declares an exception type with no fields or behavior of its own, passing an optional message
 * and inner exception straight to the base Exception.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class ExecutionManagerIsStoppingException : Exception
    {
        public ExecutionManagerIsStoppingException()
        {
        }

        public ExecutionManagerIsStoppingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Wraps another exception as InnerException, so the original cause and its stack trace
        /// stay reachable from this one.
        /// </summary>
        public ExecutionManagerIsStoppingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
