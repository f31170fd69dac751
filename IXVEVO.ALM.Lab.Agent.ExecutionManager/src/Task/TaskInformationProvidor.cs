/*
 * Turns an execution item into the task information that a testing tool needs. Test-execution
 * items are copied field by field from the nested TestExecutionItemStart structure into a
 * TestTaskInformation. Maintenance items are wrapped in a MaintenanceTaskInformation together with
 * a host-purpose map from the service registry. Numeric ids arrive as strings and are parsed along
 * the way, so a malformed value ends the conversion with an exception.
 */
using System;
using System.ComponentModel;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    public static class TaskInformationProvidor
    {
        /// <summary>
        /// Test items become TestTaskInformation; check, recover and reboot host become
        /// MaintenanceTaskInformation. Any other type throws InvalidEnumArgumentException.
        /// </summary>
        public static ITaskInformation GetTaskInformation(ExecutionItem executionItem)
        {
            switch (executionItem.Type)
            {
                case ExecutionItemType.hpalmtestexecution:
                    return GetTestTaskInfromation(executionItem);
                case ExecutionItemType.hpalmcheckhost:
                case ExecutionItemType.hpalmrecoverhost:
                case ExecutionItemType.hpalmreboot:
                    return GetMaintenanceTaskInformation(executionItem);
                default:
                    throw new InvalidEnumArgumentException(string.Format("The execution item type is ivnavlid {0}", executionItem.Type));
            }
        }

        private static ITaskInformation GetMaintenanceTaskInformation(ExecutionItem executionItem)
        {
            // Resolved from the service registry on each call and handed to the constructor
            // together with the item.
            var hostPurposeToTestingToolGuidMap = ServicesRegistry.Resolve<HostPuroseToTestingToolGuidMap>();
            string almServerUrl;
            // The server URL found in the item wins; the URL from the stored connection details is
            // used only when TryGetAlmServerFromExecutionItem fails.
            return new MaintenanceTaskInformation(executionItem, hostPurposeToTestingToolGuidMap)
            {
                ALMServerURL = executionItem.TryGetAlmServerFromExecutionItem(out almServerUrl) ? almServerUrl : ActivityExtensionsMethods.AlmConnectionDetails.AlmUri,
                ServerVersion = executionItem.ServerVersion
            };
        }
        
        private static ITaskInformation GetTestTaskInfromation(ExecutionItem executionItem)
        {
            // Each setter checks TestExecutionItemStart itself; when it is null, every setter
            // skips its work and the result carries only ServerVersion.
            var taskInformation = new TestTaskInformation();
            taskInformation.ServerVersion = executionItem.ServerVersion;
            // Each setter writes its own set of properties and none reads another's output, so
            // this order does not change the result.
            SetConnectionInfo(taskInformation, executionItem);
            SetTestInfo(taskInformation, executionItem);
            SetTestSetInfo(taskInformation, executionItem);
            SetTestInstnaceInfo(taskInformation, executionItem);
            SetTestConfigurationInfo(taskInformation, executionItem);
            SetGeneralInfo(taskInformation, executionItem);
            SetReservationInfo(taskInformation, executionItem);
            return taskInformation;
        }

        private static void SetReservationInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                // Only the outer object is checked; Core and TestingToolCommonInfo are
                // dereferenced directly and must be present.
                taskInformation.ReservationId = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ReservationId;
            }
        }

        private static void SetTestConfigurationInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                // int.Parse throws on a null or non-numeric id, so the configuration id must be a
                // plain integer string.
                taskInformation.TestConfigID = int.Parse(executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestConfigurationInfo.TestConfigurationId);
                taskInformation.TestConfigDataState = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestConfigurationInfo.TestConfigurationDataState;
            }
        }

        private static void SetTestInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                taskInformation.TestType = executionItem.TestExecutionItemStart.Core.ServiceInfo.TestType;
                taskInformation.TestPath = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestPath;
                // The id goes through int.Parse and fails on non-numeric text; the test path is
                // copied into both TestPath and TestsLocation.
                taskInformation.TestID = int.Parse(executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestId);
                taskInformation.TestsLocation = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestPath;
                taskInformation.TestName = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestName;
            }
        }

        private static void SetTestInstnaceInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                taskInformation.TestInstanceID = int.Parse(executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInstanceInfo.TestInstanceId);
                taskInformation.TestInstanceOldID = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInstanceInfo.TestInstanceOldId;
                // Set to the fixed string 1 whatever the item holds.
                taskInformation.TestInstance_InstanceID = @"1";
                taskInformation.TestExecConfiguration = GetTestExecConfiguration(executionItem);
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged; otherwise every occurrence of ]]&amp;lt is
        /// replaced by ]]&gt;, so a]]&amp;ltb becomes a]]&gt;b.
        /// </summary>
        private static string GetTestExecConfiguration(ExecutionItem executionItem)
        {
            var testExecConfiguration =
                executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInstanceInfo.TestExecConfiguration;
            if (string.IsNullOrEmpty(testExecConfiguration))
            {
                return testExecConfiguration;
            }
            return testExecConfiguration.Replace("]]&lt", "]]>");
        }

        private static void SetTestSetInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                taskInformation.TestSetPath = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestSetInfo.TestSetPath;
                // Parsed like the other ids, while the baseline id is copied as it is.
                taskInformation.TestSetID = int.Parse(executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestSetInfo.TestSetId);
                taskInformation.TestSetName = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestSetInfo.TestSetName;
                taskInformation.PinnedBaseLine = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestSetInfo.TestSetBaselineId;
            }
        }

        private static void SetConnectionInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                taskInformation.SystemComputerName = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ComputerName;
                taskInformation.ALMServerURL = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ALMServerAddress;
                taskInformation.ALMDomain = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.DomainName;
                taskInformation.ALMProject = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ProjectName;
                taskInformation.ALMDataBaseName = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ProjectPath;
                taskInformation.ALMUserName = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.UserName;
                taskInformation.ALMPassword = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.Password;
                // The tester name comes from the test instance info, not the connection info;
                // SystemUserName below reuses the same UserName as ALMUserName.
                taskInformation.TesterName = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInstanceInfo.TestInstanceTesterName;
                taskInformation.SystemUserName= executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.UserName;
                // Mirrors the computer name read at the top of this method.
                taskInformation.HostName = taskInformation.SystemComputerName;
            }
        }

        private static void SetGeneralInfo(TestTaskInformation taskInformation, ExecutionItem executionItem)
        {
            if (executionItem.TestExecutionItemStart != null)
            {
                // new Guid throws if the tool guid string is null or not in a valid guid format.
                taskInformation.RemoteAgentGuid = new Guid(executionItem.TestExecutionItemStart.Core.ServiceInfo.TestingToolGuid);
                taskInformation.RunResultDir = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.RunInfo.RunName;
                taskInformation.Responsible = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestResposibleTester;
                taskInformation.PlanStatus = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestStatus;
                // Filled from the test folder id.
                taskInformation.Subject = executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestFolderId;
                // These four values are constants, the same for every item.
                taskInformation.OfflineExecution = "N";
                taskInformation.IsLastRun = "Y";
                taskInformation.SchedulerVersion = @"12.00";
                taskInformation.TestSetStart = "Y";
            }
        }
    }
}
