using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor.Activities
{
    /// <summary>
    /// Sends the additional information to the testing tool after it was reserved and before the
    /// run. A failure fails the activity (and the chain). When the chain is canceled during this
    /// step the run will not be reached, so the reserved testing tool is released here.
    /// </summary>
    internal class SendAdditionalInformationActivity : SyncActivity
    {
        private readonly Action _doExecuteAction;
        private readonly Action _releaseAction;

        public SendAdditionalInformationActivity(Action doExecuteAction, Action releaseAction)
            : base("SendAdditionalInformationActivity")
        {
            _doExecuteAction = doExecuteAction;
            _releaseAction = releaseAction;
        }

        protected override void DoExecute()
        {
            LoggerProvider.Logger.EnterFunction("Begin Send additional information");
            try
            {
                _doExecuteAction();
            }
            finally
            {
                LoggerProvider.Logger.ExitFunction("End Send additional information");
            }
        }

        protected override void DoCancel()
        {
            try
            {
                _releaseAction();
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Error while releasing testing tool: {0}", e);
            }
            base.DoCancel();
        }

        protected override void DoShutdown()
        {
        }
    }
}
