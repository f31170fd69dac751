using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.DeletedAssetsInfo;
using IXVEVO.PC.BL.QC.AssetRelations;
using IXVEVO.PC.BL.QC.DeletedAssetsInfo;
using IXVEVO.PC.Rest;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace IXVEVO.PC.BL.QC.Api
{
    /// <summary>
    /// Related Entities business logic implementation.
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <typeparam name="TResource"></typeparam>
    public class RelatedEntityBL<TEntity, TResource> : EntityBL<TEntity, TResource>, IRelatedEntityBL<TEntity>
                                where TEntity : class, IEntity
                                where TResource : class, IRestResource, TEntity, new()
    {
        /// <summary>
        /// pattern for version specific urlet for getting asset relations of the entity resource.
        /// </summary>
        private const string ASSET_RELATIONS_TYPE_SPECIFIC_VERSION_FORMAT = "versions/{0}/assets-relations";

        /// <summary>
        /// Constructor that creates instance of entity type.
        /// </summary>
        /// <param name="type"></param>
        public RelatedEntityBL(string type) : base(type) { }

        /// <summary>
        /// Gets the asset relations object with respect to the REST API path of entity resource.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IList<IAssetRelation> GetAssetRelations(int id)
        {
            // Passing no filter returns every asset relation of the entity, of all related types
            // and conditions.
            return this.GetResourcesBySuffix<IAssetRelation, AssetRelation>(id, AssetRelationBL.ASSET_RELATION_TYPE, null);
        }

        /// <summary>
        /// Gets the assert relations for entity resource matched by given relation type 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList<IAssetRelation> GetAssetRelations(int id, RelatedType type)
        {
            // Capacity is only a hint; the collection grows when the condition key is also added
            // in the overload below.
            NameValueCollection qCollection = new NameValueCollection(1);
            qCollection.Add(AssetRelation.RELATED_TYPE, type.ToString());
            Filter filter = new Filter { Query = qCollection };
            // The related type is sent as the enum's name, so renaming a RelatedType member
            // changes the query value.
            return this.GetResourcesBySuffix<IAssetRelation, AssetRelation>(id, AssetRelationBL.ASSET_RELATION_TYPE, filter);
        }

        /// <summary>
        /// Get the asset relations for entity resource matched by on Entity Relation Item condition and related entity type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="eriCondition"></param>
        /// <returns></returns>
        public IList<IAssetRelation> GetAssetRelations(int id, RelatedType type, string eriCondition)
        {
            NameValueCollection qCollection = new NameValueCollection(1);
            qCollection.Add(AssetRelation.RELATED_TYPE, type.ToString());
            qCollection.Add(AssetRelation.CONDITION, eriCondition);
            Filter filter = new Filter { Query = qCollection };
            return this.GetResourcesBySuffix<IAssetRelation, AssetRelation>(id, AssetRelationBL.ASSET_RELATION_TYPE, filter);
        }

        /// <summary>
        /// Get asset relations based on given version of the resource entity
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public IList<IAssetRelation> GetAssetRelations(int id, int version)
        {
            // The version number is put into the suffix path rather than into the query, giving
            // for example "versions/3/assets-relations" for version 3.
            return this.GetResourcesBySuffix<IAssetRelation, AssetRelation>(
                       id, 
                       string.Format(ASSET_RELATIONS_TYPE_SPECIFIC_VERSION_FORMAT, version),
                       null);
        }

        /// <summary>
        /// Get the deleted asset relations of the entity resource.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IList<IDeletedAssetInfo> GetDeletedAssetRelations(int id)
        {
            // This suffix names the deleted-asset records kept under the entity resource.
            return this.GetResourcesBySuffix<IDeletedAssetInfo, DeletedAssetInfo>(
                        id,
                        "deleted-assets-infos", 
                        null);
        }

        /// <summary>
        /// Get the deleted asset relations based on to-endpoint id and type
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList<IDeletedAssetInfo> GetDeletedAssetRelations(int id, RelatedType type)
        {
            NameValueCollection qCollection = new NameValueCollection(1);
            qCollection.Add(AssetRelation.RELATED_TYPE, type.ToString());
            Filter filter = new Filter { Query = qCollection };
            return this.GetResourcesBySuffix<IDeletedAssetInfo, DeletedAssetInfo>(
                       id,
                       "deleted-assets-infos",
                       filter);
        }

        /// <summary>
        /// Based on eri condition, get the assert relations.
        /// If the across  assert relations.It filters the deleted asert relations and returns it.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="eriCondition"></param>
        /// <returns></returns>
        public IList<IDeletedAssetInfo> GetDeletedAssetRelations(int id, RelatedType type, string eriCondition)
        {
            // Two REST reads are made here: the relations that match the condition, then every
            // deleted asset of the same type.
            var assetRelations = GetAssetRelations(id, type, eriCondition);
            var deletedAssetRelations = GetDeletedAssetRelations(id, type);
            IList<IDeletedAssetInfo> result = new List<IDeletedAssetInfo>();
            foreach (var deletedAssetInfo in deletedAssetRelations)
            {
                // A deleted asset is kept only when some matching relation points to it by ID. If
                // several relations point to the same asset, it is added once for each of them, so
                // the result can hold duplicates.
                foreach (var ar in assetRelations.Where(ar => ar.RelatedID == deletedAssetInfo.ID))
                {
                    result.Add(deletedAssetInfo);
                }
            }
            return result;
        }
    }
}
