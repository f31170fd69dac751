namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{ 
    using ExecutionAgentAPI.Task;
    using System;    

    /// <summary>
    /// A task that is being processed by the task processor
    /// </summary>
    public class Task : ITask
    {
        private readonly ExecutionAgentAPI.ITaskInformation _taskInformation;

        /// <summary>
        /// Task execution state
        /// </summary>
        public TaskExecutionState ExecutionState { get; set; }

        public Exception FailureException { get; set; }

        private readonly object _requestedStateLocker = new object();
        private StateOperation _requestedOperation;

        private readonly ExecutionAgentAPI.ITaskFailureHandler _taskFailureHandler;

        /// <summary>
        /// Create a Task from an ExecutionItem.
        /// </summary>
        /// <param name="executionItem">The execution item on which the task will be based</param>
        public Task(ExecutionItem executionItem)
        {           
            ExecutionItem = executionItem;
            ExecutionState = TaskExecutionState.Undefined;
            FailureException = null;
            // Both helpers are resolved once from the item given here; replacing ExecutionItem
            // later does not refresh them.
            _taskInformation = TaskInformationProvidor.GetTaskInformation(executionItem);
            _taskFailureHandler = TaskFailureHandlerFactory.GetTaskFailureHandler(executionItem);
        }

        public event OnOperationRequestedDelegate OnOperationRequested;        

        public ExecutionItem ExecutionItem
        {
            get;
            set;
        }

        /// <summary>
        /// The session id under which this items is executed.
        /// </summary>
        public int ExecutionSessionId { get; set; }

        public ExecutionAgentAPI.ITaskFailureHandler TaskFailureHandler
        {
            get
            {
                return _taskFailureHandler;
            }
        }

        /// <summary>
        /// This attribute tells us if we should send an end message of the task.
        /// The response value handled for the current state and failure exception.
        /// </summary>
        public bool ShouldSendEndMessage
        {
            get
            {
                // A reboot task that has not reached Finished or Aborted never sends an end
                // message, whatever the failure state.
                bool byState = ExecutionItem.Type == ExecutionItemType.hpalmreboot && (ExecutionState != TaskExecutionState.Finished && ExecutionState != TaskExecutionState.Aborted);
                // With no failure the end message is always sent (unless blocked by state); with a
                // failure the handler decides.
                bool byException = FailureException == null;
                bool byTaskFailureHandler = FailureException != null && _taskFailureHandler.ShouldSendEndMessage;
                // Example: a Run task that failed uses TestTaskFailureHandler, whose
                // ShouldSendEndMessage is false, so this returns false.
                return !byState && (byException || byTaskFailureHandler);
            }
        }

        public ExecutionAgentAPI.ITaskInformation TaskInformation
        {
            get
            {
                return _taskInformation;
            }
        }

        /// <summary>
        /// Task id
        /// </summary>
        public int TaskId 
        {
            get
            {
                // Parsed on every read, so this throws ApplicationFaultException when the item is
                // null or its id is empty or not an integer.
                return GetExecutionItemId();
            }
        }

        private void FireOperationRequested(StateOperation RequestedOperation)
        {
            if (OnOperationRequested != null)
            {
                OnOperationRequested(RequestedOperation);
            }
        }        

        /// <summary>
        /// The requested operation of the task.
        /// </summary>
        public StateOperation RequestedOperation
        {
            get
            {
                return _requestedOperation;
            }
        }

        private EventHandler _finished;
        /// <summary>
        /// Event that will be fired when the task has finished (finished,failed,aborted..)
        /// </summary>
        public event EventHandler Finished
        {
            add
            {
                // Lock-free add: retry until no other thread changed _finished between the read
                // and the CompareExchange.
                System.EventHandler expected;
                System.EventHandler finished = _finished;
                do
                {
                    expected = finished;
                    System.EventHandler updated = (System.EventHandler)Delegate.Combine(expected, value);
                    finished = System.Threading.Interlocked.CompareExchange(ref _finished, updated, expected);
                }
                while (finished != expected);
            }
            remove
            {
                // Same retry loop as add, so concurrent subscribe and unsubscribe never lose a
                // handler.
                System.EventHandler expected;
                System.EventHandler finished = _finished;
                do
                {
                    expected = finished;
                    System.EventHandler updated = (System.EventHandler)Delegate.Remove(expected, value);
                    finished = System.Threading.Interlocked.CompareExchange(ref _finished, updated, expected);
                }
                while (finished != expected);
            }
        }

        /// <summary>
        /// Get the execution item id from the current item.
        /// </summary>
        /// <returns></returns>
        private int GetExecutionItemId()
        {
            if (ExecutionItem == null)
            {
                throw new ExecutionAgentAPI.Exceptions.ApplicationFaultException("ExecutionItem cannot be null");
            }
            if (string.IsNullOrEmpty(ExecutionItem.ExecutionItemId))
            {
                throw new ExecutionAgentAPI.Exceptions.ApplicationFaultException("CurrentExecutionItem.ExecutionItemId cannot be null or empty");
            }
            int result;
            if (!int.TryParse(ExecutionItem.ExecutionItemId, out result))
            {
                throw new ExecutionAgentAPI.Exceptions.ApplicationFaultException("CurrentExecutionItem.ExecutionItemId must be an integer.");
            }
            return result;
        }

        /// <summary>
        /// Finalize task after the execution is finished..
        /// </summary>
        public void FinalizeTask()
        {            
            // Reads the field twice, so a handler removed on another thread between the check and
            // the call can still be invoked.
            if (_finished != null)
            {
                _finished(this, new EventArgs());
            }
        }

        /// <summary>
        /// Update the task with an execution item
        /// </summary>
        /// <param name="executionItem">The execution item with which to update the task</param>
        public void Update(ExecutionItem executionItem)
        {
            try
            {
                // Throws here, and is logged below, when this task's own id is invalid.
                int taskId = this.GetExecutionItemId();
                System.Diagnostics.Trace.TraceInformation("Trying to update task #{0} of type {1} with the following update: {2}", taskId, executionItem.Type, executionItem.Type);
                // An update is applied only when its id parses to this task's id; otherwise it is
                // logged and dropped. A non-integer incoming id throws and is logged.
                if (int.Parse(executionItem.ExecutionItemId) == this.GetExecutionItemId())
                {
                    StateOperation operation = executionItem.TestExecutionItemOperation.StateOperation;
                    // The operation is stored before listeners run, so a handler reading
                    // RequestedOperation sees the new value.
                    _requestedOperation = operation;
                    this.FireOperationRequested(operation);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Task update ignored");
                }
            }
            // catch and log all exceptions - we don't want this function to throw an exception. 
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Task update failed: {0}", ex);
            }
        }

        /// <summary>
        /// Stop the current execution of the task.
        /// </summary>
        public void Abort()
        {
            // Abort never throws; a bad task id fails while building the trace message, before the
            // operation is set.
            try
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Going to Abort task {0}", this.TaskId));
                _requestedOperation = StateOperation.AbortRequested;
                this.FireOperationRequested(this._requestedOperation);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Failed to abort task: {0}", ex);
            }
        }
    }
}
