/*
 * Builds network profile handling on general settings: the entity, lock and version operations all
 * work on IGeneralSetting records.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.LTOM.Model;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.NetworkProfiles
{
    // Enriched interface of base general setting entity BL
    //
    public interface INetworkProfileBL : IGeneralSettingBL, IEntityBL<IGeneralSetting>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IGeneralSetting>
    {
        /// <summary>
        /// The settings list defaults to null, so callers can leave it out.
        /// </summary>
        NetworkProfile GetNetworkProfile(IList<IGeneralSetting> networkProfileProperties = null);
    }
}
