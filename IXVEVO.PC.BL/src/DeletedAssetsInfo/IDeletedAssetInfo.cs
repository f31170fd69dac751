using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.DeletedAssetsInfo
{
    /// <summary>
    /// Contains information about an asset which was delted when another asset was deleted
    /// </summary>
    public interface IDeletedAssetInfo : IEntity
    {
        /// <summary>
        /// Name and type of the asset that was removed along with the asset being deleted.
        /// </summary>
        string AssetName
        {
            get;
            set;
        }
        string AssetType
        {
            get;
            set;
        }
    }
}
