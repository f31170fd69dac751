/*
 * Serializable SLA result for a whole run, with fixed values Passed 0, Failed 1 and NotCompleted
 * 2.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    [Serializable]
    public enum SLARunStatus
    {
        Passed = 0,
        Failed = 1,
        NotCompleted = 2
    }
}
