/*
 * Handles user assets through the entity base under the collection "user-assets" and also declares
 * the lockable-entity interface for them. An asset's repository items are fetched by a suffix
 * lookup on that asset.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.QC.Api;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.QC.UserAssets
{
    public class UserAssetBL : EntityBL<IXVEVO.PC.BL.UserAssets.IUserAsset, QC.UserAssets.UserAsset>, IXVEVO.PC.BL.UserAssets.IUserAssetBL, IXVEVO.PC.BL.Locking.ILockableEntityBL<IXVEVO.PC.BL.UserAssets.IUserAsset>
    {
        public UserAssetBL()
            : base("user-assets")
        {
        }

        /// <summary>
        /// Passes the asset id with the suffix "repository-items" and null as the last argument.
        /// </summary>
        public IList<BL.AssetRepositoryItems.IAssetRepositoryItem> GetAssetRepositoryItems(int assetId)
        {
            return GetResourcesBySuffix<BL.AssetRepositoryItems.IAssetRepositoryItem, AssetRepositoryItems.AssetRepositoryItem>(assetId, "repository-items", null);
        }
    }
}
