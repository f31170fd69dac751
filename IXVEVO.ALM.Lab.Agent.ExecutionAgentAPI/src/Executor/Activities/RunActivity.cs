using System;
using System.Diagnostics;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor.Activities
{
    /// <summary>
    /// Activity that executes a run
    /// </summary>
    internal class RunActivity : SyncActivity, IDisposable
    {
        /// <summary>
        /// DoExecute and DoCancel invoke both actions directly, so both must be non-null.
        /// </summary>
        readonly Action _doExecuteAction;
        readonly Action _stopAction;

        /// <summary>
        /// The event to signal the activity has ended
        /// </summary>
        public readonly AutoResetEvent RunActionEndedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="doExecuteAction">Inner action to execute activity</param>
        /// <param name="stopAction">Stop action</param>
        /// <param name="activityName">Display name to use</param>
        public RunActivity(Action doExecuteAction, Action stopAction, string activityName)
            : base(activityName)
        {
            _doExecuteAction = doExecuteAction;
            _stopAction = stopAction;
        }

        /// <summary>
        /// Blocks with no timeout until RunActionEndedEvent is set. Whoever drives the run must
        /// call Set once it finishes, or this never returns. The AutoResetEvent releases one waiter
        /// and then resets itself.
        /// </summary>
        protected override void DoExecute()
        {
            LoggerProvider.Logger.EnterFunction("Begin Run Activity");
            // Do actual action
            _doExecuteAction();

            // Wait until it has signaled it is done
            RunActionEndedEvent.WaitOne();
            Trace.TraceInformation("Run ended wait handle is released");
            LoggerProvider.Logger.ExitFunction("End Run Activity");
        }

        protected override void DoShutdown()
        {
            // Do nothing
        }

        /// <summary>
        /// Cancelling sends the stop action but does not set RunActionEndedEvent here. The waiting
        /// DoExecute depends on the run signalling the event after it stops.
        /// </summary>
        protected override void DoCancel()
        {
            Trace.TraceInformation("Run activity has received Stop - sending stop to executors");
            // Send stop command
            _stopAction();

            base.DoCancel();
        }

        bool _disposed;

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        /// <param name="disposing">Are we in disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless, so the event is disposed at most
            // once.
            if (!_disposed)
            {
                // Only the explicit Dispose path releases the event. With disposing false, nothing
                // is freed.
                if (disposing)
                {
                    if (RunActionEndedEvent != null)
                    {
                        RunActionEndedEvent.Dispose();
                    }
                }
            }
            _disposed = true;
        }
    }
}
