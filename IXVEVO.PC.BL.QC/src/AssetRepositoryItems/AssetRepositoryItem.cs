using IXVEVO.PC.BL.AssetRepositoryItems;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AssetRepositoryItems
{
    /// <summary>
    /// Class represents AssetRepositoryItem entity resource in REST interface.
    /// </summary>
    public class AssetRepositoryItem : IdResource, IAssetRepositoryItem
    {
        /// <summary>
        /// PATH of AssetRepositoryItem resource in API.
        /// </summary>
        private const string PATH = "path";

        /// <summary>
        /// PARENT of AssetResourcityItem resource in API
        /// </summary>
        private const string PARENT = "parent-id";

        /// <summary>
        /// ASSET TYPE of AssetResourcityItem resource in API
        /// </summary>
        private const string PARENT_TYPE = "parent-type";

        /// <summary>
        /// SUPPORT_VERSIONING of AssetResourcityItem resource in API
        /// </summary>
        private const string SUPPORT_VERSIONING = "support-versioning";

        /// <summary>
        /// SUPPORT_COPY_PASTE of AssetResourcityItem resource in API
        /// </summary>
        private const string SUPPORT_COPY_PASTE = "support-copy-paste";

        /// <summary>
        /// FILTER of AssetResourcityItem resource in API
        /// </summary>
        private const string FILTER = "filter";

        /// <summary>
        /// VCCHECKOUTUSERNAME of AssetResourcityItem resource in API
        /// </summary>
        private const string VC_CHECKOUT_USER_NAME = "vc-checkout-user-name";

        /// <summary>
        /// AssetRepositoryItem constructor
        /// </summary>
        public AssetRepositoryItem() : base("repository-item") { }

        /// <summary>
        /// Gets or sets asset repository item path
        /// </summary>
        [FieldName(PATH)]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets Owning entity type
        /// </summary>
        [FieldName(PARENT_TYPE)]
        public string OwnerType { get; set; }


        /// <summary>
        /// Gets or sets Owning entity Id
        /// </summary>
        [FieldName(PARENT)]
        public int OwnerID { get; set; }

        /// <summary>
        /// Gets or sets SUPPORT_VERSIONING field
        /// </summary>
        [FieldName(SUPPORT_VERSIONING)]
        public int SupportVersioning { get; set; }

        /// <summary>
        /// Gets or sets SUPPORT_COPY_PASTE field
        /// </summary>
        [FieldName(SUPPORT_COPY_PASTE)]
        public int SupportCopyPaste { get; set; }

        /// <summary>
        /// Gets or sets FILTER field
        /// </summary>
        [FieldName(FILTER)]
        public int Filter { get; set; }

        /// <summary>
        /// Gets or sets VCCHECKOUTUSERNAME field
        /// </summary>
        [FieldName(VC_CHECKOUT_USER_NAME)]
        public string VcCheckoutUserName { get; set; }

    }
}
