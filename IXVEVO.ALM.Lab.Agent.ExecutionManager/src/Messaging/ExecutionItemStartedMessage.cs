/*
 * Tells the server reporter that an execution item started, passing the item ID and a run ID, and
 * never expires. The callers in AsyncGetTaskActivity and MaintenanceTaskFailureHandler pass the
 * same ID for both.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

    public class ExecutionItemStartedMessage : Message
    {
        private int _runId;

        public ExecutionItemStartedMessage(int executionItemId, int runId)
            : base(executionItemId)
        {
            _runId = runId;
        }

        protected override void Send(ISSEHostReporter reporter)
        {
            reporter.ExecutionItemStarted(ExecutionItemId, _runId);
        }

        protected override int MinutesToExpiration
        {
            get { return Message.NO_EXPIRATION; }
        }        

        public override string ToString()
        {
            return string.Format("Execution Item {0} Started Message", ExecutionItemId);
        }
    }
}
