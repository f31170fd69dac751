/*
 * Reserves a testing tool for one execution. DoExecute writes a new GUID string into the activity
 * context under "ReservingKey" and passes it to the proxy taken from the context's "Proxy" entry.
 * ReserveTestingTool retries by recursion on each unsuccessful Result, carrying the attempt number
 * and the last failure message. It stops when the proxy reports success or when DoCancel has set
 * the canceled flag; after five failed attempts it throws. DoCancel also raises TaskProgress with
 * a stopped state for any attached handlers.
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
    public class ReserveTestingToolActivity : SyncActivity, ISuppportTestProgress, IDisposable
    {
        /// <summary>
        /// Static, so this lock is shared by every instance of the activity rather than held per
        /// object.
        /// </summary>
        private static readonly object _cancelEndLock = new object();
        private static IExecutionAgentLogger _logger = IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger.LoggerProvider.Logger;

        private readonly AutoResetEvent _actionEndedEvent = new AutoResetEvent(false);

        private ManualResetEvent _retryWait = new ManualResetEvent(false);

        private event EventHandler<ProgressEventArgs> _taskProgress;

        private WaitHandle _waitForEndOfExecution = new AutoResetEvent(false);

        private bool _disposed = false;

        /// <summary>
        /// Set by DoCancel and read at the start of each reservation attempt.
        /// </summary>
        private bool _isCanceled;

        private readonly string _ownerName;

        public ReserveTestingToolActivity(string ownerName, string name)
            : base(name)
        {
            _ownerName = ownerName;
        }

        public ReserveTestingToolActivity(string ownerName, string name, Activity dependentOnActivity, Dependency dependencyType)
            : base(name, dependentOnActivity, dependencyType)
        {
            _ownerName = ownerName;
        }

        public override bool WaitForEndExecuteInCancel
        {
            get { return true; }
        }

        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);
            // A fresh key on each run overwrites whatever key the context held under that entry
            // before.
            ReserveKey = Guid.NewGuid().ToString();
            try
            {
                // Starts the attempt counter at zero with no failure message.
                ReserveTestingTool(0, null);
                _logger.TraceInformation(_ownerName, "The testing tool is reserved with key {0}", ReserveKey);
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failure after the retry limit still reaches the caller
                // of DoExecute.
                Trace.TraceError("Can't reserve tetsing tool", ex);
                throw;
            }
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoShutdown()
        {
        }

        protected override void DoCancel()
        {
            _logger.EnterFunction(_ownerName);
            _isCanceled = true;
            if (_taskProgress != null)
            {
                // A progress value of -1 with Progresses.Stopped marks the stop; the event is
                // raised only when a handler is attached, since invoking a null event would throw.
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

        private void ReserveTestingTool(int numOfRetry, string messgaae)
        {
            // Trace: attempts run with counters 0 to 4. If all five fail, the call with counter 5
            // throws here before contacting the proxy, and each of the five enclosing levels
            // catches, traces and rethrows it before DoExecute traces it once more.
            if (numOfRetry == 5)
            {
                Trace.TraceError("Can't reserve testing tool after {0} retries because {1}", 5, messgaae);
                throw new Exception(string.Format(Messages.CantReserveTestingToolLong, 5, messgaae));
            }
            // A cancel received between attempts makes this return normally with no reservation
            // made, and DoExecute then goes on to its trace and exit.
            if (_isCanceled)
            {
                _logger.TraceInformation(_ownerName, "Stop was recieved - no need to reserve testing tool");
                return;
            }
            Result result;
            try
            {
                // Throws NullReferenceException when the context holds no usable Proxy entry or no
                // key string.
                result = Proxy.ReserveTestingTool(ReserveKey.ToString());
                if (result.IsSucess)
                {
                    return;
                }
                _logger.TraceInformation(_ownerName, "Retrying to reserve testing tool retry number - {0}", numOfRetry);
                // The assignment inside the argument passes numOfRetry + 1, and result.Message
                // becomes the reason reported if the limit is later reached.
                ReserveTestingTool(numOfRetry = numOfRetry + 1, result.Message);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Can't reserve tetsing tool", ex);
                throw;
            }
        }

        /// <summary>
        /// The literal keys equal ContextParameters.ReservingKey and ContextParameters.Proxy, which
        /// the release activity uses to read the same entries.
        /// </summary>
        private string ReserveKey
        {
            get { return Context["ReservingKey"] as string; }
            set { Context["ReservingKey"] = value; }
        }

        private IExtendedWCFTestingToolService Proxy
        {
            get { return Context["Proxy"] as IExtendedWCFTestingToolService; }
        }

        private void OnActionEnded(object sender, ActionEventArgs args)
        {
            _logger.EnterFunction(_ownerName);
            // Signals _actionEndedEvent while holding the lock shared by all instances.
            lock (_cancelEndLock)
            {
                _actionEndedEvent.Set();
            }
            _logger.ExitFunction(_ownerName);
        }

        #region dispose
        /// <summary>
        /// Implementation of dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// If disposing equals true, dispose all managed
        /// and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Indicate if the instance is disposed or finalized.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _actionEndedEvent.Dispose();
                    _waitForEndOfExecution.Dispose();
                    _retryWait.Dispose();
                }
            }
            // _retryWait is disposed along with the other two handles. _disposed is set even when
            // the first call passes false, so later calls never dispose anything.
            _disposed = true;
        }
        #endregion dispose
    }
}
