/*
 * Holds the fixed values shared across the agent: sentinel ids, retry counts and timeouts,
 * executor ids, host-purpose labels, process and test-type names, GUID strings and executable and
 * feature names. It holds only constants and one static Guid, so it carries no per-instance state.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    public class Constants
    {
        /// <summary>
        /// Both empty-id sentinels are -1, so a real id is expected to be a different int value.
        /// </summary>
        public const int EmptyEntityId = -1;
        public const int EmptyExecutionItemId = -1;
        /// <summary>
        /// The retry and timeout pairs are 5 and 30000; read as milliseconds, 30000 is 30 seconds,
        /// so 5 tries that each waited the full timeout would take 150 seconds.
        /// </summary>
        public const int RetriesOnTestingToolNotReady = 5;
        public const int TimeoutOnTestingToolNotReady = 30000;
        public const int RetriesOnTestingToolLocked = 5;
        public const int TimeoutOnTestingToolLocked = 30000;
        public const int ReportExecutionItemsInterval = 60000;
        /// <summary>
        /// Int32.MinValue keeps the invalid session sentinel apart from the -1 entity and item
        /// sentinels.
        /// </summary>
        public const int InvalidSessionId = Int32.MinValue;
        /// <summary>
        /// A Guid cannot be a const, so this is a static field set once when the class is first
        /// used.
        /// </summary>
        public static Guid MaintenanceExecutorGuid = new Guid("61EE8BFD-9F16-4EFE-A393-A94BDB28D938");
        public const string LogEmphasisedStringRestRequest = "http REST Request";
        public const string MaintenanceExecuterId = "MaintenanceExecutor";
        public const string WcftestingToolExecuterId = "WcftestingToolExecuter";
        public const string ComtestingToolExecuterId = "ComtestingToolExecuter";

        /// <summary>
        /// The host-purpose values are readable labels, separate from the process names below.
        /// </summary>
        public const string HOST_PURPOSE_QTP = "Quick Test Professional";
        public const string HOST_PURPOSE_VAPI_XP = "VAPI-XP";
        public const string HOST_PURPOSE_SYSTEM_TEST = "System Test";
        public const string HOST_PURPOSE_QA_INSPECT = "QA Inspect";
        public const string HOST_PURPOSE_SERVICE_TEST = "Service Test";
        public const string HOST_PURPOSE_UFT = "Unified Functional Testing";
        public const string HOST_PURPOSE_BPT = "Business Process Testing";

        /// <summary>
        /// The process names have no .exe suffix, unlike the executable names further down.
        /// </summary>
        public const string PROCESS_NAME_QTP = "QTPro";
        public const string PROCESS_NAME_QTP_AUTOMATION = "QtpAutomationAgent";
        public const string PROCESS_NAME_QTP_REMOTE_AGENT = "AQTRmtAgent";
        public const string PROCESS_NAME_VAPI_XP = "sr_exec_agnt";
        public const string PROCESS_NAME_SYSTEM_TEST = "syststrmtexsrv";
        public const string PROCESS_NAME_QA_INSPECT = "QAInspect";
        public const string PROCESS_NAME_UFT = "UFT";
        public const string PROCESS_NAME_SERVICE_TEST_EXECUTER = "IXVEVO.ST.Fwk.InternalExecuter";

        /// <summary>
        /// The test-type identifiers are upper-case strings, some with hyphens, so comparisons
        /// against them must match that exact text.
        /// </summary>
        public const string TesttypeFlow = "FLOW";
        public const string TesttypeBpt = "BUSINESS-PROCESS";
        public const string TesttypeVapi = "VAPI-XP-TEST";
        public const string TesttypeQtp = "QUICKTEST_TEST";
        public const string TesttypeServiceTest = "SERVICE-TEST";
        public const string TesttypeSystemTest = "SYSTEM-TEST";
        public const string TesttypeQainspect = "QAINSPECT-TEST";

        /// <summary>
        /// These GUIDs are kept as strings, unlike MaintenanceExecutorGuid, so they must be parsed
        /// before being compared as Guid values.
        /// </summary>
        public const string BPT_GUID = "A62189F6-0853-42FE-A9F1-C46430A03971";
        public const string QTP_GUID = "A570910D-F00F-4C36-A2F7-0DFA48CF8FFF";
        public const string ComAdapterGuid = "F56299C6-D7C0-4879-BA71-FF3E4249FD16";
        public const string ComAdapterExecutableName = "COMTestingToolAdapter.exe";
        public const string InstallerExecutableName = "IXVEVO.ALM.Agent.WCF.Installer.exe";
        public const string RebootSemaphore = "RebootSemaphore";
        public const string AUTO_LOGIN_FEATURE_NAME = "AutoLogin";
        public const string DEFAULT_SERVICE_NAME = "DRARORO ALM Lab Service";
    }
}
