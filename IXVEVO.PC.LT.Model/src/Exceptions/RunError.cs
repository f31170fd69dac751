using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an load test execution error
    /// </summary>
    [Serializable]
    public class RunError : LTError
    {
        public RunError()
            : base()
        {
        }

        public RunError(int pcRunId, Exception exception, Operation operation) : base(pcRunId, exception, operation)
        {

        }
    }
}
