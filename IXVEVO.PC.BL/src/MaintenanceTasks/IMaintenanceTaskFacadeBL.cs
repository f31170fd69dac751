using IXVEVO.PC.BL.MaintenanceTasks.Model;
using IXVEVO.PC.BL.LabRuns;
using IXVEVO.PC.BL.LabTasks;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.PC.BL.MaintenanceTasks
{
    /// <summary>
    /// Provides object factory for maintenance tasks executed from the domain controller with LocalSystem credentials
    /// </summary>
    public interface IMaintenanceTaskFacadeBL
    {
        /// <summary>
        /// Gets all load generators and data processors that may be OFW
        /// </summary>
        /// <returns>List of OFW enabled hosts</returns>
        List<ActualHost> GetOFWHostsList();

        /// <summary>
        /// Gets all the PC windows servers in the domain
        /// </summary>
        /// <returns>List of PC windows servers</returns>
        IList<string> GetPCServers();

        /// <summary>
        /// Gets all the host names that are possibly assigned to PC server
        /// </summary>
        /// <returns>List of hosts</returns>
        IList<string> GetHosts();

        /// <summary>
        /// Gets list of all available and allocated hosts that may fail as resource failure
        /// </summary>
        /// <returns>List of possibly failing hosts</returns>
        IList<ActualHost> GetResourceFailureHosts();
       
        /// <summary>
        /// Gets resource recovery task configuration parameters
        /// </summary>
        /// <param name="task">contains configuration parameters</param>
        /// <returns>Configuration parameters</returns>
        ResourceRecoveryTaskParams GetResourceRecoveryTaskParams(ILabTask task);

        /// <summary>
        /// Updates recovery attempt for a host
        /// </summary>
        /// <param name="resourceId">Host id</param>
        /// <param name="recoveryAttempt">New recovery attempt value</param>
        void UpdateHostRecoveryAttempt(int resourceId, int recoveryAttempt);

        /// <summary>
        /// Updates host state
        /// </summary>
        /// <param name="resourceId">Host id</param>
        /// <param name="hostState">new host state</param>
        void UpdateHostState(int resourceId, HostState hostState);

        /// <summary>
        /// Gets list of all leftover runs related to temporary results
        /// </summary>
        /// <param name="leftoverRunsExpiryDays">contains a number of days after which the result can expire</param>
        /// <returns>Ordered grouped runs list</returns>
        IOrderedEnumerable<IGrouping<string, ILabRun>> GetRunsToCleanResults(int leftoverRunsExpiryDays);
    }
}
