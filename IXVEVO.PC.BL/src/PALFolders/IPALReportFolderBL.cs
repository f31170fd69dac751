/*
 * Adds to the standard PAL report folder operations two lookups by folder ID, one for child
 * folders and one for child reports, so a tree is read one level at a time.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.PALFolders
{
    // Enriched interface of base PAL report folder entity BL
    //
    public interface IPALReportFolderBL : IEntityBL<IPALReportFolder>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPALReportFolder>
    {
        IList<IPALReportFolder> GetChildFolders(int id);

        IList<IPALReport> GetChildReports(int id);
    }
}
