using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an load test start Load Generator execution error
    /// </summary>
    [Serializable]
    public class StartRunLGError : StartRunError
    {
        public StartRunLGError()
        {
        }

        public StartRunLGError(
            int pcRunId, 
            Exception exception, 
            Operation operation) : base(pcRunId, exception, operation)
        {

        }
    }
}
