/*
 * Unlike the start failure, this is a RunError event rather than an exception, built from a run
 * id, an exception and an operation.
 */
using System;
namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToStopSEVIntegration : RunError
    {
        public FailedToStopSEVIntegration()
        {
        }
        public FailedToStopSEVIntegration(int pcRunId, Exception exception, Operation operation) : base(pcRunId, exception, operation)
        {

        }
    }
}
