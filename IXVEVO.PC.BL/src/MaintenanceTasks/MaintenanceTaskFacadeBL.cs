using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.LabRuns;
using IXVEVO.PC.BL.LabTasks;
using IXVEVO.PC.BL.MaintenanceTasks.Model;
using IXVEVO.PC.BL.NetworkProfiles;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;

namespace IXVEVO.PC.BL.MaintenanceTasks
{
    /// <summary>
    /// Host, recovery and cleanup operations used by maintenance tasks.
    /// </summary>
    public class MaintenanceTaskFacadeBL : IMaintenanceTaskFacadeBL
    {
        static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MaintenanceTaskFacadeBL));

        #region IMaintenanceTaskFacadeBL Members

        public IList<string> GetHosts()
        {
            _logger.Entry("GetHosts");
            var hostsList = new List<string>();
            IHostBL hostBL = BLRegistry.Resolve<IHostBL>();
            // Over-firewall hosts are left out and only names are returned.
            var pcHosts = from h in hostBL.GetPCHosts() where h.IsOFW == false select h;
            foreach (Hosts.IHost host in pcHosts)
            {
                hostsList.Add(host.Name);
            }
            _logger.Exit("GetHosts");
            return hostsList;
        }

        public List<ActualHost> GetOFWHostsList()
        {
            _logger.Entry("GetOFWHostsList");
            //Retrieve Resources from PC DB
            IHostBL hostBl = BLRegistry.Resolve<IHostBL>();
            // The flag passed to GetOfwHosts is false.
            IList<Hosts.IHost> hostResources = hostBl.GetOfwHosts(false);
            var resultListOfResources = ConvertToActualHostsList(hostResources, String.Empty);
            _logger.Exit("GetOFWHostsList");
            return resultListOfResources;
        }

        public IList<string> GetPCServers()
        {
            _logger.Entry("GetPCServers");
            // Only the local machine is reported.
            IList<string> servers = new List<string>() { Environment.MachineName };
            _logger.Exit("GetPCServers");
            return servers;
        }

        public IList<ActualHost> GetResourceFailureHosts()
        {
            _logger.Entry("GetResourceFailureHosts");
            IHostBL hostBl = BLRegistry.Resolve<IHostBL>();
            // Hosts selected for recovery are converted with the current network profile.
            IList<IHost> hostResources = hostBl.GetHostsForRecovery();
            var resultListOfResources = ConvertToActualHostsList(hostResources, String.Empty);

            _logger.Exit("GetResourceFailureHosts");
            return resultListOfResources;
        }

        public ResourceRecoveryTaskParams GetResourceRecoveryTaskParams(ILabTask task)
        {
            _logger.Entry("GetResourceRecoveryTaskParams");
            var resourceRecoveryTaskParams = new ResourceRecoveryTaskParams(task);
            _logger.Exit("GetResourceRecoveryTaskParams");
            return resourceRecoveryTaskParams;

        }
        
        /// <summary>
        /// Each attempt also forces the host to NonOperational and Idle. UpdateHostState sets the
        /// counter back to zero.
        /// </summary>
        public void UpdateHostRecoveryAttempt(int resourceId, int recoveryAttempt)
        {
            _logger.Entry("UpdateHostRecoveryAttempt");
            // A fresh resource object carries only the fields set here into Update.
            IHost resource = BLRegistry.Resolve<IHost>();
            IHostBL resourceBl = BLRegistry.Resolve<IHostBL>();

            resource.RecoveryAttempt = recoveryAttempt;
            resource.State = Hosts.HostState.NonOperational;
            resource.RunTimeState = Hosts.HostRunTimeState.Idle;
            resourceBl.Update(resourceId, resource);
            _logger.Exit("UpdateHostRecoveryAttempt");
        }

        public void UpdateHostState(int resourceId, IXVEVO.PC.LTOM.Model.Enums.HostState hostState)
        {
            _logger.Entry("UpdateHostState");
            if (_logger.IsInfoEnabled())
            {
                // The full call stack is captured only when Info logging is on, because building
                // it is costly.
                var st = new StackTrace(true);
                _logger.Info(String.Format("MaintenanceTaskFacadeBL: Update host state to state {0}. {1} {2}", hostState, Environment.NewLine, st));
            }

            IHost resource = BLRegistry.Resolve<IHost>();
            IHostBL resourceBl = BLRegistry.Resolve<IHostBL>();

            resource.State = (Hosts.HostState)hostState;
            // A state change starts the recovery counter again.
            resource.RecoveryAttempt = 0;
            resourceBl.Update(resourceId, resource);
            _logger.Exit("UpdateHostState");
        }
        
        #endregion

        #region Helper Methods
        /// <summary>
        /// 1) Converts a list of resources object to Actual Host list that is more convenient for the GUI.
        /// 2) Extends the permitted amount of transactions of Actual Host in case there are more resources that are associated to it
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private static List<ActualHost> ConvertToActualHostsList(IList<IHost> resources, string context)
        {
            _logger.Entry("ConvertToActualHostsList");

            var actualHosts = new List<ActualHost>();
            // The network profile is read once and shared by every host in the list.
            var networkProfileBl = BLRegistry.Resolve<INetworkProfileBL>();
            var networkProfile = networkProfileBl.GetNetworkProfile();
            foreach (IHost host in resources)
            {
                var machine = new ActualHost();
                HostFacadeBL.FillActualHost(machine, host, String.Empty, networkProfile);
                actualHosts.Add(machine);
            }

            _logger.Exit("ConvertToActualHostsList");
            return actualHosts;
        }

        //Currently not in use - the resource list is set in the DB only and not in the App config file
        private static IList<ActualHost> GetResourcesListFromConfigFile()
        {
            _logger.Entry("GetResourcesListFromConfigFile");
            IList<ActualHost> hosts = new List<ActualHost>();
            // Throws if the section is missing, because the cast result is used without a null
            // check.
            var maintenanceTasksParams = (List<string>)ConfigurationManager.GetSection("MaintenanceTasksParams");
            if (maintenanceTasksParams.Count == 0)
            {
                _logger.Debug("No resources list in configuration file");
            }
            else
            {
                foreach (var hostName in maintenanceTasksParams)
                {
                    var host = new ActualHost { Name = hostName };
                    hosts.Add(host);
                }
            }
            _logger.Exit("GetResourcesListFromConfigFile");
            return hosts;
        }


        /// <summary>
        /// Returns runs on which their associated temporary files (log/results/frames) should be deleted.
        /// The method can return the equivalent of up to maximum of three queries to the DB
        /// 1) Retrieve runs that their state has changed to "Delete".
        ///    Based on these runs the temp files should be deleted and update their state in the DB to Deleted
        /// 2) Retrieve runs that their state has changed to "Deleted".
        ///    Based on these runs the temp files that weren't deleted successfully should be deleted again
        ///    and update their state in the DB to DeletedWithErrors
        ///    NOTE: Temp files that were deleted successfully previously are ignored, which means the runs will not be
        ///    return by the "GetNewDeletedRuns" method again. This way we prevent unnecessary deletion from disk
        /// 3) Last query searches for runs that got into paranoid state (because of try-catch when the host was recovered)
        ///    and retrieves all the runs that were deleted before a specified number of days
        ///    These runs info should be returned too and tried to delete.
        ///    This mechanism is the safety net to ensure as much as possible got cleaned to not overload the controller machine
        ///    and paranoid temporary files that yet to be deleted will be deleted.
        ///    
        /// The returned result is grouped and ordered by ControllerName, in order to connect once to the machine and delete each controller _temp folder
        /// </summary>
        public IOrderedEnumerable<IGrouping<string, ILabRun>> GetRunsToCleanResults(int leftoverRunsExpiryDays)
        {
            _logger.Entry("GetRunsToCleanResultsFrom");
            ILabRunBL labRunBl = BLRegistry.Resolve<ILabRunBL>();
            IList<ILabRun> runsForDeleteByState = labRunBl.GetRunsForDeleteByState();
            IList<ILabRun> newDeletedRuns = labRunBl.GetNewDeletedRuns();
            IList<ILabRun> leftoverRuns = labRunBl.GetLeftoverRuns(leftoverRunsExpiryDays);

            var labRunComparer = new LabRunEqualityComparer();
            // Union drops runs with the same ID, keeping the first one found in the order
            // state-delete, new deleted, leftover.
            IEnumerable<ILabRun> runsToClean = runsForDeleteByState.Union<ILabRun>(newDeletedRuns, labRunComparer).Union<ILabRun>(leftoverRuns, labRunComparer);
            // Groups run by controller, sorted by name, so each machine is reached once.
            var orderedRunsGroup = runsToClean.GroupBy(run => run.ControllerName).OrderBy(newGroup => newGroup.Key);
            _logger.Exit("GetRunsToCleanResultsFrom");
            return orderedRunsGroup;
        }


        #endregion
    }

    /// <summary>
    /// Runs are equal by ID alone.
    /// </summary>
    public class LabRunEqualityComparer : EqualityComparer<ILabRun>
    {
        public override bool Equals(ILabRun x, ILabRun y)
        {
            return (x.ID.Equals(y.ID));
        }

        public override int GetHashCode(ILabRun obj)
        {
            // The hash also mixes in ProjectPUID. Runs with the same ID but different ProjectPUID
            // count as equal yet may fall into different buckets, so Union can keep both.
            int hProjectPUID = obj.ProjectPUID == null ? 0 : obj.ProjectPUID.GetHashCode();
            int hId = obj.ID.GetHashCode();

            return hProjectPUID ^ hId;
        }

    }


}
