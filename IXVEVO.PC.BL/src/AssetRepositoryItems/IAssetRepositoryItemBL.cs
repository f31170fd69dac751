using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AssetRepositoryItems
{
    /// <summary>
    /// Repository items of user assets.
    /// </summary>
    public interface IAssetRepositoryItemBL : IEntityBL<IAssetRepositoryItem>
    {
    }
}
