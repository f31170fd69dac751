using System.Collections.Generic;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.DeletedAssetsInfo;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Api
{
    /// <summary>
    /// Base entity business logic operations
    /// </summary>
    public interface IRelatedEntityBL<TEntity> : IEntityBL<TEntity>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<TEntity> where TEntity : IEntity
    {
        #region baseMethod

        /// <summary>
        /// Gets a list of relations
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <returns>A list of relations</returns>
        IList<IAssetRelation> GetAssetRelations(int id);

        /// <summary>
        ///  Gets a list of relations by type 
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="type">Realtion Type</param>
        /// <returns> A list of relations</returns>
        IList<IAssetRelation> GetAssetRelations(int id,RelatedType type);

        /// <summary>
        /// Gets a list of relations by type and erID condition 
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="type">Relation Type</param>
        /// <returns> A list of relations</returns>
        IList<IAssetRelation> GetAssetRelations(int id, RelatedType type, string eriCondition);

        /// <summary>
        /// Gets a list of relations by version
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="version">Version number</param>
        /// <returns>
        /// A list of relations
        /// </returns>
        IList<IAssetRelation> GetAssetRelations(int id , int version);

        /// <summary>
        /// Gets a list of deleted relations
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <returns>A list of deleted assets</returns>
        IList<IDeletedAssetInfo> GetDeletedAssetRelations(int id);

        /// <summary>
        /// Gets a list of deleted relations by type
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="type">Relation Type</param>
        /// <returns>A list of deleted assets</returns>
        IList<IDeletedAssetInfo> GetDeletedAssetRelations(int id, RelatedType type);

        /// <summary>
        /// Gets a list of deleted relations by type and erID condition.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="type">Relation Type</param>
        /// <returns> A list of relations</returns>
        IList<IDeletedAssetInfo> GetDeletedAssetRelations(int id, RelatedType type, string eriCondition);
        #endregion
    }
}
