/*
 * Keeps at most one active task per execution item type, keyed by that type. AddTask rejects a
 * task whose type is already present. Otherwise it stores the task, subscribes to its Finished
 * event and raises TaskAdded. When a task finishes, its type's entry is removed, so another task
 * of that type can then be added. UpdateTask passes a server update on only to the stored task of
 * the same type with a matching id, and throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    internal class TaskManager : ITaskManager
    {
        /// <summary>
        /// The key is read from task.ExecutionItem.Type both when a task is added and when it is
        /// removed.
        /// </summary>
        private IDictionary<ExecutionItemType, ITask> _tasks = new Dictionary<ExecutionItemType, ITask>();

        public void AddTask(ITask task)
        {
            ExecutionItemType eiType = task.ExecutionItem.Type;
            Trace.WriteLine(string.Format("Adding task of type <{0}> to TaskManager", eiType));

            // Example: while task #5 of some type is stored, adding task #7 of that type throws
            // MultipleTasksException with old id 5 and new id 7. The dictionary and event
            // subscriptions stay unchanged.
            if (_tasks.Keys.Contains(eiType))
            {
                int newTaskId = task.TaskId;
                int oldTaskId = GetTaskByType(eiType).TaskId;
                Trace.TraceError(string.Format("Throwing exception: Cannot add ei #{0}, another ei #{1} of type {2} is currently running.",
                    newTaskId, oldTaskId, eiType));

                throw new MultipleTasksException(
                    string.Format(Messages.CannotAddEIError, newTaskId, oldTaskId, eiType),
                    oldTaskId, newTaskId);
            }

            _tasks.Add(eiType, task);
            // The handler is attached only after the task is stored, and TaskAdded is raised last,
            // so listeners can already find the task through GetTaskByType.
            task.Finished += new EventHandler(OnTaskFinished);
            RaiseTaskAdded(task);
        }

        public event TaskAddedHandler TaskAdded;

        public void UpdateTask(ExecutionItem executionItem)
        {
            ITask task = GetTaskByType(executionItem.Type);

            if (task != null)
            {
                // The server's id string goes through int.Parse, so a non-numeric id throws
                // FormatException instead of either exception below.
                if (task.TaskId == int.Parse(executionItem.ExecutionItemId))
                {
                    task.Update(executionItem);
                }
                else
                {
                    Trace.TraceError(string.Format("Throwing exception: Operation <{0}> requested by server on execution item #{1} was not handled, this execution item does not exist.",
                        executionItem.TestExecutionItemOperation.StateOperation, executionItem.ExecutionItemId));

                    throw new OperationOnNonExistingExecutionItemException(
                        string.Format(Messages.OperationOnNonExistingEIError, executionItem.TestExecutionItemOperation.StateOperation, executionItem.ExecutionItemId));
                }
            }
            else
            {
                Trace.TraceError(string.Format("Throwing exception: Operation <{0}> requested by server on execution item type <{1}> was not handled, there's no such active execution item type.",
                    executionItem.TestExecutionItemOperation.StateOperation, executionItem.Type));

                throw new OperationOnIdleException(
                    string.Format(Messages.OperationOnNonExistingTypeError, executionItem.TestExecutionItemOperation.StateOperation, executionItem.Type));
            }
        }

        public ITask GetTaskByType(ExecutionItemType taskType)
        {
            // An absent type yields null rather than an exception. UpdateTask relies on that null
            // to choose OperationOnIdleException.
            if (!_tasks.Keys.Contains(taskType))
            {
                return null;
            }
            
            return _tasks[taskType];
        }

        public ICollection<ITask> Tasks
        {
            get
            {
                // Dictionary.Values is a live view, so the returned collection reflects later adds
                // and removals.
                return _tasks.Values;
            }
        }

        private void RaiseTaskAdded(ITask task)
        {
            if (TaskAdded != null)
            {
                TaskAdded(task);
            }
        }

        private void OnTaskFinished(object sender, EventArgs e)
        {
            ITask task = sender as ITask;
            if (task != null)
            {
                Trace.WriteLine(string.Format("Removing task of type <{0}> from TaskManager", task.ExecutionItem.Type));

                bool removed = false;
                try
                {
                    // Removal is by type, not by task identity, so whichever task currently holds
                    // this type is removed. Remove returns false if the type is already gone, and
                    // that case is logged as a warning below.
                    removed = _tasks.Remove(task.ExecutionItem.Type);
                }
                catch (Exception taskRemovalException)
                {
                    Trace.TraceError("Failed to remove ei type from TaskManager: {0}", taskRemovalException);
                }

                if (!removed)
                {
                    Trace.TraceWarning("Failed to remove ei type from TaskManager.");
                }
            }
        }
    }
}
