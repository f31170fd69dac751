namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.ExecutionManager
{
    using System.Linq;
    using System.ServiceProcess;

    /// <summary>
    /// Handles tasks internaly
    /// </summary>
    public interface IExecutionManager
    {
        /// <summary>
        /// Starts the activity execution manager
        /// </summary>
        void Start();

        /// <summary>
        /// Stops execution
        /// </summary>
        void Stop();

        /// <summary>
        /// Handle logomode & shut down mode (cut off the process and restart from the session change event)
        /// </summary>
        /// <param name="changeDescription"></param>
        void OnSessionChange(SessionChangeDescription changeDescription);
    }

    /// <summary>
    /// The steps the execution manager moves a task through, plus Idle and Error.
    /// </summary>
    public enum ExecutionManagerState
    {
        Idle,
        GetTask,
        InitializeTask,
        RunTask,
        FinalizeTask,
        AbortTask,
        Error
    }
}
