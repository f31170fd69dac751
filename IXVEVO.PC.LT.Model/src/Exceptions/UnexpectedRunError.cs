using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an load test unexpected execution error
    /// </summary>
    [Serializable]
    public class UnexpectedRunError : RunError
    {
        public UnexpectedRunError()
        {
        }

        public UnexpectedRunError(int pcRunId, Exception exception,Operation operation) 
            : base(pcRunId, exception, operation)
        {
        }
    }
}
