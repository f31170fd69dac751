using System;

namespace IXVEVO.PC.LTOM.Model.Enums
{
    /// <summary>
    /// Defines an enumeration for host run-time state.
    /// </summary>
    [Serializable]
    public enum HostRunTimeState
    {
        /// <summary>
        /// Idle is 0, the default, so an uninitialized field reads as Idle. Member order sets the
        /// numeric values.
        /// </summary>
        Idle,
        Initializing,
        Running,
        Stopping,
        CollatingResults,
        CreatingAnalysisData,
        DataProcessing,
        Rebooting,
        Installing
    }
}
