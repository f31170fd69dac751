/*
 * Runs one test task on a testing tool as a chain of activities and reports its progress and final
 * result through two public events. RunTask builds a new chain (init task info, reserve tool, set
 * context, run, release), clears the cached result, registers handlers on the chain and starts
 * this activity, whose DoExecute runs the chain. Stop runs Cancel on an AsyncExecuter; DoCancel
 * cancels the chain and, unless the chain is in Error, releases the reserved tool with a separate
 * activity. NotifyError folds chain errors and failed releases into the shared run result. The
 * ended event is raised from DoShutdown after normal completion, or from OnAsyncCancelEnded after
 * a stop.
 */
using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using ProgressEventArgs = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.ProgressEventArgs;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Runtime;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities
{
    public class TestingToolExecutorAsyncActivity : AsyncActivity, IDisposable
    {
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;

        private readonly string _ownerName;

        private ChainActivity _testingToolChain;
        private bool _isStopedNotified;

        private event EventHandler<ProgressEventArgs> _testingToolExecutorProgress;

        private event EventHandler<RunResultEventArgs> _testingToolExecutorEnded;
        private IExtendedWCFTestingToolService _proxy;
        private IWCFAgentService _responseService;
        private bool _disposed;
        private AsyncExecuter _stopAsyncExecuter;

        /// <summary>
        /// Cached run result; null means it is read from the chain's RunActivity on the next
        /// access.
        /// </summary>
        private RunResultEventArgs _runResultArgs;

        public event EventHandler<RunResultEventArgs> TestingToolExecuterEnded
        {
            add { _testingToolExecutorEnded += value; }
            remove { _testingToolExecutorEnded -= value; }
        }

        public event EventHandler<ProgressEventArgs> TestingToolExecuterProgress
        {
            add { _testingToolExecutorProgress += value; }
            remove { _testingToolExecutorProgress -= value; }
        }

        private RunResultEventArgs RunResultArgs
        {
            get
            {
                // The result comes from the chain's activity named "RunActivity" when that is a
                // RunActivity, otherwise it is an empty result. It stays cached until RunTask
                // clears it or the setter replaces it.
                if (_runResultArgs == null)
                {
                    var activity = _testingToolChain.Get("RunActivity");
                    if (activity is RunActivity)
                        _runResultArgs = (activity as RunActivity).ActivityRunResult;
                    else
                        _runResultArgs = new RunResultEventArgs(RunResult.Empty);
                }
                return _runResultArgs;
            }

            set { _runResultArgs = value; }
        }

        public TestingToolExecutorAsyncActivity(IExtendedWCFTestingToolService proxy, IWCFAgentService responseService, string ownerName)
        {
            _proxy = proxy;
            _responseService = responseService;
            _ownerName = ownerName;
        }

        protected override void DoExecute()
        {
            _logger.EnterFunction(_ownerName);
            // Runs the chain built by RunTask; before RunTask has been called, _testingToolChain
            // is null.
            _testingToolChain.Execute();
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoShutdown()
        {
            _logger.EnterFunction(_ownerName);
            // Only a run that was not cancelled reports its end here; after Stop,
            // OnAsyncCancelEnded reports it instead.
            if (State != ActivityState.Canceled)
            {
                if (Canceled.Equals(false))
                {
                    NotifyRunEnded();
                    UnRegisterChainEvents();
                }
            }
            _logger.ExitFunction(_ownerName);
        }

        protected override void DoCancel()
        {
            base.DoCancel();
            try
            {
                _testingToolChain.Cancel();
                // When the chain is in Error, its ExecuteError handler OnCahinExecuteError has
                // already attempted the release, so no second release is made here.
                if (_testingToolChain.State == ActivityState.Error)
                {
                    _logger.TraceInformation(_ownerName, "An error occured in execution - no need to abort");
                    return;
                }
                CallReleaseActivity();
            }
            catch (Exception ex)
            {
                // Cancel and release failures are not rethrown; NotifyError records them as a
                // failed result, under the name "ReleaseTestingToolActivity".
                System.Diagnostics.Trace.TraceError("Could not stop testing tool gracefully: {0}", ex);
                NotifyError(new ErrorEventArgs(ex, "ReleaseTestingToolActivity"));
            }
        }

        public void Stop()
        {
            _logger.EnterFunction(_ownerName);

            // Cancel runs on the AsyncExecuter, and OnAsyncCancelEnded then disposes the executer
            // and reports the end of the run.
            _stopAsyncExecuter = new AsyncExecuter(() => { Cancel(); }, "Stop");
            _stopAsyncExecuter.ActionEnded += OnAsyncCancelEnded;
            _stopAsyncExecuter.ExecuteAsynch();
            _logger.ExitFunction(_ownerName);
        }

        public void RunTask(ITestTaskInformation newTask)
        {
            // Each task gets a new chain, and the cached result is cleared so that RunResultArgs
            // reads the new chain's RunActivity.
            _testingToolChain = CreateChain(newTask, _proxy, _responseService);
            _runResultArgs = null;
            RegisterEvents();
            Execute();
        }

        private ChainActivity CreateChain(ITestTaskInformation newTask, IExtendedWCFTestingToolService proxy, IWCFAgentService responseService)
        {
            using (ActivationScope scope = new ActivationScope())
            {
                _logger.EnterFunction(_ownerName);
                ChainActivity testingToolChain = new ChainActivity("WCF testing tool new chain");
                InitTaskInformationActivity initTaskInfoActivity = new InitTaskInformationActivity(_ownerName, newTask, proxy, responseService);

                ReserveTestingToolActivity reserveTestingToolActivity = new ReserveTestingToolActivity(_ownerName, "ReserveTestingToolActivity");

                SetContextInformationActivity setContextInformationActivity = new SetContextInformationActivity("SetContextInformationActivity", new ContextInfo("ALM Agent"), _ownerName);

                RunActivity runActivity = new RunActivity(_ownerName, "RunActivity");

                ReleaseTestingToolActivity releaseTestingToolActivity = new ReleaseTestingToolActivity("ReleaseTestingToolActivity", _ownerName);

                // The steps run in the order they are added: the tool is reserved before the
                // context is set and the run starts, and release comes last so the reservation is
                // freed after the run.
                testingToolChain.Add(initTaskInfoActivity);
                testingToolChain.Add(reserveTestingToolActivity);
                testingToolChain.Add(setContextInformationActivity);
                testingToolChain.Add(runActivity);
                testingToolChain.Add(releaseTestingToolActivity);

                _logger.ExitFunction(_ownerName);
                return testingToolChain;
            }       
        }

        private void CallReleaseActivity()
        {
            _logger.EnterFunction(_ownerName);
            ReleaseTestingToolActivity releaseActivity = _testingToolChain.Get("ReleaseTestingToolActivity") as ReleaseTestingToolActivity;
            // Releases only when the chain's own release step has not reached Finished, Canceled
            // or Error, that is, while the reservation may still be held.
            if (releaseActivity != null &&
                    !releaseActivity.State.Equals(ActivityState.Finished) &&
                        !releaseActivity.State.Equals(ActivityState.Canceled) &&
                            !releaseActivity.State.Equals(ActivityState.Error))
            {            
                // A separate instance, built from the chain step's task information, proxy and
                // reserve key, performs the release and is disposed right after it runs.
                using (var separateReleaseActivity = new ReleaseTestingToolActivity("ReleaseTestingToolActivity", releaseActivity.CurrentTaskInformation, releaseActivity.Proxy, releaseActivity.ReserveKey, _ownerName))
                {
                    separateReleaseActivity.Execute();
                }
            }
            _logger.ExitFunction(_ownerName);
        }

        private void OnAsyncCancelEnded(object sender, ActionEventArgs e)
        {
            _logger.EnterFunction(_ownerName);

            if (sender is AsyncExecuter)
            {
                var asyncExecuter = sender as AsyncExecuter;
                // The executer is detached and the field cleared before disposal, so Dispose does
                // not dispose it a second time.
                asyncExecuter.ActionEnded -= OnAsyncCancelEnded;
                _stopAsyncExecuter = null;
                asyncExecuter.Dispose();
            }
            // When the chain is in Error, the end of the run is not reported from here.
            if (_testingToolChain.State != ActivityState.Error)
            {
                 NotifyRunEnded();
                 UnRegisterChainEvents();
            }
            _logger.ExitFunction(_ownerName);
        }

        private void OnTaskProgress(object sender, ProgressEventArgs e)
        {
            _logger.TraceInformation(_ownerName, "Task Progress {0}", e.TaskProgress.Progress);
            // Records whether the latest progress was Stopped; every progress event overwrites it.
            _isStopedNotified = e.TaskProgress.Progress.Equals(Progresses.Stopped);
            if (_testingToolExecutorProgress != null)
            {
                // Forwards the event to subscribers, keeping the original sender.
                _testingToolExecutorProgress(sender, e);
            }
        }

        private void OnCahinExecuteError(object sender, ErrorEventArgs e)
        {
            _logger.EnterFunction(_ownerName);
            try
            {
                // A failure to release is traced and swallowed so that the chain error is still
                // recorded below.
                CallReleaseActivity();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Couldn't release testing tool after an error: {0}", ex);
            }
            NotifyError(e);
            _logger.ExitFunction(_ownerName);
        }

        private void NotifyError(ErrorEventArgs e)
        {
            // With no result yet, an error becomes a new Failed result with Messages.ErrorOccured,
            // -1 and the error. An existing result without an error is switched to Failed and
            // given the error. A result that already holds an error is left as it is, so the first
            // error wins.
            if (RunResultArgs.Result.IsRunResultEmpty())
            {
                RunResultArgs = new RunResultEventArgs(new RunResult(Messages.ErrorOccured, -1, Results.Failed, e.Error));
            }   
            else 
            {
                if(RunResultArgs.Result.Error == null){
                    RunResultArgs.Result.ResultDesciption = Messages.ErrorOccured;
                    RunResultArgs.Result.Error = e.Error;
                    RunResultArgs.Result.RunResultStatus = Results.Failed;
                }
            }
        }

        private void NotifyRunEnded()
        {
            _logger.EnterFunction(_ownerName);
            var runResultArgs = RunResultArgs;
            // A cancelled run that has no result is marked Failed before it is reported.
            if (Canceled && runResultArgs.Result.IsRunResultEmpty())
                runResultArgs.Result.RunResultStatus = Results.Failed;
            if (_testingToolExecutorEnded != null)
                _testingToolExecutorEnded(this, runResultArgs);
            _logger.ExitFunction(_ownerName);
        }

        private void UnRegisterChainEvents()
        {
            _testingToolChain.ExecuteError -= OnCahinExecuteError;

            // Only activities that implement ISuppportTestProgress raise TaskProgress;
            // RegisterEvents subscribes the same set, so the two methods must stay in step.
            foreach (var activity in _testingToolChain.GetRealActivites())
            {
                if (activity.Value is ISuppportTestProgress)
                    (activity.Value as ISuppportTestProgress).TaskProgress -= OnTaskProgress;
            }
        }

        private void RegisterEvents()
        {
            _testingToolChain.ExecuteError += OnCahinExecuteError;

            foreach (var activity in _testingToolChain.GetRealActivites())
            {
                if (activity.Value is ISuppportTestProgress)
                    (activity.Value as ISuppportTestProgress).TaskProgress += OnTaskProgress;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_testingToolChain != null)
                    {
                        // Disposes each disposable activity in the chain; the chain object itself
                        // is not disposed here.
                        foreach (var activity in _testingToolChain.GetRealActivites())
                        {
                            if (activity.Value is IDisposable)
                                (activity.Value as IDisposable).Dispose();
                        }
                    }
                  
                    if (_stopAsyncExecuter != null)
                    {
                        _stopAsyncExecuter.Dispose();
                    }
                }
            }
            // Set whether or not the managed resources were released.
            _disposed = true;
        }
    }
}
