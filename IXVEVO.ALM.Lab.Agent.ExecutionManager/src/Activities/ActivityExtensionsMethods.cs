/*
 * Static helpers that the agent's activities share. They resolve the task manager, host operations
 * and message sender from the service registry, and they hold the ALM connection details from
 * which one application context is built and cached. FinalizeTaskExecution runs the task's failure
 * handler, then SendEndMessage, which picks the message to send from the execution state, and
 * FinalizeTask last. TryGetAlmServerFromExecutionItem reads a start item's own server address.
 */
using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities
{
    public static class ActivityExtensionsMethods
    {
        /// <summary>
        /// Null until AgentAppContext is first read; after that the same instance is returned, so
        /// later changes to AlmConnectionDetails do not reach it.
        /// </summary>
        private static AppContext _appContext;

        /// <summary>
        /// Besides the context, AsyncGetTaskActivity uses its AlmUri as the fallback address for
        /// start items that carry none.
        /// </summary>
        public static IConnectionDetails AlmConnectionDetails { get; set; }

        public static string HostName
        {
            get { return HostUtilities.HostName; }
        }

        /// <summary>
        /// Built lazily once and cached. It needs AlmConnectionDetails to be set before the first
        /// read.
        /// </summary>
        public static AppContext AgentAppContext 
        {
            get
            {
                if (_appContext == null)
                {
                    _appContext = new AppContext
                                      {
                                          UriPrefix = AlmConnectionDetails.AlmUri,
                                          Domain = AlmConnectionDetails.DomainName,
                                          Project = "LAB_PROJECT",
                                          SessionToken = string.Empty,
                                          AuthenticationToken = string.Empty,
                                          ShouldImpersonateAsSystem = false,
                                          UserName = string.Empty,
                                          ContextId = new Guid()
                                      };
                     
                }

                return _appContext;
            }
        }
        
        public static ITaskManager GetTaskManager()
        {
            return CommunicatorFactory.ServiceRegistry.ServicesRegistry.Resolve<ITaskManager>();
        }

        public static ISSEHostOperations GetHostOperations()
        {
            Trace.WriteLine("Getting ISSEHostOperations");
            // Resolved with this host's name as hostUniqueId, so the operations are bound to the
            // local host.
            return CommunicatorFactory.ServiceRegistry.ServicesRegistry.Resolve<ISSEHostOperations>(new { hostUniqueId = HostName });
        }

        public static IMessageSender GetMessageSender()
        {
            Trace.WriteLine("Getting IMessageSender");
            return CommunicatorFactory.ServiceRegistry.ServicesRegistry.Resolve<IMessageSender>();
        }

        /// <summary>
        /// Runs the failure handler, then the end message, and always finalizes the task even if
        /// either throws.
        /// </summary>
        public static void FinalizeTaskExecution(ITask task)
        {
            try
            {
                Trace.TraceInformation("Finalizing execution...");

                // The handler receives only the exception's message. If it throws, SendEndMessage
                // is skipped, but the finally block still finalizes the task.
                if (task.FailureException != null)
                {
                    task.TaskFailureHandler.Handle(task, task.FailureException.Message);
                }

                // send execution item finished to ALM
                SendEndMessage(task);
            }
            finally
            {
                // finalize all run steps so they won't be locked until the process exits
                task.FinalizeTask();
            }
        }

        private static void SendEndMessage(ITask task)
        {
            // When this is false, nothing is sent and no message sender is resolved.
            if (task.ShouldSendEndMessage)
            {
                Trace.WriteLine(string.Format("task.ExecutionState is {0}", task.ExecutionState));
                IMessageSender messageSender = GetMessageSender();

                // Stopped and Aborted get their own messages; any other state is reported as
                // finished.
                switch (task.ExecutionState)
                {
                    case ExecutionAgentAPI.Task.TaskExecutionState.Stopped:
                        // A stopped task is reported with the by-user reason whatever caused the
                        // stop.
                        messageSender.Send(new ExecutionItemStoppedMessage(task.TaskId, SSEHostOperations.StoppedState.STOPPED_BY_USER));
                        break;
                    case ExecutionAgentAPI.Task.TaskExecutionState.Aborted:
                        messageSender.Send(new ExecutionItemAbortedMessage(task.TaskId)); 
                        break;
                    default:
                        // Completed, failed and any other state fall here, so a failed task also
                        // reports finished; its failure was reported earlier by the handler.
                        messageSender.Send(new ExecutionItemFinishedMessage(task.TaskId));
                        break;
                }
            }                   
        }

        /// <summary>
        /// True only for a start item whose connection info has a non-empty ALM address; otherwise
        /// the out value is an empty string.
        /// </summary>
        public static bool TryGetAlmServerFromExecutionItem(this ExecutionAgentAPI.Task.ExecutionItem executionItem,
                                                            out String almServerUrl)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                // Core, TestingToolCommonInfo and ConnectionInfo are not null-checked, so a start
                // item missing any of them throws instead of returning false.
                String url = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ALMServerAddress;
                if (!string.IsNullOrEmpty(url))
                {
                    almServerUrl = url;
                    return true;
                }
            }
            // For example, an operation item with no start part, or a start item whose address is
            // null or empty, ends here with false and an empty out value.
            almServerUrl = "";
            return false;
        }

    }
}
