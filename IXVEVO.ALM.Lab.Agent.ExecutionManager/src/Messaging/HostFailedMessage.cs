/*
 * Reports a host failure to the server reporter with the host name, a numeric cause code and a
 * details text, tied to an execution item ID. Unlike the progress and started messages, it uses
 * LONG_EXPIRATION_TIME, so a message that stays unsent can be pruned by the sender's
 * expired-message cleanup.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

    public class HostFailedMessage : Message
    {
        private string _hostname;
        private int _cause;
        private string _details;

        public HostFailedMessage(int executionItemId, string hostName, int cause, string details)
            : base(executionItemId)
        {
            _hostname = hostName;
            _cause = cause;
            _details = details;
        }

        protected override void Send(ISSEHostReporter reporter)
        {
            reporter.HostFailed(_hostname, _cause, _details, ExecutionItemId);
        }

        protected override int MinutesToExpiration
        {
            get { return LONG_EXPIRATION_TIME; }
        }

        public override string ToString()
        {
            return string.Format("Host Failed Message for Execution Item {0}", ExecutionItemId);
        }
    }
}
