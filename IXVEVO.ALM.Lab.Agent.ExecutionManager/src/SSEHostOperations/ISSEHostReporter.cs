namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations
{
    /// <summary>
    /// Numeric values are what is reported as the abort reason; keep them fixed.
    /// </summary>
    public enum StoppedState
    {
        STOPPED_BY_USER = 0,
        STOPPED_BY_CLIENT = 1
    }

    /// <summary>
    /// Sending messages to ALM from host. 
    /// </summary>
    public interface ISSEHostReporter
    {
        /// <summary>
        ///  Notify ALM that Execution Item has started.
        /// </summary>
        /// <param name="executionItemId">run id</param>
        /// <param name="runId">run_vers_id for client, TESTSET_INSTANCE_VERS_ID for Maintenance</param>
        void ExecutionItemStarted(int executionItemId, int runId);

        /// <summary>
        /// Notify ALM that Execution Item has stopped.
        /// </summary>
        /// <param name="executionItemId">run id</param>
        /// <param name="abortReason"> EXECUTION_ABORTED : who stopped (user, or client.)</param>
        void ExecutionItemStopped(int executionItemId, StoppedState abortReason);
        /// <summary>
        /// The cause is an integer code, sent as the failure cause value.
        /// </summary>
        void HostFailed(string hostname, int cause, string details, int executionItemId);
        void ExecutionItemFinished(int executionItemId);
        void ExecutionItemAborted(int executionItemId);
        void ExecutionItemRunProgress(int executionItemId, string progressXml);
      
    }

    /// <summary>
    /// Getting server execution item.
    /// </summary>
    public interface ISSEGetExecutionItem
    {
        /// <summary>
        /// Returns the raw task XML for this host; the version arguments let the server check
        /// compatibility.
        /// </summary>
        string GetExecutionItem(string requestType, string hostName, string hostVersion, string hostCompatibilityVersion);
    }
}
