using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// A failure while handling one execution item; keeps the item's id beside the original
    /// exception.
    /// </summary>
    [Serializable]
    public class ExecutionItemException : Exception
    {
        public int ExecutionItemId { get; private set; }

        public ExecutionItemException(Exception innerException, int executionItemId)
            : base(innerException != null ? innerException.Message : null, innerException)
        {
            ExecutionItemId = executionItemId;
        }
    }
}
