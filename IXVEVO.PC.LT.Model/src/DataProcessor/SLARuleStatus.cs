/*
 * Serializable outcome of one SLA rule, with fixed values Passed 0, Failed 1 and NoData 2.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    [Serializable]
    public enum SLARuleStatus
    {
        Passed = 0,
        Failed = 1,
        NoData = 2
    }
}
