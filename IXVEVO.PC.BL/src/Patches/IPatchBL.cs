/*
 * Adds patch file transfer and install to the standard patch operations; InstallPatch takes host
 * IDs as an int list, unlike IInstallPatchData, which holds them as a string.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Patches
{
    // Enriched interface of base patch entity BL
    //
    public interface IPatchBL : IEntityBL<IPatch>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPatch>
    {
        int DownloadPatchFile(int id, string remotePath, string localPath);
        IInstallPatchResult InstallPatch(IList<int> hostIDs, int patchId);
        /// <summary>
        /// lastModified is a long passed along with the local path.
        /// </summary>
        void UploadPatchFile(int id, string localPath, long lastModified);
    }
}
