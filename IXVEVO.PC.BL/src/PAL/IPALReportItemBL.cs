/*
 * Extends the standard entity, command, version and lock operations for PAL report items with
 * lookups by similarity, by ID list and by context type.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.PAL.Model;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interface of base PAL report item entity BL
    //
    public interface IPALReportItemBL : IEntityBL<IPALReportItem>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPALReportItem>
    {
        IList<IPALReportItem> GetSimilarPALReportItems(ReportItemInfo itemInfo);

        /// <summary>
        /// Takes a concrete List of IDs.
        /// </summary>
        IList<IPALReportItem> GetReportItemsPublishState(List<int> ids);

        /// <summary>
        /// Returns a dictionary from string keys to pairs of ints, not entities.
        /// </summary>
        Dictionary<string, System.Tuple<int, int>> GetReportItemsContextType();
       
    }
}
