namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.TaskProcesesor
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using ExecutionAgentAPI.Task;
    using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.CommunicatorFactory;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.ReleaseTestingToolLicense;
    using IXVEVO.PC.Activation.Activities;
    using IXVEVO.PC.Activation.Runtime;

    /// <summary>
    /// Runs one task on its own thread: InitializeTaskActivity (the executor), RunTaskActivity
    /// (the run, with its reports), then the task's finalization (failure handler, end message)
    /// and the executor's release; then TaskFinished. A stop or abort the server requests for the
    /// task cancels the run, which hands it to the executor.
    /// </summary>
    public class TaskProcessor : ITaskProcessor, IDisposable
    {
        private ITask _task;
        private InitializeTaskActivity _initializeTaskActivity;
        private RunTaskActivity _runTaskActivity;
        private bool _disposed;

        public event EventHandler<TaskFinishedEventArgs> TaskFinished;

        public void ProcessTask(ITask newTask)
        {
            _task = newTask;

            // Both activities share one activation context, through which the executor passes.
            using (new ActivationScope())
            {
                _initializeTaskActivity = new InitializeTaskActivity(newTask);
                _runTaskActivity = new RunTaskActivity(newTask);
            }

            _task.OnOperationRequested += OnOperationRequested;
            new AsyncActionActivity("Task Processor", RunTask).Execute();
        }

        private void RunTask()
        {
            Trace.TraceInformation("Processing task #{0} of type {1}", _task.TaskId, _task.ExecutionItem.Type);
            bool started = false;
            try
            {
                _initializeTaskActivity.Execute();
                ReleaseTestingToolLicenseManager.Instance.ExecutionItemStarted(_task.TaskInformation);
                started = true;
                _runTaskActivity.Execute();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Processing task #{0} failed: {1}", _task.TaskId, ex);
                if (_task.FailureException == null)
                {
                    _task.FailureException = ex;
                }
            }
            finally
            {
                _task.OnOperationRequested -= OnOperationRequested;
                try
                {
                    if (started)
                    {
                        // The testing tool's licence is released 10 minutes after its last run.
                        ReleaseTestingToolLicenseManager.Instance.ExecutionItemEnded(_task.TaskInformation);
                    }

                    ActivityExtensionsMethods.FinalizeTaskExecution(_task);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Finalizing task #{0} failed: {1}", _task.TaskId, ex);
                }

                if (_initializeTaskActivity.TestingToolExecuter != null)
                {
                    CommunicationFactory.ReleaseCommunicator(_initializeTaskActivity.TestingToolExecuter);
                }

                if (TaskFinished != null)
                {
                    TaskFinished(this, new TaskFinishedEventArgs(_task));
                }
            }
        }

        /// <summary>
        /// The cancel waits until the run has ended, so it runs apart from the caller (the poll).
        /// </summary>
        private void OnOperationRequested(StateOperation requestedOperation)
        {
            Trace.TraceInformation("Operation {0} requested for task #{1}", requestedOperation, _task.TaskId);
            ThreadPool.QueueUserWorkItem(state => _runTaskActivity.Cancel());
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _runTaskActivity.Dispose();
                _disposed = true;
            }
        }
    }
}
