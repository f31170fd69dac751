/*
 * Combines resource, entity, command, version and lock operations for monitor profiles, and adds
 * one query for the latest ones.
 */
using IXVEVO.PC.BL.Api;
using System.Collections.Generic;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.MonitorProfiles
{
    // Enriched interface of base monitor profile entity BL
    //
    public interface IMonitorProfileBL : IResourceBL<IMonitorProfile>, IEntityBL<IMonitorProfile>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IMonitorProfile>
    {
        /// <summary>
        /// top caps how many profiles come back.
        /// </summary>
        IList<IMonitorProfile> GetTopLatest(int top);
    }
}
