using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.QC.Api;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IXVEVO.PC.BL.QC.AssetRelations
{
    /// <summary>
    /// AssetRelationBL is a common business entity for listing the AssetRelations
    /// </summary>
    public class AssetRelationBL : EntityBL<IAssetRelation, AssetRelation>, IAssetRelationBL
    {
        /// <summary>
        /// internal prop to be used from with-in the package.
        /// </summary>
        internal const string ASSET_RELATION_TYPE = "assets-relations";
        
        /// <summary>
        /// The pattern for asset relation url, to provide back-compatibility with type and id
        /// Note: For new cases use AssetRelationBL().
        /// </summary>
        private const string ASSET_RELATION_URLET_FORMAT = "{0}/{1}/" + ASSET_RELATION_TYPE;

        /// <summary>
        /// The constructor for AssetRelation object mapped in DB.
        /// </summary>
        /// <param name="parentType"></param>
        /// <param name="parentId"></param>
        public AssetRelationBL(string parentType, int parentId) : base(string.Format(ASSET_RELATION_URLET_FORMAT, parentType, parentId))
        {
        }
        
        /// <summary>
        /// The constructor for AssetRelation object for Entity.
        /// </summary>
        public AssetRelationBL() : base(ASSET_RELATION_TYPE)
        {
        }

        /// <summary>
        /// internal protected reusable method, to get the ERIs based on a FILTER.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected IList<int> GetRelatedIds(RelatedType type)
        {
            // Only the to-endpoint id field is requested, so the other properties of the returned
            // relations are not filled in.
            NameValueCollection queryCollection = new NameValueCollection(1);
            queryCollection.Add(AssetRelation.RELATED_TYPE, type.ToString());
            IList<string> fields = new List<string> { AssetRelation.RELATED_ID };
            Filter queryFilter = new Filter { Query = queryCollection, Fields = fields };
           
            IList<IAssetRelation> assetRelations = this.Get(queryFilter, false, "");
            // An empty result returns null, not an empty list, so callers must check for null.
            IList<int> ids = null;
            if (assetRelations != null && assetRelations.Count > 0)
            {
                ids = new List<int>(assetRelations.Count);
                foreach (IAssetRelation item in assetRelations)
                {
                    ids.Add(item.RelatedID);
                }
            }
            return ids;
        }
    }
}
