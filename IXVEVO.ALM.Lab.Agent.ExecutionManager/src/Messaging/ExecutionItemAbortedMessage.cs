/*
 * A message tied to one execution item id. Sending it reports that item's abort to the given host
 * reporter. It uses the short expiration time rather than a longer one.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    public class ExecutionItemAbortedMessage : Message
    {
        public ExecutionItemAbortedMessage(int executionItemId) : base(executionItemId) { }

        protected override void Send(ISSEHostReporter reporter)
        {
            reporter.ExecutionItemAborted(ExecutionItemId);
        }

        protected override int MinutesToExpiration
        {
            get
            {
                return SHORT_EXPIRATION_TIME;
            }
        }

        public override string ToString()
        {
            return string.Format("Execution Item {0} Aborted Message", ExecutionItemId);
        }
    }
}
