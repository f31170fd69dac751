using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    public class ExecutionItemFinishedMessage : Message
    {
        public ExecutionItemFinishedMessage(int executionItemId) : base(executionItemId) { }

        protected override void Send(ISSEHostReporter reporter)
        {
            reporter.ExecutionItemFinished(ExecutionItemId);
        }

        /// <summary>
        /// Kept as long as the started message, so the server always learns that the item ended
        /// (also when it finished before a reboot that took the server link away).
        /// </summary>
        protected override int MinutesToExpiration
        {
            get { return Message.NO_EXPIRATION; }
        }

        public override string ToString()
        {
            return string.Format("Execution Item {0} Finished Message", ExecutionItemId);
        }
    }
}
