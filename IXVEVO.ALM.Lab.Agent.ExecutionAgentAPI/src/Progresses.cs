namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    /// <summary>
    /// Progress states reported for an execution item; Undefined comes first so a default value
    /// means no progress.
    /// </summary>
    public enum Progresses
    {
        /// <summary>
        /// Used as "no progress".
        /// </summary>
        Undefined,

        /// <summary>
        /// Test/Component is physically downloading.
        /// </summary>
        Downloading,

        /// <summary>
        /// Test/Component is running/executing.
        /// </summary>
        Executing,

        /// <summary>
        /// Test/Component is retrying execution after failure.
        /// </summary>
        Retry,

        /// <summary>
        /// Test/Component is physically uploading results back to ALM.
        /// </summary>
        Uploading,

        /// <summary>
        /// Test/Component has completed and was Passed.
        /// </summary>
        TestPassed,

        /// <summary>
        /// Test/Component has completed but ALM was unavailable to report results with RETRY mode.
        /// </summary>
        Locked,

        /// <summary>
        /// Test/Component has completed with any ERROR (not DETAILED FAILURE) during its execution.
        /// </summary>
        Failed,

        /// <summary>
        /// Test/Component has completed and was detailed failed.
        /// </summary>
        TestFailed,

        /// <summary>
        /// Agent is busy doing something.
        /// </summary>
        Busy,

        /// <summary>
        /// Initializing Test/Component execution.
        /// </summary>
        Initializing,

        /// <summary>
        /// Connecting to ALM (login).
        /// </summary>
        Connecting,

        /// <summary>
        /// No summary is given for this state; keep its position, since values after it shift if it
        /// moves.
        /// </summary>
        LogicalRunning,

        /// <summary>
        /// Execution machine is ready for execution.
        /// </summary>
        Ready,

        /// <summary>
        /// Execution Machine was not launched.
        /// </summary>
        NotLaunched,

        /// <summary>
        /// Execution Machine is not ready for running (startup...).
        /// </summary>
        HostNotReady,

        /// <summary>
        /// Execution Machine is stopped.
        /// </summary>
        Stopped,

        /// <summary>
        /// Treated the same way as Stopped.
        /// </summary>
        Aborted, //like Stopped

        /// <summary>
        /// Test/Component execution is paused.
        /// </summary>
        Paused,

        /// <summary>
        /// The execution item completed all requested iterations.
        /// </summary>
        RunEnded,

        /// <summary>
        /// Execution batch is not running and ALM asks for suspension of the batch 
        /// </summary>
        Blocked,

        /// <summary>
        /// Operation is not supported by the product that executes a test/component
        /// </summary>
        NotSupported,

        /// <summary>
        /// Distinct from Initializing; both exist, so check which one a consumer compares against
        /// before reusing either.
        /// </summary>
        Init,

        Ignored,

        Closed,

        Closing,

        /// <summary>
        /// Reported when the testing tool itself cannot operate, as opposed to a single test
        /// failing.
        /// </summary>
        TestingToolNonOperational,

        /// <summary>
        /// Test in QCDefects is not valid (deleted or have no steps)
        /// </summary>
        TestNotValid
    }
}
