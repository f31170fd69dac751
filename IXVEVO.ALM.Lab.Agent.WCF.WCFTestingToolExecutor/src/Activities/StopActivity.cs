/*
 * Asks the testing tool to stop and blocks the calling thread until one of four things happens:
 * the stop is confirmed, the run ends on its own, the stop call reports an error, or 60 seconds
 * pass. DoExecute arms a one-shot timer and subscribes to the agent service's run-ended and
 * progress events. It then calls AsyncStop and waits on an AutoResetEvent that each of those
 * callbacks sets under a lock. An error from the stop callback or the timeout is stored in _error
 * and rethrown on the waiting thread. DoShutdown removes the event subscriptions, and Dispose
 * frees the wait handle and the timer.
 */
using System;
using System.Diagnostics;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using ProgressEventArgs = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.ProgressEventArgs;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    public class StopActivity : SyncActivity, IDisposable
    {
        /// <summary>
        /// Static, so this one lock serializes the callbacks of every StopActivity instance, not
        /// only this one.
        /// </summary>
        private static readonly object _stopLock = new object();

        /// <summary>
        /// Auto-reset and initially unsignalled, so the first Set from any callback releases the
        /// single WaitOne in DoExecute.
        /// </summary>
        private readonly AutoResetEvent _stopActionEndedEvent = new AutoResetEvent(false);

        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;

        /// <summary>
        /// In milliseconds, so the stop waits at most 60 seconds.
        /// </summary>
        private const long TIME_OUT_TIME = 60000;
        private Exception _error;
        private bool _disposed;
        private Timer _timer;
        private string _ownerName;

        public ProgressEventArgs StopEventArgs { get; private set; }

        public StopActivity(string name, IExtendedWCFTestingToolService proxy, IWCFAgentService agentService, string ownerName)
            : base(name)
        {
           Init(agentService, proxy, ownerName);
        }

        public StopActivity(string name, Activity dependentOnActivity, Dependency dependencyType, IExtendedWCFTestingToolService proxy, IWCFAgentService agentService, string ownerName)
            : base(name, dependentOnActivity, dependencyType)
        {
            Init(agentService, proxy, ownerName);
        }

        private IExtendedWCFTestingToolService Proxy { get; set; }
        private IWCFAgentService AgentService { get; set; }

        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);
            InitTimer();
            // The handlers are subscribed before AsyncStop is called, so a stop or run end
            // reported right after the call is still seen; DoShutdown removes them.
            AgentService.OnRunEnded += OnRunEnded;
            AgentService.OnTestProgress += OnTestProgress;
            Proxy.AsyncStop(new CallBackActionEnded(OnStopEnded));
            // Blocks until OnStopEnded, OnTestProgress, OnRunEnded or TimeOutCallBack sets the
            // event.
            _stopActionEndedEvent.WaitOne();
            if (_error != null)
            {
                Trace.TraceError("The method AsyncStop throw an exception: {0}", _error);
                // Rethrows on the executing thread an error that was captured on a callback
                // thread, for example the TimeOutException set after 60000 ms.
                throw _error;
            }
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoShutdown()
        {
            AgentService.OnRunEnded -= OnRunEnded;
            AgentService.OnTestProgress -= OnTestProgress;
        }

        private void InitTimer()
        {
            // Fires once after TIME_OUT_TIME, because a period of Timeout.Infinite disables
            // repeats.
            _timer = new Timer(TimeOutCallBack, null, TIME_OUT_TIME, Timeout.Infinite);
        }

        private void Init(IWCFAgentService agentService, IExtendedWCFTestingToolService proxy, string ownerName)
        {
            Proxy = proxy;
            AgentService = agentService;
            _ownerName = ownerName;
        }

        private void OnStopEnded(object sender, ActionEventArgs args)
        {
            _logger.EnterFunction(_ownerName);
            lock (_stopLock)
            {
                // A stop call that completes without error does not release the wait; success is
                // signalled by a Stopped progress or by the run ending.
                if (args.Error != null)
                {
                    _error = args.Error;
                    _stopActionEndedEvent.Set();
                }
            }
            _logger.ExitFunction(_ownerName);
        }

        private void OnTestProgress(object sender, ProgressEventArgs e)
        {
            _logger.EnterFunction(_ownerName);
            lock (_stopLock)
            {
                // Only the Stopped progress ends the wait, and its arguments are kept in
                // StopEventArgs for the caller.
                if (e.TaskProgress.Progress.Equals(Progresses.Stopped))
                {
                    StopEventArgs = e;
                    _stopActionEndedEvent.Set();
                }
            }
            _logger.ExitFunction(_ownerName);
        }

        private void OnRunEnded(object sender, RunResultEventArgs e)
        {
            _logger.Entry(_ownerName, "OnRunEnded");
            lock (_stopLock)
            {
                _logger.TraceInformation(_ownerName, "The run has ended with out stopping");
                // A run that ends by itself also ends the wait, and because _error stays null,
                // DoExecute returns normally.
                _stopActionEndedEvent.Set();
            }
            _logger.Exit(_ownerName, "OnRunEnded");
        }

        private void TimeOutCallBack(object timer)
        {
            _logger.EnterFunction(_ownerName);
            lock (_stopLock)
            {
                if (timer is Timer)
                {
                    _timer = null;
                    (timer as Timer).Dispose();
                }
                Trace.TraceError("Stop method has exceeded it time out time - {0}", TIME_OUT_TIME);
                // Stored so that DoExecute throws it once the wait is released.
                _error = new TimeOutException(string.Format("Stop method has exceeded it time out time - {0}", TIME_OUT_TIME));
                _stopActionEndedEvent.Set();
            }
            _logger.ExitFunction(_ownerName);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // Repeat calls do nothing, and _disposed is set whether or not managed resources were
            // released.
            if (!_disposed)
            {
                if (disposing)
                {
                    _stopActionEndedEvent.Dispose();
                    if (_timer != null)
                    {
                        _timer.Dispose();
                    }
                }
            }
            _disposed = true;
        }
    }
}
