using System.Collections.Generic;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.Hosts
{
    /// <summary>
    /// Handles host actions which are supposed to be executed by host with Local System account
    /// </summary>
    public interface IHostFacadeBL
    {
        /// <summary>
        /// Gets available hosts from Controller DB
        /// </summary>
        /// <returns>List of hosts in format of LTOM ActualHost</returns>
        List<ActualHost> GetAvailableHostsList();

        /// <summary>
        /// Gets list of available of allocated hosts in format required for the diagnostics
        /// </summary>
        /// <param name="loadGenerators">list of load generators in diagnostics</param>
        /// <returns>List of hosts</returns>
        Dictionary<string, ActualHost> GetHostsInfo(List<string> loadGenerators);
    }
}
