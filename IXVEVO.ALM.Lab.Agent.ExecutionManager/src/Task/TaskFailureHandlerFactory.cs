/*
 * Picks the failure handler for an execution item from its type. Task calls this once in its
 * constructor, so an unsupported type makes creating that Task throw.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    using System;
    using System.ComponentModel;
    using ExecutionAgentAPI;
    using ExecutionAgentAPI.Task;

    public static class TaskFailureHandlerFactory
    {
        /// <summary>
        /// Run gets the test handler; all maintenance types share one handler. Any
        /// other type throws.
        /// </summary>
        public static ITaskFailureHandler GetTaskFailureHandler(ExecutionItem executionItem)
        {
            // Reading Type on a null executionItem throws NullReferenceException before any case
            // is chosen.
            switch (executionItem.Type)
            {
                case ExecutionItemType.hpalmtestexecution:
                    // Each call builds a new handler; nothing is cached or shared between tasks.
                    return new TestTaskFailureHandler();
                case ExecutionItemType.hpalmcheckhost:
                case ExecutionItemType.hpalmrecoverhost:
                // Reboot gets the maintenance handler too; Task.ShouldSendEndMessage separately
                // holds back a reboot's end message until it is Finished or Aborted.
                case ExecutionItemType.hpalmreboot:
                    return new MaintenanceTaskFailureHandler();
                default:
                    throw new InvalidEnumArgumentException(string.Format("The execution item type is ivnavlid {0}", executionItem.Type));
            }

        }
    }
}
