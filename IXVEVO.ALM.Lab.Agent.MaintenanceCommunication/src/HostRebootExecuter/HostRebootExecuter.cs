/*
 * Reboots the host as a maintenance task and lets the agent pick the task up again after the
 * restart. ExecuteMaintenanceTask saves the task information through
 * IMaintenanceTaskInformationPersistency, gains the shutdown privilege, and asks IShutdownHelper
 * to start a system shutdown. The static GetTaskIdIfAfterReboot reads the saved information back
 * to recover the execution item id. StopMaintenanceTask aborts a pending shutdown. All shutdown
 * work goes through IShutdownHelper resolved from ServicesRegistry, and a failed initiate or abort
 * throws RebootHostException carrying the helper's last error code.
 */
using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.HostRebootExecuter
{
    public class HostRebootExecuter : IMaintenanceExecutor
    {
        private IMaintenanceTaskInformation _taskInformation;


        public HostRebootExecuter(IMaintenanceTaskInformation taskInformation)
        {
            _taskInformation = taskInformation;
        }


      

        public void ExecuteMaintenanceTask()
        {
            var taskInfoPersistency = ServicesRegistry.Resolve<IMaintenanceTaskInformationPersistency>();
            // Saving happens before the shutdown starts, since the reboot ends this process. The
            // saved value is what GetTaskIdIfAfterReboot finds after the restart.
            taskInfoPersistency.SetValue(_taskInformation);

            RaiseProgress(25, MaintenanaceMessages.Rebooting);

            // The privilege is requested before both initiating and aborting a shutdown.
            GetPrivilegeForShutdown();
            var success = InitiateSystemShutdown();
            // A true result only means the shutdown was started and the method returns. A false
            // result becomes RebootHostException, and the saved task information is left in place.
            if (success == false)
            {
                IShutdownHelper shutdown = ServicesRegistry.Resolve<IShutdownHelper>();
                Trace.TraceError(string.Format("Throwing exception: Reboot host has failed. Error code: {0}", shutdown.GetLastErrors()));
                throw new RebootHostException(string.Format(MaintenanaceMessages.RebootFailed, shutdown.GetLastErrors()));
            }
        }

        private bool InitiateSystemShutdown()
        {
            //shut down
            IShutdownHelper shutdown = ServicesRegistry.Resolve<IShutdownHelper>();
            return shutdown.InitiateSystemShutdown();
        }
        

        public void StopMaintenanceTask()
        {
            GetPrivilegeForShutdown();
            IShutdownHelper shutdown = ServicesRegistry.Resolve<IShutdownHelper>();
            // A false result from AbortSystemShutdown becomes RebootHostException with the
            // helper's error code in its message.
            if (!shutdown.AbortSystemShutdown())
            {
                Trace.TraceError(string.Format("Throwing exception: Abort rebooting host has failed. Error code: {0}", shutdown.GetLastErrors()));
                throw new RebootHostException(string.Format(MaintenanaceMessages.AbortRebootFailed, shutdown.GetLastErrors()));
            }
           
        }

        public string MaintenanceTaskPurpose
        {
            get { return MaintenanaceMessages.RebootHost; }
        }

        public bool IsSupportStop
        {
            get { return true; }
        }

        public event EventHandler<AgentProgressEventArgs> Progress;

        /// <summary>
        /// this method called when the agent service receive execution item, the method check if
        /// the agent was restarted than after rebooting and return an execution item id in this case
        /// </summary>
        /// <param name="progressInfo">retun the progress info that will send to the AUT</param>
        /// <returns>id of execution item after rebooting, -1 otherwise</returns>
        public static int GetTaskIdIfAfterReboot(out MaintenanceExecutionItemProgressInfo progressInfo)
        {
            Trace.WriteLine("Enter GetTaskIdIfAfterReboot");

            var taskInfoPersistency = ServicesRegistry.Resolve<IMaintenanceTaskInformationPersistency>();
            IMaintenanceTaskInformation taskInfo = taskInfoPersistency.GetValue();
            int taskId = Constants.EmptyExecutionItemId;
            progressInfo = null;
            // No saved information means the caller gets Constants.EmptyExecutionItemId and a null
            // progressInfo. Otherwise the returned info reports 100% with RebootFinished.
            if (taskInfo != null)
            {
                taskId = taskInfo.ExecutionItemId;
                progressInfo = new MaintenanceExecutionItemProgressInfo(100, MaintenanaceMessages.RebootFinished);
            }
            Trace.WriteLine(string.Format("Exit GetTaskIdIfAfterReboot. Return Value: {0}", taskId));
            return taskId;
        }
       
        public int WaitBofreRebootSeconds { get; set; }
       
        /// <summary>
        /// These events carry only percent and text, with no host purpose statuses, and nothing is
        /// built when no one subscribes.
        /// </summary>
        private void RaiseProgress(int percent, string description)
        {
             if (Progress != null)
             {
                 var progressInfo = new MaintenanceExecutionItemProgressInfo(percent, description);
                 Progress(this,
                         new AgentProgressEventArgs(progressInfo, AgentTaskProgress.DefaultTaskProgress));
             }
            
        }


      

        private static void GetPrivilegeForShutdown()
        {
            var shutdown = ServicesRegistry.Resolve<IShutdownHelper>();
            shutdown.GetPrivilegeForShutdown();
        }
    }
}
