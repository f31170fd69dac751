/*
 * Holds the name and type of a deleted asset. Both values are read from the record's "name" and
 * "description" fields, so the asset type is carried in the description column.
 */
using IXVEVO.PC.BL.DeletedAssetsInfo;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.DeletedAssetsInfo
{
    /// <summary>
    /// concrete implementation of delete asset info
    /// </summary>
    public class DeletedAssetInfo : Api.IdResource, IDeletedAssetInfo
    {
        /// <summary>
        /// Holds the same string as the field that AssetType is bound to.
        /// </summary>
        public const string RELATED_TYPE = "description";

        public DeletedAssetInfo() : base("DeletedAssetInfo") { }

        [FieldName("name")]
        public string AssetName
        {
            get;
            set;
        }

        [FieldName("description")]
        public string AssetType
        {
            get;
            set;
        }
    }
}
