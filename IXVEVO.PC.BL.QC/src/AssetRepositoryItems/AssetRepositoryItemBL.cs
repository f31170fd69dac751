/*
 * Gives AssetRepositoryItem entities the inherited EntityBL operations, addressed under the
 * "repository-items" collection name, and adds no members.
 */
using IXVEVO.PC.BL.AssetRepositoryItems;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.AssetRepositoryItems
{
    public class AssetRepositoryItemBL : EntityBL<IAssetRepositoryItem, AssetRepositoryItem>, IAssetRepositoryItemBL
    {
        /// <summary>
        /// AssetRepositoryItemBL constructor.
        /// </summary>
        public AssetRepositoryItemBL() : base("repository-items") { }
    }
}
