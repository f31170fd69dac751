/*
 * Declares the operations for analysis dashboard objects: the shared entity, command, version and
 * lock operations, plus two lookups by related entity ID.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.AD
{
    // Enriched interface of base analysis dashboard reference entity BL
    //
    public interface IAnalysisDashboardObjectBL : IEntityBL<IAnalysisDashboardObject>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IAnalysisDashboardObject>
    {
        IList<IAnalysisDashboardObject> GetByRelatedEntityId(int relatedEntityId);

        /// <summary>
        /// Unlike the lookup above, this one also takes the related entity's type as a string.
        /// </summary>
        IList<IAnalysisDashboardObject> GetByRelatedEntityIdRecursive(int relatedEntityId, string relatedEntityType);
    }
}
