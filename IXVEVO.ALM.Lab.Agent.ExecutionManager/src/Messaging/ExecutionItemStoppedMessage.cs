/*
 * Reports a stopped execution item and its stop reason to the host reporter, and expires after the
 * short expiration time.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    public class ExecutionItemStoppedMessage : Message
    {
        private StoppedState _abortReason;

        public ExecutionItemStoppedMessage(int executionItemId, StoppedState abortReason) : base(executionItemId)
        {
            _abortReason = abortReason;
        }

        protected override void Send(ISSEHostReporter reporter)
        {
            reporter.ExecutionItemStopped(ExecutionItemId, _abortReason);
        }

        /// <summary>
        /// Uses the shortest limit, 30 minutes after the first send attempt.
        /// </summary>
        protected override int MinutesToExpiration
        {
            get { return SHORT_EXPIRATION_TIME; }
        }

        public override string ToString()
        {
            return string.Format("Execution Item {0} Stopped Message", ExecutionItemId);
        }
    }
}
