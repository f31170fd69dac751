using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interface of base PAL data set entity BL
    //
    public interface IPALDataSetBL : IEntityBL<IPALDataSet>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPALDataSet>
    {
        /// <summary>
        /// Folders and data sets under the same parent are fetched separately, so a full listing
        /// needs both calls.
        /// </summary>
        IList<IPALDataSetFolder> GetAllChildFolders(int parentId);
        IList<IPALDataSet> GetAllChildEntities(int parentId);
    }
}
