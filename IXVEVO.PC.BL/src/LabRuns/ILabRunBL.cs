namespace IXVEVO.PC.BL.LabRuns
{
    using System.Collections.Generic;
    using Api;
    using IXVEVO.PC.BL.Locking;
    using IXVEVO.PC.BL.Versions;

    /// <summary>
    /// Run queries used by maintenance jobs such as trending, cleanup of leftover runs and deletion
    /// by state.
    /// </summary>
    public interface ILabRunBL :
        IEntityBL<ILabRun>,
        ICommandBL,
        IVersionedEntityBL,
        ILockableEntityBL<ILabRun>
    {
        /// <summary>
        /// Get list of all runs that are suitable for auto-trending assignment.
        /// </summary>
        /// <returns>Get list of runs that are suitable for auto-trending asignment.</returns>
        IList<ILabRun> GetRunsForAutoTrending();

        /// <summary>
        /// Gets all runs that are currently running (All active states).
        /// </summary>
        /// <returns>Returns a list of runs that are currently active.</returns>
        IList<ILabRun> GetActiveRuns();

        /// <summary>
        /// Gets leftover runs for triancate job (Leftover runs are finished run that have not been deleted completely from the file system).
        /// </summary>
        /// <param name="expiryDays">Maximum number of days from which to take into consideration.</param>
        /// <returns>Returns a list of runs that are considered leftover runs.</returns>
        IList<ILabRun> GetLeftoverRuns(int expiryDays);

        /// <summary>
        /// Gets runs that needs to be removed by state (Aborted, Deleted, FailedCollating).
        /// </summary>
        /// <returns>Returns a list of runs that needs to be removed.</returns>
        IList<ILabRun> GetRunsForDeleteByState();

        /// <summary>
        /// Gets new runs that have had their run results removed (Run results exists with the delete run mark).
        /// </summary>
        /// <returns>Returns a list of run the had their run results removed.e</returns>
        IList<ILabRun> GetNewDeletedRuns();

        /// <summary>
        /// Returns one specific run'
        /// </summary>
        /// <returns>Returns a run to trend</returns>
        /// <param name = "puid">Project PUID</param>
        /// <param name = "runId">Run ID</param>
        ILabRun GetByPuidAndRunId(string puid, int runId);

        /// <summary>
        /// Gets whether the temp results are deleted or not
        /// </summary>
        /// <param name="labRun">The lab run to get deleted results status for</param>
        /// <returns>True if temp results deleted, false otherwise</returns>
        bool IsTempResultsDeleted(ILabRun labRun);

        /// <summary>
        /// Returns its outcome as a string; the format is not defined by this contract.
        /// </summary>
        string Revalidate(); 
    }
}
