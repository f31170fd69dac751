using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an load test start execution error
    /// </summary>
    [Serializable]
    public class StartRunError : RunError
    {
        public StartRunError()
        {
        }

        public StartRunError(int pcRunId, Exception exception, Operation operation) : base(pcRunId, exception, operation)
        {

        }
    }
}
