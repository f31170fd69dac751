using IXVEVO.PC.Activation.Activities;

using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.CommunicatorFactory;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities
{
    /// <summary>
    /// Prepares a task to run: gets the executor CommunicationFactory chooses for it and leaves it
    /// in the activation context under TestingtoolexecuterKey for RunTaskActivity, records the
    /// session a test runs in, and marks the task Initialized.
    /// </summary>
    public class InitializeTaskActivity : SyncActivity
    {
        public const string TestingtoolexecuterKey = "TestingToolExecuter";

        private readonly ITask _task;

        public InitializeTaskActivity(ITask task) : base("InitializeTaskActivity")
        {
            _task = task;
        }

        /// <summary>
        /// The executor chosen for the task; null until the activity has run.
        /// </summary>
        public ITestingToolExecutor TestingToolExecuter { get; private set; }

        protected override void DoExecute()
        {
            TestingToolExecuter = CommunicationFactory.GetCommunicator(_task.TaskInformation);
            Context[TestingtoolexecuterKey] = TestingToolExecuter;

            if (_task.ExecutionItem.TestExecutionItemStart != null)
            {
                _task.ExecutionSessionId = SessionsManager.GetAvailableExecutionSession().SessionId;
            }
            _task.ExecutionState = TaskExecutionState.Initialized;
        }

        protected override void OnExecuteError(ErrorEventArgs e)
        {
            _task.FailureException = e.Error;
            base.OnExecuteError(e);
        }

        protected override void DoShutdown()
        {
        }
    }
}
