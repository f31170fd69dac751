using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Hosts
{
    /// <summary>
    /// Host operations; each command takes a host id and reports its outcome as IInfo.
    /// </summary>
    public interface IHostBL : IEntityBL<IHost>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IHost>
    {
        /// <summary>
        /// Checks host online state
        /// </summary>
        /// <param name="data">contains data for online check</param>
        /// <param name="id">id of host to check</param>
        /// <returns>Result of check</returns>
        IInfo CheckHost(ICheckHostData data, int id);

        /// <summary>
        /// Filters hosts by operational health, not by run-time state.
        /// </summary>
        IList<IHost> Get(HostState state);

        IList<IHost> GetPCHosts();

        /// <summary>
        /// Returns all available hosts in Available and Allocated state
        /// </summary>
        /// <returns>list of hosts</returns>
        IList<IHost> GetAvailableHosts();

        /// <summary>
        /// Returns list of hosts by host names
        /// </summary>
        /// <param name="names"> list of names</param>
        /// <returns>List of hosts</returns>
        IList<IHost> GetByNames(IList<string> names);

        /// <summary>
        /// Returns all OFW hosts
        /// </summary>
        /// <param name="getAllOfwHosts">
        /// A Boolean value. <c>true</c> indicates that all the OFW hosts should be returned.
        /// <c>false</c> indicates that only the available OFW hosts should be returned.
        /// </param>
        /// <returns>List of OFW hosts</returns>
        IList<IHost> GetOfwHosts(bool getAllOfwHosts = false);

        /// <summary>
        /// Sends reboot request to a host
        /// </summary>
        /// <param name="data">contains reboot parameters</param>
        /// <param name="id">id of host to reboot</param>
        /// <returns>result of operation</returns>
        IInfo RebootHost(IRebootHostData data, int id);

        /// <summary>
        /// Sends reconfigure request to a host
        /// </summary>
        /// <param name="id">id of host to reconfigure</param>
        /// <returns>result of operation</returns>
        IInfo ReconfigureHost(int id);

        /// <summary>
        /// Reads Host Recovery configuration parameters and provides a list of available hosts which is supposed to be checked
        /// </summary>
        /// <returns>List of Hosts</returns>
        IList<IHost> GetHostsForRecovery();
    }
}
