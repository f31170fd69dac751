using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using ProgressEventArgs = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.ProgressEventArgs;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events;
using IXVEVO.PC.Activation.Activities;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.PC.Activation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    /// <summary>
    /// Runs one test through the testing tool and blocks until the tool reports a result, a stop or
    /// an error. Progress reports are forwarded to TaskProgress subscribers.
    /// </summary>
    public class RunActivity : SyncActivity, ISuppportTestProgress, IDisposable
    {
        #region Fields
        /// <summary>
        /// Static, so every RunActivity instance shares one lock. All end, stop and progress
        /// handlers take turns on it.
        /// </summary>
        private static readonly object _cancelEndStopLock = new object();
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;

        #endregion

        #region ISuppportTestProgress
        private event EventHandler<ProgressEventArgs> _taskProgress;
        /// <summary>
        /// This event contain information on the progress of the test execution 
        /// </summary>
        public event EventHandler<ProgressEventArgs> TaskProgress
        {
            add { _taskProgress += value; }
            remove { _taskProgress -= value; }
        }
        #endregion ISuppportTestProgress

        private Exception _error;
        private RunResultEventArgs _runResult;
        public RunResultEventArgs ActivityRunResult
        {
            get { return _runResult; }
            set { _runResult = value; }
        }
        public ProgressEventArgs StopEventArgs { get; private set; }

        #region Events
        /// <summary>
        /// ReleaseWaitingEvents sets both events, so whichever of DoExecute or DoCancel is waiting
        /// wakes up. Each Set frees one waiter and then resets itself.
        /// </summary>
        private readonly AutoResetEvent _runActionEndedEvent = new AutoResetEvent(false);
        private readonly AutoResetEvent _stopActionEndedEvent = new AutoResetEvent(false);
        #endregion

        private bool _disposed = false;
        private readonly string _ownerName;

        /// <summary>
        /// Constructs an instance of the RunActivity
        /// </summary>
        /// <param name="ownerName">Name of the owner</param>
        /// <param name="name">Name of the activity</param>
        public RunActivity(string ownerName, string name)
            : base(name)
        {
            // Holds RunResult.Empty until the tool reports a result or a stop.
            _runResult = new RunResultEventArgs(RunResult.Empty);
            _ownerName = ownerName;
        }

        /// <summary>
        /// Constructs an instance of the RunActivity
        /// </summary>
        /// <param name="ownerName"></param>
        /// <param name="name"></param>
        /// <param name="dependentOnActivity"></param>
        /// <param name="dependencyType"></param>
        public RunActivity(string ownerName, string name, Activity dependentOnActivity, Dependency dependencyType)
            : base(name, dependentOnActivity, dependencyType)
        {
            _ownerName = ownerName;
        }

        /// <summary>
        /// Connection with the testing tool
        /// </summary>
        private IExtendedWCFTestingToolService Proxy { get { return Context["Proxy"] as IExtendedWCFTestingToolService; } }

        /// <summary>
        /// Runs the test
        /// </summary>
        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);
            // Both subscriptions come before AsyncRun, so a result or progress raised as soon as
            // the run starts still reaches this activity.
            AgentService.OnRunEnded += OnRunEnded; //You must be subscribed to OnTestsEnded event in case a wcf session disconnect
            AgentService.OnTestProgress += OnTestProgress;
            Proxy.AsyncRun(CurrentTaskInformation, OnActionEnded);

            //Waits for a respond from the Testing tool that the activity has ended due to an error or the execution has ended 
            _runActionEndedEvent.WaitOne();

            // The wait ends only after ReleaseWaitingEvents. _error is null after a stop or after
            // a result without an error.
            if (_error != null)
            {
                _logger.TraceInformation(_ownerName,"The method AsyncRun throw an exception: {0}",_error);
                throw _error;
            }

            _logger.ExitFunction(_ownerName);
        }

        /// <summary>
        /// If run activity can be stopped — cancels it
        /// </summary>
        protected override void DoCancel()
        {
            _logger.EnterFunction(_ownerName);
            lock (_cancelEndStopLock) //another action task might already handling the error
            {
                base.DoCancel(); //Change the activity state to Cancelling
                Proxy.AsyncStop(OnStopEnded);
            }

            // A stop that ends without an error does not release this wait. It ends when the tool
            // reports Stopped, when the run ends, or when an action fails.
            _stopActionEndedEvent.WaitOne(); //We have to wait till the action has stop
            DoShutdown(); //We are done we are going to shutdown
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoShutdown()
        {
            AgentService.OnRunEnded -= OnRunEnded;
            AgentService.OnTestProgress -= OnTestProgress;
        }

        private void CallToStopActivity()
        {
            try
            {
                using (StopActivity stopActivity = new StopActivity("StopActivity", Proxy, AgentService, _ownerName))
                {
                    stopActivity.Execute();
                    // StopEventArgs is copied before the using block disposes stopActivity.
                    StopEventArgs = stopActivity.StopEventArgs;
                }
            }
            catch (Exception)
            {
                _logger.TraceInformation(_ownerName, "Catching stop exception");
                throw;
            }
        }

        /// <summary>
        /// Only a failed stop releases the waiters here. A successful stop is confirmed later
        /// through the Stopped progress.
        /// </summary>
        private void OnStopEnded(object sender, ActionEventArgs args)
        {
            _logger.EnterFunction(_ownerName, "The Stop action has ended");
            lock (_cancelEndStopLock) //We don't want the Run EventHandler to do anything until we stop
            {
                if (args.Error != null) //Send from Stop Action
                {
                    _error = args.Error;
                    ReleaseWaitingEvents();
                }
            }
        }

        private void ReleaseWaitingEvents()
        {
            _stopActionEndedEvent.Set();
            _runActionEndedEvent.Set();
        }

        /// <summary>
        /// A successful run action releases nothing. The run counts as done only when OnRunEnded is
        /// raised.
        /// </summary>
        private void OnActionEnded(object sender, ActionEventArgs args)
        {
            lock (_cancelEndStopLock) //We don't want the Run EventHandler to do anything until we stop
            {
                if (args.Error != null) //Send from Run Action
                {
                    _logger.TraceInformation(_ownerName, "The Run action has ended with an error");
                    _error = args.Error;
                    ReleaseWaitingEvents();
                }
            }
        }

        private void OnRunEnded(object sender, RunResultEventArgs e)
        {
            _logger.EnterFunction(_ownerName, "The testing tool has finished executing the test");
            lock (_cancelEndStopLock) //We don't want the Run EventHandler to do anything until we stop
            {
                // The result's Error may be null, and DoExecute then returns normally.
                _error = e.Result.Error;
                ActivityRunResult = e;
                ReleaseWaitingEvents();
            }
        }

        private void OnTestProgress(object sender, ProgressEventArgs e)
        {
            _logger.EnterFunction(_ownerName, "A progress was recieved fron the testing tool ");

            // Subscribers get the report before the stop check, outside the lock, so they see
            // Stopped before the waiters are released.
            if (_taskProgress != null)
                _taskProgress(sender, e);
            lock (_cancelEndStopLock)
            {
                if (e.TaskProgress.Progress.Equals(Progresses.Stopped))
                {
                    // A stop is recorded as Canceled under the reported run id. _error is left as
                    // it is.
                    _runResult = new RunResultEventArgs(new RunResult(Messages.TestWasStopped, e.TaskProgress.RunId, Results.Stopped));
                    ReleaseWaitingEvents();
                }
            }
        }

        /// <summary>
        /// Connection with the WCF testing tool agent service
        /// </summary>
        private IWCFAgentService AgentService { get { return Context["ResponseService"] as IWCFAgentService; } }

        /// <summary>
        /// Contain the required information on the run
        /// </summary>
        private ITestTaskInformation CurrentTaskInformation { get { return (Context["TaskInformation"] as ITestTaskInformation); } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The wait handles are released only on an explicit Dispose, not from a finalizer.
                if (disposing)
                {
                    // Release the managed resources you added in this derived class here.
                    _runActionEndedEvent.Dispose();
                    _stopActionEndedEvent.Dispose();
                }
            }
            _disposed = true;
        }
    }
}
