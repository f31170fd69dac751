/*
 * Runs the check-host maintenance task. For each configured host purpose except "Unified
 * Functional Testing", it calls MaintenanceHelper.CheckHost against the ALM server and records a
 * status per purpose in a shared map. Each progress event carries that whole map.
 * CheckHostPorpuses builds the map with every purpose NotStarted, replaces each entry with
 * Succeeded or Failed as checks finish, and ends with a 100% summary from
 * MaintenanceHelper.GetFinishedMessage. Exceptions from the run are caught and not rethrown;
 * unfinished purposes are marked Failed and a final 100% error event is sent.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost
{
    public class CheckHostExecutor : IMaintenanceExecutor
    {
        private readonly IMaintenanceTaskInformation _maintenanceTaskInformation;
       
        /// <summary>
        /// Maps each purpose name to its latest result. It stays null until CheckHostPorpuses
        /// builds it, and the catch block uses that null to tell whether any check state exists.
        /// RaiseProgress reads it, so it must be set before any progress is raised.
        /// </summary>
        private IDictionary<string, CheckAndRecoverHostResult> _hostPurposesInfo;
        private IList<HostPuroseToTestingToolGuid> _hostPurposes;

        public CheckHostExecutor(IMaintenanceTaskInformation maintenanceTaskInformation)
        {
            _maintenanceTaskInformation = maintenanceTaskInformation;
            // The exclusion is an exact, case-sensitive string match, so any other spelling of
            // that purpose is still checked.
            _hostPurposes = _maintenanceTaskInformation.HostsPurposeGuid.Where(p => p.HostPurpose != "Unified Functional Testing").ToList();
        }

        public void ExecuteMaintenanceTask()
        {
            try
            {
                CheckHostPorpuses();
            }
            catch (Exception e)
            {
               
                    // If the failure came after the status map was built, only purposes still
                    // marked NotStarted become Failed; purposes already judged keep their
                    // result.
                    if (_hostPurposesInfo != null)
                    {
                        var pendingHostPurposes =
                            _hostPurposesInfo.Where(hps => hps.Value.PurposeStatus == HostPurposeStatus.NotStarted);
                        foreach (var pendingHostPurpose in pendingHostPurposes)
                        {
                            _hostPurposesInfo[pendingHostPurpose.Key].PurposeStatus = HostPurposeStatus.Failed;
                        }     
                    }
                    else
                    {
                        // If the failure came before the map was built, every configured purpose
                        // is reported Failed, including the "Unified Functional Testing" one
                        // that a normal run filters out.
                        _hostPurposesInfo = _maintenanceTaskInformation.HostsPurposeGuid
                                           .GroupBy(p => p.HostPurpose)
                                           .ToDictionary(g => g.Key,
                                                         g => new CheckAndRecoverHostResult
                                                              {
                                                                  PurposeStatus = HostPurposeStatus.Failed
                                                              });
                    }

                 // This 100% error event, with the exception message and the final statuses, is
                 // how the failure reaches listeners.
                 RaiseProgress(100, e.Message,MessageType.Error);

               
            }
        }

        public void StopMaintenanceTask()
        {
            // Stop only writes a warning and a running check goes on to its end, matching
            // IsSupportStop returning false.
            Trace.TraceWarning("Check host - Stop is not supported");
        }

        public string MaintenanceTaskPurpose
        {
            get { return MaintenanaceMessages.CheckHost; }
        }

        public bool IsSupportStop
        {
            get { return false; }
        }

        public event EventHandler<AgentProgressEventArgs> Progress;

        private void CheckHostPorpuses()
        {
            var numberOfHostPurposes = _hostPurposes.Count();
            int hosPorposesDone = 0;

            var progress = 25; // First precentage in the progress bar

            // Every purpose starts as NotStarted so the failure path can tell which checks
            // never finished. Duplicate purpose names make ToDictionary throw here.
            _hostPurposesInfo = _hostPurposes
                                .ToDictionary(p => p.HostPurpose,
                                              p => new CheckAndRecoverHostResult
                                                    {
                                                        PurposeStatus = HostPurposeStatus.NotStarted
                                                    });

            var resultErrors = new Dictionary<string, string>();

            foreach (var hostPurposeToGuild in _hostPurposes)
            {
                var purpose = hostPurposeToGuild.HostPurpose;


                var description = string.Format(MaintenanaceMessages.CheckHostPurpose, purpose);
                Trace.TraceInformation(description);
                RaiseProgress(progress, description,MessageType.Info);
                hosPorposesDone++;

                // Calculate the progress
                progress = MaintenanceHelper.CalculateProgress(hosPorposesDone,numberOfHostPurposes);

                string checkError;
                Check[] hostCheckList;
                if (!MaintenanceHelper.CheckHost(hostPurposeToGuild,
                    _maintenanceTaskInformation.ALMServerURL,
                    _maintenanceTaskInformation.ServerVersion,
                    out checkError,
                    out hostCheckList))
                {
                    // Replacing the NotStarted entry means the catch block will not later turn
                    // this purpose to Failed. HostCheckList is whatever CheckHost returned through
                    // its out parameter.
                    _hostPurposesInfo[purpose] = new CheckAndRecoverHostResult 
                                                     {
                                                         PurposeStatus = HostPurposeStatus.Failed,
                                                         HostCheckList = hostCheckList
                                                     };

                    // Add cannot meet a duplicate key here because the ToDictionary above already
                    // rejects repeated names. Only failed purposes get an entry.
                    resultErrors.Add(purpose, checkError);


                    // Passing the purpose makes RaiseProgress attach this purpose's check list to
                    // the event.
                    RaiseProgress(progress, checkError, MessageType.Error, purpose);
                }
                else
                {
                    _hostPurposesInfo[purpose] = new CheckAndRecoverHostResult
                                                    {
                                                        PurposeStatus = HostPurposeStatus.Succeeded,
                                                        HostCheckList = hostCheckList
                                                    };
                    RaiseProgress(progress, checkError,MessageType.Info,purpose);
                }
            }

            MessageType finishedMessageType;
            var message = MaintenanceHelper.GetFinishedMessage(_hostPurposesInfo, resultErrors,
                                                               MaintenanaceMessages.CheckHostPrefix,
                                                               out finishedMessageType);
             // Both the summary text and its message type come from GetFinishedMessage, and the
             // event is sent at 100% whatever the outcome.
             RaiseProgress(100, message, finishedMessageType);
        }


        private void RaiseProgress(int percent, string description, MessageType messageType, string purpose = null)
        {
            var progressInfo = new MaintenanceExecutionItemProgressInfo(percent, description, messageType);

            // Select is lazy, so ToList is what runs the lambda; without it no status would be
            // added. Every purpose's status goes into each event.
            _hostPurposesInfo.Select(ps =>
                                     {
                                         // Only the purpose named in the call gets its
                                         // HostCheckList. All others get null, as does every
                                         // purpose when purpose is null. Matching uses
                                         // case-sensitive Equals.
                                         progressInfo.AddHostPurposeStatus(ps.Key, ps.Value.PurposeStatus,
                                         (purpose != null && ps.Key.Equals(purpose))? ps.Value.HostCheckList : null);
                                         return ps;
                                     }).ToList();

            

            // With no subscribers, the progress info is built and then dropped.
            if (Progress != null)
            {
                Progress(this,
                         new AgentProgressEventArgs(progressInfo, AgentTaskProgress.DefaultTaskProgress));
            }
        }
    }
}
