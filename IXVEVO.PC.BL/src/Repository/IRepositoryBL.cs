/*
 * Downloads, caches, locates, zips and deletes repository content for entities, keyed by ID and
 * RepositoryType.
 */
using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Repository
{
    public interface IRepositoryBL
    {
        /// <summary>
        /// Generic over any IEntity; postDownloadAction is handed an int and a string, and the
        /// method returns a string; only this variant takes latestVersion and a RepositoryType.
        /// </summary>
        string DownloadCachedEntity<TEntity>(IEntityBL<TEntity> entityBL, RepositoryOperationSettings operationSettings,
                                                    int latestVersion, RepositoryType repositoryType, int bitFilter,
                                                    Action<int, string> postDownloadAction) where TEntity : IEntity;
        string DownloadEntity<TEntity>(IEntityBL<TEntity> entityBL, RepositoryOperationSettings operationSettings,
                                                    int bitFilter, Action<int, string> postDownloadAction) where TEntity : IEntity;
        /// <summary>
        /// currentPath is passed in along with the ID and type.
        /// </summary>
        string GetPath(int id, RepositoryType repositoryType, string currentPath);
        void ZipEntity(int id, RepositoryType repositoryType, string targetFileName);
        void DeleteCachedEntity(int id, string projectUniqueId, RepositoryType repositoryType);
    }
}
