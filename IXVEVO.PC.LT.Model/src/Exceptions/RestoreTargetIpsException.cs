/*
 * A RunError event, not a thrown exception type, reporting a failure to restore target IPs; it
 * carries the run id, the exception and the operation.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an operation error
    /// </summary>
    [Serializable]
    public class RestoreTargetIpsException : RunError
    {
        public RestoreTargetIpsException()
        {
        }

        public RestoreTargetIpsException(
          int pcRunId, 
          Exception exception, 
          Operation operation) 
          : base(pcRunId, exception, operation)
        {
        }
    }
}
