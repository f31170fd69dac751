using System.Collections.Generic;
using IXVEVO.PC.Host.Management.Core.Model;

namespace IXVEVO.PC.BL.HostCheckResults
{
    /// <summary>
    /// Handles host check results actions which are supposed to be executed by host with Local System account
    /// </summary>
    public interface IHostCheckResultsFacadeBL
    {
        /// <summary>
        /// Saves host base host checks 
        /// </summary>
        /// <param name="hostName">contoller host name</param>
        /// <param name="checks">check results to save</param>
        void SaveHostBaseChecks(string hostName, IList<BaseCheck> checks);

        /// <summary>
        /// Saves host base host checks 
        /// </summary>
        /// <param name="hostName">contoller host name</param>
        /// <param name="check">check result to save</param>
        /// <returns>Saved check results</returns>
        IHostCheckResults SaveHostBaseCheck(string hostName, BaseCheck check);
    }
}
