/*
 * Declares a serializable exception that adds nothing to Exception; its constructors pass an
 * optional message and inner exception through unchanged.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class OperationOnNonExistingExecutionItemException : Exception
    {
        /// <summary>
        /// With no message given, Message falls back to the default text Exception supplies.
        /// </summary>
        public OperationOnNonExistingExecutionItemException()
        {
        }

        public OperationOnNonExistingExecutionItemException(string message)
            : base(message)
        {
        }

        public OperationOnNonExistingExecutionItemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
