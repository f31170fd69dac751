using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.PCServers
{
    // Enriched interface of base PC server entity BL
    //
    public interface IPCServerBL : IEntityBL<IPCServer>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPCServer>
    {
        /// <summary>
        /// Returns the admin addresses wrapped in IInfo instead of a plain list.
        /// </summary>
        IInfo GetAdminEmails();

        IMailDetails GetMailDetailes();

        /// <summary>
        /// Add takes a whole server entity, apart from the generic create path of the entity BL.
        /// </summary>
        void Add(IPCServer server);

        /// <summary>
        /// Invokes server checks.
        /// </summary>
        /// <param name="id">Server ID</param>
        /// <returns>Identifier of the scheduled task.</returns>
        ///
        int CheckServer(int id);

        /// <summary>
        /// Reboots the server
        /// </summary>
        /// <param name="id">Server ID</param>
        /// <returns>Identifier of the scheduled task.</returns>
        int RebootServer(int id);

        /// <summary>
        /// Reconfigures the server
        /// </summary>
        /// <param name="id">Server ID</param>
        /// <returns>Status.</returns>
        string ReconfigureServer(int id);

        /// <summary>
        /// Sets both the internal and the external ALM addresses in one call, so one cannot be set
        /// without the other.
        /// </summary>
        void SetAlmConnection(string internalUrl, string externalUrl);

        /// <summary>
        /// Both out values are always assigned before return, as C# requires for out parameters.
        /// </summary>
        void GetAlmConnection(out string internalUrl, out string externalUrl);

        /// <summary>
        /// upgrades PCS with patch
        /// </summary>
        /// <param name="id">Server ID</param>
        /// <param name="patchId">Patch Id</param>
        /// <returns>Identifier of the scheduled task.</returns>
        int InstallPatchPCS(int id, int patchId);
    }
}
