using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    /// <summary>
    /// Initiate the task information, boot strap values
    /// </summary>
    public class InitTaskInformationActivity : SyncActivity
    {
        private ITestTaskInformation _task;
        private IExtendedWCFTestingToolService _proxy;
        private IWCFAgentService _responseService;
        private readonly string _ownerName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ownerName">State name container name</param>
        public InitTaskInformationActivity(string ownerName)
        {
            // With this constructor the task, proxy and response service stay null, and DoExecute
            // writes those nulls into the context.
            _ownerName = ownerName;
        }

        /// <summary>
        /// Boot strap constructor
        /// </summary>
        /// <param name="ownerName">State name container name</param>
        /// <param name="newTask">new task to execute general test info</param>
        /// <param name="proxy">proxy of the wcf-testing-tool</param>
        /// <param name="responseService">Proxy of the remote wcf-agent report service</param>
        public InitTaskInformationActivity(string ownerName, ITestTaskInformation newTask, IExtendedWCFTestingToolService proxy, IWCFAgentService responseService)
        {
            _task = newTask;
            _proxy = proxy;
            _responseService = responseService;
            _ownerName = ownerName;
        }

        /// <summary>
        /// Initializes the agent task information.
        /// </summary>
        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);

            // Each field is copied into the context in turn. An unset field is stored as null
            // rather than skipped, so a later step reading it gets null.
            CurrentTaskInformation = _task;
            Proxy = _proxy;
            AgentService = _responseService;

            _logger.ExitFunction(_ownerName);
        }

        /// <summary>
        /// Handle shutdown.
        /// </summary>
        protected override void DoShutdown()
        {
        }

        #region Context

        protected ITestTaskInformation CurrentTaskInformation
        {
            // Later steps read the task from the shared context under the "TaskInformation" key,
            // so renaming this key breaks them. The setter overwrites any earlier entry under that
            // key.
            set { Context["TaskInformation"] = value; }
        }

        protected IExtendedWCFTestingToolService Proxy
        {
            set { Context["Proxy"] = value; }
        }

        protected IWCFAgentService AgentService
        {
            // The context key here is "ResponseService", not the property name AgentService.
            set { Context["ResponseService"] = value; }
        }

        #endregion
        
        /// <summary>
        /// The logger is static, so every instance of this activity shares it.
        /// </summary>
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;
    }
}
