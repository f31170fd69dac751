using System;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Represents a log event code
    /// </summary>
    [Serializable]
    public enum AppLogEventCode
    {
        FailedGetControllerStatistics,
        FailedInCollate,
        FailedInDeletingResults
    }
}
