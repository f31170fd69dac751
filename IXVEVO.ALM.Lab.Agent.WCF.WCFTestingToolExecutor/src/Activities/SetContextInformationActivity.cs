/*
 * Pushes the ContextInfo given at construction to the testing tool through the proxy held in the
 * activity context's "Proxy" entry. DoExecute signals _waitForEndOfExecution in a finally block
 * whether or not the call throws. DoCancel blocks on that handle before raising a stopped
 * TaskProgress, so the stop notice is sent only after the send has ended. Because the handle is an
 * AutoResetEvent, each signal releases just one wait.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using ProgressEventArgs = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.ProgressEventArgs;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.PC.Activation.Activities;
using System;
using System.Diagnostics;
using System.Threading;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    public class SetContextInformationActivity : SyncActivity, ISuppportTestProgress, IDisposable
    {
        /// <summary>
        /// Static lock shared by all instances; it keeps the recording of _error and the event
        /// signal together.
        /// </summary>
        private static readonly object _cancelEndLock = new object();
        private readonly AutoResetEvent _actionEndedEvent = new AutoResetEvent(false);
        private event EventHandler<ProgressEventArgs> _taskProgress;
        private WaitHandle _waitForEndOfExecution = new AutoResetEvent(false);

        private ContextInfo _contextInfo;
        private Exception _error;

        private static IExecutionAgentLogger _logger = IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger.LoggerProvider.Logger;

        private bool _disposed = false;
        private string _ownerName;

        public SetContextInformationActivity(string name, ContextInfo contextInfo, string ownerName)
            : base(name)
        {
            Init(contextInfo, ownerName);
        }

        public SetContextInformationActivity(string name, Activity dependentOnActivity, Dependency dependencyType, ContextInfo contextInfo, string ownerName)
            : base(name, dependentOnActivity, dependencyType)
        {
            Init(contextInfo, ownerName);
        }

        /// <summary>
        /// Shared by both constructors so the owner name and context info are stored the same way.
        /// </summary>
        private void Init(ContextInfo contextInfo, string ownerName)
        {
            _ownerName = ownerName;
            _contextInfo = contextInfo;
        }

        private void OnActionEnded(object sender, ActionEventArgs args)
        {
            _logger.EnterFunction(_ownerName);
            lock (_cancelEndLock)
            {
                _error = args.Error;
                _actionEndedEvent.Set();
            }
            _logger.ExitFunction(_ownerName);
        }

        /// <summary>
        /// After tracing, rethrows whatever OnActionEnded recorded; when no error was recorded it
        /// does nothing.
        /// </summary>
        private void HandleError()
        {
            if (_error != null)
            {
                Trace.TraceError("The methods AsyncSetContextInformation throw an exception: {0}", _error);
                throw _error;
            }
        }

        public override bool WaitForEndExecuteInCancel
        {
            get
            {
                return true;
            }
        }

        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);
            try
            {
                // A missing or mistyped Proxy entry makes this throw, but the finally still
                // signals, so a waiting DoCancel is released.
                Proxy.SetContextInformation(_contextInfo);
            }
            finally
            {
                ((AutoResetEvent)_waitForEndOfExecution).Set();
            }
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoShutdown()
        {
        }

        protected override void DoCancel()
        {
            _logger.EnterFunction(_ownerName);
            // Blocks until DoExecute's finally signals; a cancel that arrives before execution
            // starts waits for that execution to end.
            _waitForEndOfExecution.WaitOne();
            if (_taskProgress != null)
            {
                // Progress -1 with Progresses.Stopped reports the user stop; skipped when no
                // handler is attached.
                TaskProgress progress = new TaskProgress(Messages.TaskStoppedByUser, -1, Progresses.Stopped);
                _taskProgress(this, new ProgressEventArgs(progress));
            }
            _logger.ExitFunction(_ownerName);
        }

        public event EventHandler<ProgressEventArgs> TaskProgress
        {
            add
            {
                _taskProgress += value;
            }
            remove
            {
                _taskProgress -= value;
            }
        }

        /// <summary>
        /// Read from the context on each access rather than cached, so it reflects the entry
        /// present when DoExecute runs.
        /// </summary>
        private IExtendedWCFTestingToolService Proxy
        {
            get { return Context["Proxy"] as IExtendedWCFTestingToolService; }
        }

        #region dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _actionEndedEvent.Dispose();
                    _waitForEndOfExecution.Dispose();
                }
            }
            // Set even if the first call passes false, so repeated calls never dispose the handles
            // twice.
            _disposed = true;
        }

        #endregion dispose
    }
}
