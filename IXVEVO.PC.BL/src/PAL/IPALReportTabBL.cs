using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interface of base PAL report tab entity BL
    //
    public interface IPALReportTabBL : IEntityBL<IPALReportTab>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPALReportTab>
    {
        /// <summary>
        /// Returns every tab belonging to the given report; TabIndex gives their order.
        /// </summary>
        IList<IPALReportTab> GetRelatedTabs(int reportId);
    }
}
