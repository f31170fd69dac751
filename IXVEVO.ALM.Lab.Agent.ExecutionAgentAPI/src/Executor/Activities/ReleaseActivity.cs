/*
 * Wraps a supplied release action as a synchronous activity under a given name. DoExecute runs the
 * action between logger enter and exit calls, and shutdown does nothing. Any exception from the
 * action is traced as a warning and never reaches the caller.
 */
using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor.Activities
{
    internal class ReleaseActivity : SyncActivity
    {
        private readonly Action _doExecuteAction;

        public ReleaseActivity(Action doExecuteAction, string activityName) : base(activityName)
        {
            _doExecuteAction = doExecuteAction;
        }

        /// <summary>
        /// Fixed at true for every instance of this activity.
        /// </summary>
        public override bool WaitForEndExecuteInCancel
        {
            get
            {
                return true;
            }
        }

        protected override void DoExecute()
        {
            try
            {
                LoggerProvider.Logger.EnterFunction("Begin Release teting tool");
                _doExecuteAction();
            }
            catch (Exception e)
            {
                // The exception is only traced, so a failed release never stops whatever runs
                // after this activity.
                Trace.TraceWarning("Error while releasing testing tool: {0}", e);
            }
            finally
            {
                // Runs whether or not the action threw, so every entry log call is paired with an
                // exit.
                LoggerProvider.Logger.ExitFunction("Begin Release teting tool");
            }
        }

        protected override void DoShutdown()
        {
        }
    }
}
