/*
 * Runs one maintenance task (check host, recover host or reboot host) on a background worker and
 * reports progress and the final result through the base task executor's events. After
 * InitializeExecutorBeforeExecutingTask has stored the task, Run picks a concrete
 * IMaintenanceExecutor from the task's operation type and starts the run worker. That worker
 * forwards the concrete executor's Progress events to the base executor. OnRunCompleted turns the
 * outcome into a single run-ended event. Stop uses a second worker that asks the same concrete
 * executor to stop, when it supports stopping. OnStopCompleted then reports Stopped or Failed.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using System;
using System.ComponentModel;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.HostRebootExecuter;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.RecoverHost;


namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication
{
    public class MaintenanceExecutor : BaseTaskExecutor
    {
        #region Private Properties
        private Guid _testingToolGuid;
        /// <summary>
        /// Set by InitializeExecutorBeforeExecutingTask; Run, the workers and both completion
        /// handlers read its ExecutionItemId and operation type.
        /// </summary>
        private IMaintenanceTaskInformation _currentTask;
        private BackgroundWorker _runThread;
        private BackgroundWorker _stopThread;
        /// <summary>
        /// Created anew by each Run call; Stop and both completion handlers use whichever instance
        /// the latest Run created.
        /// </summary>
        private IMaintenanceExecutor _maintennanceExecutor;
        #endregion

        #region Constructor
        public MaintenanceExecutor(Guid testingToolGuid, IExecutionModeEventLocker executionModeLocker) : base(executionModeLocker)
        {
            _testingToolGuid = testingToolGuid;
        }
        #endregion

        #region Abstract Base Executor Methods Implementation

        /// <summary>
        /// Current task must be of the type MaintenanceTaskInformation
        /// </summary>
        protected override void InitializeExecutorBeforeExecutingTask(ITaskInformation taskInformation)
        {
            // The type is checked before the base call, so a wrong task type stops initialization
            // without calling the base method and leaves _currentTask unchanged.
            if (!(taskInformation is IMaintenanceTaskInformation))
            {
                Trace.TraceError("The given task information is not of the type IMaintenanceTaskInformation");
                throw new InitCommunicationException("The given taskInfromation is not of the type IMaintenanceTaskInformation");
            }
            base.InitializeExecutorBeforeExecutingTask(taskInformation);
            _currentTask = taskInformation as IMaintenanceTaskInformation;
        }

        /// <summary>
        /// Maintenance Task is not test
        /// </summary>
        protected override bool IsExecutionItemTest
        {
            get { return false; }
        }

        /// <summary>
        /// No need to release reserved resources
        /// </summary>
        protected override void Release()
        {
        }

        /// <summary>
        /// No need to reserve resources
        /// </summary>
        protected override bool Reserve(out string message)
        {
            // Reservation always succeeds, and the out message is always the fixed text
            // "reserved".
            message = "reserved";
            return true;
        }

        /// <summary>
        /// No Additional information from Maintenance Task
        /// </summary>
        protected override void SendAdditionalInformation()
        { }

        /// <summary>
        /// Stop the Maintenance Task if supported
        /// </summary>
        protected override void Stop()
        {
            // The stop request runs on its own worker, so this call returns at once; the Stopped
            // or Failed outcome arrives later through OnStopCompleted.
            if (_maintennanceExecutor.IsSupportStop)
            {
                InitStopThread();
                _stopThread.RunWorkerAsync();
            }
            else
            {
                // If stopping is not supported, only a warning is traced and no run-ended event is
                // raised here; the task finishes through the normal run path.
                Trace.TraceWarning("{0} doesn't support Stop. The task will continue executing", _maintennanceExecutor.MaintenanceTaskPurpose);
            }
        }

        /// <summary>
        /// Not Supported at this stage by any maintenance task
        /// </summary>
        protected override void Abort()
        {}

        /// <summary>
        /// Run the Maintenance Task
        /// </summary>
        protected override void Run()
        {
            // The worker is wired before the switch, but it is only started once a concrete
            // executor exists.
            InitRunThread();

            switch (_currentTask.OperationType)
            {
                case ExecutionItemType.hpalmcheckhost:
                    {
                        _maintennanceExecutor = new CheckHostExecutor(_currentTask);
                        break;
                    }
                case ExecutionItemType.hpalmrecoverhost:
                    {
                        _maintennanceExecutor = new RecoverHostExecutor(_currentTask);
                        break;
                    }
                case ExecutionItemType.hpalmreboot:
                    {
                        _maintennanceExecutor = new HostRebootExecuter.HostRebootExecuter(_currentTask);
                        break;
                    }
                // An unknown operation type ends the run at once with a Failed result, raised on
                // the calling thread, and the run worker is never started.
                default:
                    Trace.TraceError("The given task is not of the type Check/Recover/Reboot host , Executor can't execute it");
                    RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult(MaintenanaceMessages.WrongMaintenanceTaskTypeError, _currentTask.ExecutionItemId, Results.Failed)));
                    return;
            }
            _runThread.RunWorkerAsync();            
        }
        #endregion

        #region Inner Functionality

        #region Run/Stop Async

        private void RunAsync(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Raised from the worker thread before execution starts, with progress 0 and an
                // empty message.
                RaiseTaskStartedInBaseTaskExecutor(this, new AgentProgressEventArgs(new MaintenanceExecutionItemProgressInfo(0, string.Empty), new AgentTaskProgress(_currentTask.ExecutionItemId, Progresses.Executing)));
                // The handler is attached before ExecuteMaintenanceTask so that progress reported
                // during execution reaches the base executor.
                _maintennanceExecutor.Progress += OnMaintennanceExecutorProgress;
                _maintennanceExecutor.ExecuteMaintenanceTask();
                e.Result = new RunMaintenanaceResult(true, String.Format(MaintenanaceMessages.RunMaintenanceTaskFinished,_maintennanceExecutor.MaintenanceTaskPurpose));
            }
            catch (Exception exception)
            {
                Trace.TraceError("Exception in maintenance task: {0}", exception);
                // Because the exception is rethrown, BackgroundWorker passes it to OnRunCompleted
                // as e.Error; that handler then reports Failed from e.Error, not from this result.
                e.Result = new RunMaintenanaceResult(false, String.Format(MaintenanaceMessages.RunMaintenanceTaskError,_maintennanceExecutor.MaintenanceTaskPurpose));
                throw;
            }
            finally
            {
                // Detaching here, whether execution succeeded or failed, stops later progress from
                // this executor from reaching the base executor after the worker ends.
                _maintennanceExecutor.Progress -= OnMaintennanceExecutorProgress;
            }
        }

        private void StopAsync(object sender, DoWorkEventArgs e)
        {
            try
            {
                Trace.TraceInformation("Maintenance Task - Stopping..");
                _maintennanceExecutor.StopMaintenanceTask();
                e.Result = new RunMaintenanaceResult(true, string.Format(MaintenanaceMessages.MaintenanceTaskStopped,_maintennanceExecutor.MaintenanceTaskPurpose));
            }
            catch (Exception)
            {
                e.Result = new RunMaintenanaceResult(false, string.Format(MaintenanaceMessages.MaintenanceTaskStopError, _maintennanceExecutor.MaintenanceTaskPurpose));
                // As in RunAsync, the rethrow makes the exception reach OnStopCompleted as
                // e.Error.
                throw;
            }
        }

        void OnMaintennanceExecutorProgress(object sender, AgentProgressEventArgs e)
        {
            // The original sender is passed on unchanged, so listeners see the concrete
            // maintenance executor as the source.
            RaiseTaskProgressInBaseExecutor(sender,e);
        }
        #endregion

        #region Background Thread Wiring

        /// <summary>
        /// A new worker is created on each call, so handlers from an earlier run are never attached
        /// twice to the same worker.
        /// </summary>
        private void InitRunThread()
        {
            _runThread = new BackgroundWorker();
            // Progress is not sent through ReportProgress; it travels through the Progress event
            // that RunAsync subscribes to.
            _runThread.WorkerReportsProgress = true;
            _runThread.DoWork += RunAsync;
            _runThread.RunWorkerCompleted += OnRunCompleted;
        }

        private void InitStopThread()
        {
            _stopThread = new BackgroundWorker();
            _stopThread.WorkerReportsProgress = true;
            _stopThread.DoWork += StopAsync;
            _stopThread.RunWorkerCompleted += OnStopCompleted;
        }

        private void OnStopCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in StopAsync ends the task as Failed, with the stop-error
            // message and the exception attached.
            if (e.Error != null)
            {
                RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult(string.Format(MaintenanaceMessages.MaintenanceTaskStopError, _maintennanceExecutor.MaintenanceTaskPurpose), _currentTask.ExecutionItemId, Results.Failed, e.Error)));
                return;
            }
            if (e.Result is RunMaintenanaceResult)
            {
                var result = e.Result as RunMaintenanaceResult;
                if (result.IsSucess)
                {
                    // A successful stop ends the task with the Stopped result and the description
                    // built in StopAsync.
                    RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult(result.Description, _currentTask.ExecutionItemId, Results.Stopped)));
                    return;
                }
                RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult(result.Description, _currentTask.ExecutionItemId, Results.Failed, e.Error)));
            }
            Trace.TraceError("Can not parse Stop completed the result is not of the type RunMaintenanaceResult");
            RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult("Can not parse Stop completed the result is not of the type RunMaintenanaceResult", _currentTask.ExecutionItemId, Results.Failed)));
        }

        private void OnRunCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When RunAsync threw, e.Error is set and e.Result is not read, so the outcome is
            // Failed with the general error message and the exception.
            if (e.Error != null)
            {
                RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult(String.Format(MaintenanaceMessages.ErrorOccured, _maintennanceExecutor.MaintenanceTaskPurpose), _currentTask.ExecutionItemId, Results.Failed, e.Error)));
            }
            else
            {
                if (e.Result is RunMaintenanaceResult)
                {
                    var result = e.Result as RunMaintenanaceResult;
                    if (result.IsSucess)
                    {
                        // Only a RunMaintenanaceResult whose IsSucess is true yields Succeeded,
                        // with the task purpose put into the success message.
                        RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult(String.Format(MaintenanaceMessages.MaintenanceTaskSuccedded,_maintennanceExecutor.MaintenanceTaskPurpose), _currentTask.ExecutionItemId, Results.Succeeded)));
                        return;
                    }
                }
                // Reached when the result is not a RunMaintenanaceResult and also when its
                // IsSucess is false; both cases end the task as Failed.
                Trace.TraceError("Can not parse Run completed the result is not of the type RunMaintenanaceResult");
                RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult("Can not parse Run completed the result is not of the type RunMaintenanaceResult", _currentTask.ExecutionItemId, Results.Failed)));
            }

        }
    #endregion
    #endregion
    }
}
