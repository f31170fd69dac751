using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.EventArguments;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.BL.Api
{
    /// <summary>
    /// Base entity business logic operations
    /// </summary>
    public interface IEntityBL<TEntity> : ICommandBL, IVersionedEntityBL, ILockableEntityBL<TEntity> where TEntity : IEntity
    {
        #region base methods

        /// <summary>
        /// Adds new entity
        /// </summary>
        /// <param name="t">Entity to add</param>
        /// <returns>Added entity</returns>
        TEntity Create(TEntity t);

        /// <summary>
        /// Adds the given entities
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <returns>added entities</returns>
        IList<TEntity> Create(IList<TEntity> entities);

        /// <summary>
        /// Deletes entity by id
        /// </summary>
        /// <param name="id">Entity id</param>
        void Delete(int id);

        /// <summary>
        /// Deletes entities by a list of ids 
        /// </summary>
        /// <param name="ids">List of entities' ids</param>
        void Delete(IList<int> ids);

        /// <summary>
        /// Copies an entity.
        /// </summary>
        /// <param name="entityId">Entity's id</param>
        /// <param name="entityIdTarget">Target entity</param>
        void Copy(int entityId, int entityIdTarget);

        /// <summary>
        /// Copies an entity.
        /// </summary>
        /// <param name="entityId">Entity's id</param>
        /// <param name="entityIdTarget">Target entity</param>
        void Copy(int[] entityId, int entityIdTarget);

        /// <summary>
        /// Downloads an entity.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="version">Entity's version</param>
        /// <param name="localPath">Local path</param>
        /// <returns>Downloaded entity Id</returns>
        int DownloadEntity(int id, int? version, string localPath);

        /// <summary>
        /// Downloads an entity.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="version">Entity's version</param>
        /// <param name="localPath">Local path</param>
        /// <param name="bitFilter">Logic filter</param>
        /// <returns>Downloaded entity Id</returns>
        int DownloadEntity(int id, int? version, string localPath, int bitFilter);

        /// <summary>
        /// Download an attachment.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="attachmentId">Attachment's id</param>
        /// <param name="localPath">Local path</param>
        /// <returns>Downloaded entity id</returns>
        int DownloadAttachment(int id, int attachmentId, string localPath);

        /// <summary>
        /// Gets the audit records of an entity.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <returns>
        /// List of audits.
        /// </returns>
        Audit[] GetAudit(int id);

        /// <summary>
        /// Uploads an attachment.
        /// </summary>
        /// <param name="Id">Entity's id</param>
        /// <param name="attachment">Attachment to upload</param>
        /// <returns>Attachment's id</returns>
        string UploadAttachment(int Id, IAttachment attachment);

        /// <summary>
        /// Downloads an attachment to a stream.
        /// </summary>
        /// <param name="Id">Entity's id</param>
        /// <param name="attachmentId">Attachment's id</param>
        /// <returns>An attachment</returns>
        IAttachment DownloadAttachment(int Id, int attachmentId);

        /// <summary>
        /// Downloads an attachment to a stream.
        /// </summary>
        /// <param name="Id">Entity's id</param>
        /// <param name="attachmentId">Attachment's id</param>
        /// <param name="stream">returned attachment</param>
        void DownloadAttachment(int Id, int attachmentId, Stream stream);

        /// <summary>
        /// Gets a list of attachments.
        /// </summary>
        /// <param name="Id">Entity's id</param>
        /// <returns>
        /// A list of attachments
        /// </returns>
        IEnumerable<IAttachment> GetListAttachments(int Id);

        /// <summary>
        /// Downloads file from storage
        /// </summary>
        /// <param name="id">The script/build/monitor ID</param>
        /// <param name="remotePath">The remote path on the storage</param>
        /// <param name="localPath">A temporary local path</param>
        /// <returns>
        /// returned an exit code of the download to the local path
        /// </returns>
        int DownloadFile(int id, string remotePath, string localPath);
        
        /// <summary>
        /// Deletes a file from the storage.
        /// </summary>
        /// <param name="id">Script/Build/Monitor Id</param>
        /// <param name="fileName">File name</param>
        void DeleteFile(int id, string fileName);

        /// <summary>
        /// Uploads a file to the storage.
        /// </summary>
        /// <param name="id">Script/Build/Monitor Id</param>
        /// <param name="fileToUploadPath">File path to upload</param>
        void UploadFileToStorage(int id, string fileToUploadPath);

        /// <summary>
        /// Uploads a zip file to the storage and extract it, where one file per folder is supported.
        /// </summary>
        /// <param name="id">Script/Build/Monitor Id</param>
        /// <param name="fileToUploadPath">File path to upload</param>
        void UploadZipFileAndExtractInStorage(int id, string fileToUploadPath);

        /// <summary>
        /// Uploads a zip file to the storage and extract it.
        /// </summary>
        /// <param name="id">Script/Build/Monitor Id</param>
        /// <param name="fileToUploadPath">File path to upload</param>
        /// <param name="logicalStorage">The logical storage will upload one file per folder</param>
        void UploadZipFileAndExtractInStorage(int id, string fileToUploadPath, bool logicalStorage);
      

        /// <summary>
        /// Gets a list of all entities.
        /// </summary>
        /// <returns>A list of all entities</returns>
        IList<TEntity> Get();

        /// <summary>
        /// Gets a list of all entities.
        /// </summary>
        /// <returns>
        /// A list of all entities
        /// </returns>
        IList<TEntity> Get(int pageSize, int startIndex, Filter filter, out int totalRecords);

        /// <summary>
        /// Gets an entity by id.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <returns>Requested entity</returns>
        TEntity Get(int id);

        /// <summary>
        /// Gets an entity by id.
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <param name="version">Requested version</param>
        /// <returns>Requested entity</returns>
        TEntity Get(int id, int version);
        /// <summary>
        /// Try to get the entity by id
        /// </summary>
        /// <param name="id">Entity's id</param>
        /// <returns>Requested entity or null on not found</returns>
        TEntity TryGet(int id);

        /// <summary>
        /// Gets a list of entities that match the given query
        /// </summary>
        /// <param name="query">Query to run</param>
        /// <param name="noChange">Flag indicating that the query should not be changed by the code before running it</param>
        /// <returns>Outter list of entities</returns>
        IList<TEntity> GetByQuery(string query, bool noChange=false);

        /// <summary>
        /// Gets a list of entities that match the given query
        /// </summary>
        /// <param name="query">Query to run</param>
        /// <param name="totalRecords">Will hold the number of entities</param>
        IList<TEntity> GetResourcesAlmQuery(Dictionary<string, string> query, out int totalRecords);

        /// <summary>
        /// Gets a list of entities that match the given IDs
        /// </summary>
        /// <param name="ids">List of IDs to get</param>
        /// <returns>List of entities</returns>
        IList<TEntity> GetByIds(IList<int> ids);

        /// <summary>
        /// Gets a list of entities that are modified in the given filter.
        /// </summary>
        /// <param name="filter">Date filter</param>
        /// <returns>List of entities that the user can view</returns>
        IList<TEntity> GetHeaders(DateRange filter);

        /// <summary>
        /// Updates entities
        /// </summary>
        /// <param name="entities">Entities to update</param>
        void Update(IList<TEntity> entities);

        /// <summary>
        /// Updates an entity
        /// </summary>
        /// <param name="id">Entity id to update</param>
        /// <param name="t">Entity to update</param>
        void Update(int id, TEntity t);

        #endregion


        #region Events

        /// <summary>
        /// Raised with CancelableEventArgs so that listeners can be given a way to cancel the
        /// operation in progress.
        /// </summary>
        event EventHandler<CancelableEventArgs> CancelOperationAvailable;

        #endregion
    }
}
