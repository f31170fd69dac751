/*
 * Extension helpers that prepare an execution item. One stamps the item id and makes sure the
 * nested core and service-info objects exist; the other widens the item's host purposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    public static class ExecutionItemExtensionMethods
    {
        public static void SetExecutionItemId(this ExecutionItem executionItem, int id)
        {
            if (executionItem == null)
            {
                throw new ArgumentNullException("executionItem");
            }
            // TestExecutionItemStart itself must already be non-null; only Core and ServiceInfo
            // beneath it are created when missing.
            if (executionItem.TestExecutionItemStart.Core == null)
            {
                executionItem.TestExecutionItemStart.Core = new Core();
            }
            if (executionItem.TestExecutionItemStart.Core.ServiceInfo == null)
            {
                executionItem.TestExecutionItemStart.Core.ServiceInfo = new ServiceInfo();
            }
            executionItem.ExecutionItemId = id.ToString();
        }

        public static void AlignExecutionItemHostPurposesWithUFT(this ExecutionItem executionItem)
        {
            var hostPurposes = executionItem.MaintenanceOperations.MaintenanceOperation.HostPurposes.HostPurpose;
            // The purpose array must be non-null. When it contains the first literal, the other
            // two literals are appended if absent and the original order is kept; for example, an
            // array holding only the first literal ends up with three entries.
            if (Array.Exists(hostPurposes, s => s == "Unified Functional Testing"))
            {
                var newHostPurposes = new List<string>(hostPurposes);
                if (!newHostPurposes.Contains("Quick Test Professional"))
                {
                    newHostPurposes.Add("Quick Test Professional");
                }
                if (!newHostPurposes.Contains("Service Test"))
                {
                    newHostPurposes.Add("Service Test");
                }
                executionItem.MaintenanceOperations.MaintenanceOperation.HostPurposes.HostPurpose = newHostPurposes.ToArray();
            }
        }
    }
}
