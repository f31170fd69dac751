/*
 * Runs one prepared task through a testing-tool executor and blocks the calling activity until the
 * executor reports that the run has ended. DoExecute takes the executor that an earlier initialize
 * activity stored in the shared activation context. It subscribes to the executor's progress,
 * start and end events, starts the task and waits on an auto-reset event. The handlers forward
 * start and progress to the message sender, record the outcome on the task and release the wait.
 * Cancellation is passed to the executor as an abort or a stop, according to the task's requested
 * operation, and shutdown detaches the handlers.
 */
using System.Diagnostics;
using System.Threading;

using IXVEVO.PC.Activation;
using IXVEVO.PC.Activation.Activities;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging;
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities
{
    public class RunTaskActivity : SyncActivity, IDisposable
    {
        #region Members

        /// <summary>
        /// Shared by all instances and taken from LoggerProvider once, when the type is first
        /// initialized.
        /// </summary>
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;

        /// <summary>
        /// Holds the task to execute.
        /// </summary>
        private readonly ITask _task;

        /// <summary>
        /// Starts unsignaled and only the RunEnded handler sets it; DoExecute waits on it with no
        /// timeout, so execution returns only after the executor raises RunEnded.
        /// </summary>
        private readonly AutoResetEvent _waitTillRunEnds = new AutoResetEvent(false);

        /// <summary>
        /// Guards the started message so that only the first RunStarted event is reported; later
        /// ones are only traced.
        /// </summary>
        private bool _runStarted;

        private bool _disposed;

        /// <summary>
        /// Stays null until DoExecute reads it from the context, so an abort or cancellation before
        /// that point does nothing.
        /// </summary>
        private ITestingToolExecutor _testingToolExecuter;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of RunTaskActivity.
        /// </summary>
        /// <param name="task">The task to perform.</param>
        public RunTaskActivity(ITask task)
        {
            _task = task;
            _runStarted = false;

            // Register for activity cancellation.
            ActivityCanceled += OnActivityCanceled;
        }

        /// <summary>
        /// Forwards the abort to the executor once one has been obtained; before that the call has
        /// no effect.
        /// </summary>
        public void AbortTask()
        {
            if (_testingToolExecuter != null)
            {
                _testingToolExecuter.AbortTask();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when current execution activitiy is canceled.
        /// </summary>
        /// <param name="sender">Object triggered the event.</param>
        /// <param name="e">Event Arguments.</param> 
        private void OnActivityCanceled(object sender, EventArgs e)
        {
            if (_testingToolExecuter != null)
            {
                // The task's requested operation chooses between abort and stop; any other value
                // is only traced as an error and nothing is sent to the executor.
                if (_task.RequestedOperation == StateOperation.AbortRequested)
                {
                    AbortTask();
                }
                else if (_task.RequestedOperation == StateOperation.StopRequested)
                {
                    _testingToolExecuter.StopTask();
                }
                else
                {
                    Trace.TraceError("Run activity cancellation with an unknown reason: {0}", _task.RequestedOperation);
                }
            }
        }

        /// <summary>
        /// Reports current test progress.
        /// </summary>
        /// <param name="sender">Object that caused the event.</param>
        /// <param name="e">Event arguments.</param>
        private void TestingToolCommunicatorProgress(object sender, AgentProgressEventArgs e)
        {
            if (e.TaskProgress != null)
            {
                Trace.TraceInformation("Task Progress:{0}", e.TaskProgress.Progress);
            }
            //report to ALM if needed
            if (e.ProgressInfo != null)
            {
                // Only ProgressInfo is forwarded, as a progress message keyed by the task id;
                // TaskProgress on its own is only traced.
                var messageSender = ActivityExtensionsMethods.GetMessageSender();
                messageSender.Send(new ExecutionItemProgressMessage(CurrentTask.TaskId, e.ProgressInfo));
            }
        }

        /// <summary>
        /// Called when testing started.
        /// </summary>
        /// <param name="sender">event sender instance</param>
        /// <param name="eventArgs">Test started event arguments.</param>
        private void TestingToolCommunicatorRunStarted(object sender, AgentProgressEventArgs eventArgs)
        {
            var progress = eventArgs.TaskProgress;
            if (_runStarted == false)
            {
                _runStarted = true;
                var messageSender = ActivityExtensionsMethods.GetMessageSender();
                // The run id comes from the reported progress, cast to int; when the event carries
                // no progress, the task id is sent in its place.
                messageSender.Send(new ExecutionItemStartedMessage(CurrentTask.TaskId, progress != null ? (int)progress.RunId : CurrentTask.TaskId));
                return;
            }
            Trace.TraceWarning("Ignoring repeated RunStarted event. Progress = {0}",
                progress != null ? progress.Progress.ToString() : string.Empty);
        }

        /// <summary>
        /// Triggered on run completion.
        /// Reports about execution results.
        /// </summary>
        /// <param name="sender">Tets results data.</param>
        /// <param name="runResult">Run results object.</param>
        private void TestingToolCommunicatorRunEnded(object sender, RunResultEventArgs runResult)
        {
            Trace.TraceInformation("Run ended with result {0}", runResult.Result.RunResultStatus);

            // An error takes precedence over status: it is stored as the failure and the state is
            // left alone. Otherwise Aborted and Stopped set the matching state, and any other
            // status changes nothing here.
            if (runResult.Result.Error != null)
            {
                _task.FailureException = runResult.Result.Error;
            }
            else if (runResult.Result.RunResultStatus == Results.Aborted)
            {
                _task.ExecutionState = TaskExecutionState.Aborted;
            }
            else if (runResult.Result.RunResultStatus == Results.Stopped)
            {
                _task.ExecutionState = TaskExecutionState.Stopped;
            }

            // Signaled only after the task has been updated, so DoExecute resumes once the outcome
            // is recorded.
            _waitTillRunEnds.Set();
        }

        #endregion

        #region SyncActivity overrides

        private ITask CurrentTask
        {
            get { return _task; }
        }

        public override bool WaitForEndExecuteInCancel { get { return true; }}

        protected override void DoExecute()
        {
            _logger.EnterFunction();
            // Only an initialized task is run; in any other state a warning is traced and the
            // method returns without touching the executor.
            if (_task.ExecutionState == TaskExecutionState.Initialized)
            {
                _testingToolExecuter = this.Context[InitializeTaskActivity.TestingtoolexecuterKey] as ITestingToolExecutor;
                if (_testingToolExecuter == null)
                {
                    // Reached both when the context entry is missing and when it has the wrong
                    // type, since the as cast yields null in either case.
                    throw new ApplicationFaultException("The TestingToolExecuter cannot be null. Make sure you call to InitializeTaskActivity first in same activation scope.");
                }
                // Handlers are attached before ExecuteTask, so events raised as the run starts
                // reach this activity.
                _testingToolExecuter.Progress += TestingToolCommunicatorProgress;
                _testingToolExecuter.RunEnded += TestingToolCommunicatorRunEnded;
                _testingToolExecuter.RunStarted += TestingToolCommunicatorRunStarted;
                _testingToolExecuter.ExecuteTask(_task.TaskInformation);
                // Blocks this thread until the RunEnded handler sets the event.
                _waitTillRunEnds.WaitOne();
            }
            else
            {
                Trace.TraceWarning("_task.ExecutionState is not TaskExecutionState.Initialized");
            }
            _logger.ExitFunction();
        }

        protected override void OnExecuteError(ErrorEventArgs e)
        {
            // Records the error on the task before the base handling runs.
            _task.FailureException = e.Error;
            base.OnExecuteError(e);
        }

        private void UnregisterTestingToolExecuterEvents()
        {
            if (_testingToolExecuter != null)
            {
                _testingToolExecuter.Progress -= TestingToolCommunicatorProgress;
                _testingToolExecuter.RunEnded -= TestingToolCommunicatorRunEnded;
                _testingToolExecuter.RunStarted -= TestingToolCommunicatorRunStarted;
            }
        }

        protected override void DoShutdown()
        {
            // Detaches the three handlers so the executor no longer calls into this activity; the
            // executor itself is left as it is.
            UnregisterTestingToolExecuterEvents();
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag makes repeated calls harmless; the wait handle is closed only on the disposing
        /// path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    _waitTillRunEnds.Close();
                }

                _disposed = true;
            }
        }
        #endregion
    }
}
