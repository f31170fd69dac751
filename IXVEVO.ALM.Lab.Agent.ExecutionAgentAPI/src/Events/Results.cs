namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// Final outcome of a run. A detailed failure still counts as Succeeded; only other errors map
    /// to Failed.
    /// </summary>
    public enum Results
    {
        /// <summary>
        /// Test/component was completed with any failure except "detailed failure"
        /// </summary>
        Failed,

        /// <summary>
        /// Test/component was removed from execution
        /// </summary>
        Ignored,

        /// <summary>
        /// Test was not completed, example: load failure
        /// </summary>
        NotCompleted,

        /// <summary>
        /// We could not find a test/component or test/component could not be launched
        /// </summary>
        NotRun,

        /// <summary>
        /// Test/component was completed without failures or had a detailed failure
        /// </summary>
        Succeeded,

        /// <summary>
        /// Test/component was stopped
        /// </summary>
        Stopped,

        /// <summary>
        /// Test/component was aborted
        /// </summary>
        Aborted
    }
}
