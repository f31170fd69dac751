/*
 * Runs the recover-host maintenance task: for each host purpose in the task information except
 * Unified Functional Testing, it checks the host and, if the check passes, calls the matching
 * KillTestingTool routine. ExecuteMaintenanceTask first builds a NotStarted status for each
 * purpose, then aborts the first running test execution task, then walks the purposes in order,
 * setting each one in the shared status dictionary to Succeeded or Failed. Every progress event
 * carries a snapshot of all purpose statuses, so that dictionary has to exist before any progress
 * is raised. Any exception ends the run with an error event at 100, and stopping is not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;

// ReSharper disable once CheckNamespace
namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.RecoverHost
{
    public class RecoverHostExecutor : IMaintenanceExecutor
    {
        private readonly IMaintenanceTaskInformation _maintenanceTaskInformation;

        private IEnumerable<HostPuroseToTestingToolGuid> _hostPurposes;

        private IDictionary<string, CheckAndRecoverHostResult> _hostPurposesInfo;

        private readonly AutoResetEvent _runActionEndedEvent = new AutoResetEvent(false);

        public event EventHandler<AgentProgressEventArgs> Progress;

        /// <summary>
        /// Only stores the task information; all work starts in ExecuteMaintenanceTask.
        /// </summary>
        public RecoverHostExecutor(IMaintenanceTaskInformation maintenanceTaskInformation)
        {
            _maintenanceTaskInformation = maintenanceTaskInformation;
        }

        /// <summary>
        /// The order matters: abort and recovery raise progress, and progress reads the status
        /// dictionary that initialization builds.
        /// </summary>
        public void ExecuteMaintenanceTask()
        {
            try
            {
                InitializeHostPurposeStatuses();

                AbortRunningTasks();

                RecoverHostPurposes();
            }
            catch (Exception e)
            {
                // If initialization already ran, only purposes still NotStarted are marked Failed,
                // keeping Succeeded and Failed results that were already reached.
                if (_hostPurposesInfo != null)
                {
                    var runningStatuses = _hostPurposesInfo.Where(hps => hps.Value.PurposeStatus == HostPurposeStatus.NotStarted);

                    foreach (var runningStatus in runningStatuses)
                    {
                        _hostPurposesInfo[runningStatus.Key].PurposeStatus = HostPurposeStatus.Failed;
                    }
                }
                else
                {
                    // Reached when initialization threw before it assigned the dictionary, for
                    // example when ToDictionary meets a repeated purpose. GroupBy tolerates
                    // repeats and, unlike initialization, keeps Unified Functional Testing, so
                    // every listed purpose is reported Failed.
                    _hostPurposesInfo = _maintenanceTaskInformation.HostsPurposeGuid.GroupBy(p => p.HostPurpose).ToDictionary(g => g.Key, g => new CheckAndRecoverHostResult
                    {
                        PurposeStatus = HostPurposeStatus.Failed
                    });
                }

                // The dictionary is set on both branches, so RaiseProgress can take its snapshot;
                // the run ends at 100 with the exception text.
                RaiseProgress(100, e.Message, MessageType.Error);
            }
        }

        public void StopMaintenanceTask()
        {
            // Only logs a warning, so a running recovery carries on, in line with IsSupportStop
            // returning false.
            Trace.TraceWarning("Recover host - Stop is not supported");
        }

        public string MaintenanceTaskPurpose => MaintenanaceMessages.RecoverHost;

        public bool IsSupportStop => false;

        private void InitializeHostPurposeStatuses()
        {
            // ToList materializes the filter, so the Count and the foreach in RecoverHostPurposes
            // do not run it again.
            _hostPurposes = _maintenanceTaskInformation.HostsPurposeGuid.Where(p => p.HostPurpose != "Unified Functional Testing").ToList();

            // ToDictionary throws on a repeated purpose name, which leaves _hostPurposesInfo null
            // for the catch block.
            _hostPurposesInfo = _hostPurposes.ToDictionary(p => p.HostPurpose, p => new CheckAndRecoverHostResult
            {
                PurposeStatus = HostPurposeStatus.NotStarted
            });
        }

        private void RecoverHostPurposes()
        {
            int count = _hostPurposes.Count();
            int hostPurposeCounter = 0;

            var failedPurposes = new Dictionary<string, string>();

            // The first check reports a value between the abort step's 25 and the helper's value
            // for half a purpose. The division is on integers and truncates, so a helper result of
            // 10 gives (25 + 10) / 2 = 17.
            int recoveryProgress = (int)((25 + MaintenanceHelper.CalculateProgress(0.5, count)) / 2);

            foreach (var hostPurposeGuid in _hostPurposes)
            {
                string hostPurpose = hostPurposeGuid.HostPurpose;

                var checkStartMessage = string.Format(MaintenanaceMessages.RecoverHostCheckPurpose, hostPurpose);
                Trace.TraceInformation(checkStartMessage);
                // Later purposes report the completed-progress value left by the previous pass of
                // the loop.
                RaiseProgress(recoveryProgress, checkStartMessage, MessageType.Info);

                // The counter goes up before the check, so the first purpose reports recovery
                // start with 1 / 2.0 = 0.5 and its result with 1; the third reports 1.5 and 3.
                hostPurposeCounter++;
                string errorMessage;
                Check[] checks;
                string resultMessage;
                MessageType resultMessageType;
                // Recovery runs only when the host check passes; a failed check skips Recover and
                // marks the purpose Failed.
                if (MaintenanceHelper.CheckHost(hostPurposeGuid, _maintenanceTaskInformation.ALMServerURL, _maintenanceTaskInformation.ServerVersion, out errorMessage, out checks))
                {
                    var recoveryStartMessage = string.Format(MaintenanaceMessages.RecoverHostPurpose, hostPurpose);
                    Trace.TraceInformation(recoveryStartMessage);
                    recoveryProgress = MaintenanceHelper.CalculateProgress(hostPurposeCounter/2.0, count);
                    RaiseProgress(recoveryProgress, recoveryStartMessage, MessageType.Info);

                    // Recover reports failure through its return value and errorMessage instead of
                    // throwing, so one failed purpose does not stop the loop.
                    if (Recover(hostPurposeGuid, out errorMessage))
                    {
                        _hostPurposesInfo[hostPurpose].PurposeStatus = HostPurposeStatus.Succeeded;
                        resultMessage = MaintenanaceMessages.RecoverHostPurposeSuceeded;
                        resultMessageType = MessageType.Info;
                    }
                    else
                    {
                        // Add throws if the same purpose name appears twice; the outer catch then
                        // fails the remaining NotStarted purposes.
                        failedPurposes.Add(hostPurpose, errorMessage);
                        _hostPurposesInfo[hostPurpose].PurposeStatus = HostPurposeStatus.Failed;
                        resultMessage = MaintenanaceMessages.RecoverHostPurposeFailed;
                        resultMessageType = MessageType.Error;
                    }
                }
                else
                {
                    failedPurposes.Add(hostPurpose, string.Format(MaintenanaceMessages.CheckHostFailedInRecoverHost, hostPurpose));
                    // Replaces the entry with a new Failed result instead of changing its status,
                    // so no HostCheckList from the old object is kept.
                    _hostPurposesInfo[hostPurpose] = new CheckAndRecoverHostResult { PurposeStatus = HostPurposeStatus.Failed };
                    resultMessage = string.Format(MaintenanaceMessages.RecoverHostPurposeFailed, hostPurpose);
                    resultMessageType = MessageType.Error;
                }

                recoveryProgress = MaintenanceHelper.CalculateProgress(hostPurposeCounter, count);
                // Passing hostPurpose makes RaiseProgress send this purpose's HostCheckList; every
                // other purpose is sent without one.
                RaiseProgress(recoveryProgress, string.Format(resultMessage, hostPurpose, hostPurposeGuid.TestType), resultMessageType, hostPurpose);
            }

            MessageType messageType;
            // The helper builds the summary from all statuses and failures and picks the message
            // type for the final event at 100.
            var finishedMessage = MaintenanceHelper.GetFinishedMessage(_hostPurposesInfo, failedPurposes, MaintenanaceMessages.RecoverHostPrefix, out messageType);
            RaiseProgress(100, finishedMessage, messageType);
        }

        /// <summary>
        /// Maps the purpose name to its recovery routine. An unknown name or any exception gives
        /// false with errorMessage set; a matched purpose whose routine finishes gives true.
        /// </summary>
        private bool Recover(HostPuroseToTestingToolGuid hostPurposeGuid, out string errorMessage)
        {
            errorMessage = null;

            try
            {
                switch (hostPurposeGuid.HostPurpose)
                {
                    case "Quick Test Professional":
                        RecoverQuickTest();
                        break;

                    case "VAPI-XP":
                        RecoverVapiTest();
                        break;

                    case "System Test":
                        RecoverSystemtTest();
                        break;

                    case "QA Inspect":
                        RecoverQAInspectTest();
                        break;

                    case "Service Test":
                        RecoverServiceTest();
                        break;


                    case "Business Process Testing":
                        RecoverBPT(hostPurposeGuid);
                        break;

                    case "Unified Functional Testing":
                        return true;
                    default:
                        errorMessage = $"Unknown host purpose: {hostPurposeGuid.HostPurpose}";
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        private void AbortRunningTasks()
        {
            // The task manager is resolved from the service registry when this runs, not passed
            // in.
            var taskManager = ServicesRegistry.Resolve<ITaskManager>();

            // Only the first task whose execution item type is a test execution is aborted; other
            // tasks keep running.
            var testTask = taskManager.Tasks.Where(t => t.ExecutionItem.Type == ExecutionItemType.hpalmtestexecution).FirstOrDefault();
            if (testTask != null)
            {
                // Progress is reported at 25 before Abort is called; if no test task is found, no
                // event is raised here.
                RaiseProgress(25, string.Format(MaintenanaceMessages.AbortingEI, testTask.TaskId), MessageType.Info);
                testTask.Abort();
            }
        }

        private void RaiseProgress(int percent, string description, MessageType messageType, string purpose = null)
        {
            var progressInfo = new MaintenanceExecutionItemProgressInfo(percent, description, messageType);            
            // Select runs only because ToList forces it. It adds every purpose's current status to
            // the snapshot, with the check list only for the purpose named by purpose.
            _hostPurposesInfo.Select(ps =>
            {
                progressInfo.AddHostPurposeStatus(ps.Key, ps.Value.PurposeStatus, ((purpose != null) && (ps.Key.Equals(purpose))) ? ps.Value.HostCheckList : null);
                return ps;
            }).ToList();
            // With no subscribers the snapshot is built and then dropped.
            if(Progress != null)
                Progress(this, new AgentProgressEventArgs(progressInfo, AgentTaskProgress.DefaultTaskProgress));
        }

        #region Recovery Methods
        /// <summary>
        /// Each static wrapper hands off to one KillTestingTool method; any exception goes up to
        /// the catch in Recover.
        /// </summary>
        private static void RecoverQuickTest()
        {
            KillTestingTool.KillQuickTestPro();
        }

        private static void RecoverVapiTest()
        {
            KillTestingTool.KillVapiTest();
        }

        private static void RecoverSystemtTest()
        {
            KillTestingTool.KillSystemTest();
        }

        private static void RecoverQAInspectTest()
        {
            KillTestingTool.KillQAInspectTest();
        }

        private static void RecoverServiceTest()
        {
            KillTestingTool.KillServiceTest();
        }

        private void RecoverBPT(HostPuroseToTestingToolGuid hostPurposeGuid)
        {
            // The executable path is looked up from the purpose's testing tool GUID and the ALM
            // server URL.
            var testingToolExePath = Utilities.GetTestingToolExePath(hostPurposeGuid.TestingToolGuid, _maintenanceTaskInformation.ALMServerURL, null);
            var testingToolExeName = Utilities.GetTestingToolExeName(testingToolExePath);
            // The process is searched for by executable name and path.
            var bptProcess = ProcessHelper.GetProcessByNameAndLocation(testingToolExeName, testingToolExePath);
            // A BPT tool that is not running is not an error, so Recover still returns true.
            if (bptProcess == null)
            {
                Trace.WriteLine($"The Process - {testingToolExeName} is not running.");
                return;
            }
            KillTestingTool.KillTestingToolProcess(bptProcess);            
        }

        private static string AddRecoverHostPrefix(string s)
        {
            return $"{MaintenanaceMessages.RecoverHostPrefix}: {s}";
        }
        #endregion
    }

}
