/*
 * The settings business logic adds a name lookup that returns one entity. It also reads and
 * updates settings in bulk as string key-value dictionaries.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.GeneralSettings
{
    public interface IGeneralSettingBL :
        IEntityBL<IGeneralSetting>,
        ICommandBL,
        IVersionedEntityBL,
        ILockableEntityBL<IGeneralSetting>
    {
        IGeneralSetting GetByName(string name);

        void UpdatePCSettings(Dictionary<string,string> updateData);

        Dictionary<string, string> GetPCSettings(IList<string> keys);
    }
}
