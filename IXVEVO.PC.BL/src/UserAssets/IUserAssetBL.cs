/*
 * Adds GetAssetRepositoryItems to the standard entity, command, versioning and locking operations,
 * returning the repository items for an asset id.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.AssetRepositoryItems;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.UserAssets
{
    public interface IUserAssetBL : IEntityBL<IUserAsset>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IUserAsset>
    {
        IList<IAssetRepositoryItem> GetAssetRepositoryItems(int assetId);
    }
    
}
