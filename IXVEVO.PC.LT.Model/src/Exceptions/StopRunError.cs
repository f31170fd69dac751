using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an load test stop execution error
    /// </summary>
    [Serializable]
    public class StopRunError : RunError
    {
        public StopRunError()
        {
        }

        public StopRunError(int pcRunId, Exception exception, Operation operation) : base(pcRunId, exception, operation)
        {

        }
    }
}
