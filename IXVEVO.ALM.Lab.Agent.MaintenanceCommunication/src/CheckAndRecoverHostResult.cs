/*
 * Holds the outcome of checking or recovering a host: the host's purpose status and the array of
 * checks made against it.
 */
using System.Threading.Tasks;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication
{
    internal class CheckAndRecoverHostResult
    {
        #region Public Properties
        public IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task.HostPurposeStatus PurposeStatus { set; get; }
        public IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task.Check[] HostCheckList { set; get; }
        #endregion//Public Properties
    }
}
