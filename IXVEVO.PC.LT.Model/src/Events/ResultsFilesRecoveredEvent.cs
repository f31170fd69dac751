using System;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Notifies that the temporary results files were recovered
    /// </summary>
    [Serializable]
    public class ResultsFilesRecoveredEvent : LTEvent
    {
        /// <summary>
        /// Uses the run-only base constructor, so no operation is set here.
        /// </summary>
        public ResultsFilesRecoveredEvent(int pcRunId) : base(pcRunId)
        {
        }
    }
}
