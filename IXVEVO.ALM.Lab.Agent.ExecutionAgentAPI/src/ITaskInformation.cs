/*
 * Defines views of a task's inputs. A shared base interface holds the server address, the remote
 * agent identifier and two writable members: task purpose and server version. One interface
 * extends it for test runs, with ALM login, project, test set, test, instance and configuration
 * identifiers and run settings. Another extends it for maintenance operations, with an execution
 * item identifier, the operation kind and pairings of host purpose to testing tool. Executors
 * receive the base type, so they must check which extension an instance implements.
 */
using System;
using System.Collections.Generic;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    public interface ITaskInformation
    {
        string ALMServerURL { get; }
        Guid RemoteAgentGuid { get; }
        /// <summary>
        /// One of only two settable members in this file, so the purpose can be assigned after the
        /// object is built.
        /// </summary>
        TaskType TaskPurpose { get; set; }
        string ServerVersion { get; set; }
    }
}

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation
{
    public interface ITestTaskInformation:ITaskInformation
    {
        string TestType { get; }

        string TestSetPath { get; }

        string TestPath { get; }

        string TesterName { get; }

        string SystemUserName { get; }

        string SystemComputerName { get; }

        string HostName { get; }

        string PinnedBaseLine { get; }

        string ALMDomain { get; }

        string ALMProject { get; }

        string ALMDataBaseName { get; }

        string ALMUserName { get; }

        string ALMPassword { get; }

        int TestSetID { get; }

        int TestID { get; }

        int TestInstanceID { get; }

        /// <summary>
        /// A string identifier, held alongside the int TestInstanceID and the string
        /// TestInstanceOldID.
        /// </summary>
        string TestInstance_InstanceID { get; }

        string TestInstanceOldID { get; }

        string TestInstanceName { get; }

        string TestExecConfiguration { get; }

        int TestConfigID { get; }

        string TestName { get; }

        string TestSetName { get; }

        string TestsLocation { get; }

        string TestConfigDataState { get; }

        string RunResultDir { get; }

        string Responsible { get; }

        string PlanStatus { get; }

        string Subject { get; }

        string OfflineExecution { get; }

        /// <summary>
        /// Flag-like values such as this, OfflineExecution and SupportTestSetEnd are exposed as
        /// strings, not booleans.
        /// </summary>
        string IsLastRun { get; }

        string SchedulerVersion { get; }

        string TestSetStart { get; }

        string ReservationId { get; }

        string Extension { get; }

        string SupportTestSetEnd { get; }
    }

    public interface IMaintenanceTaskInformation:ITaskInformation
    {
        int ExecutionItemId { get; }
        IEnumerable<HostPuroseToTestingToolGuid> HostsPurposeGuid { get; }
        /// <summary>
        /// Uses the ExecutionItemType values, such as check, recover, reboot or deploy host.
        /// </summary>
        ExecutionItemType OperationType { get; }
    }
}
