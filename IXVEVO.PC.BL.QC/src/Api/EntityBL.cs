namespace IXVEVO.PC.BL.QC.Api
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using IXVEVO.LT.Logger;
    using IXVEVO.PC.BL.Api;
    using IXVEVO.PC.BL.EventArguments;
    using IXVEVO.PC.BL.Locking;
    using IXVEVO.PC.BL.RemoteExceptions;
    using IXVEVO.PC.BL.Repository;
    using IXVEVO.PC.BL.Versions;
    using IXVEVO.PC.Common.Exceptions;
    using IXVEVO.PC.FileUtils;
    using IXVEVO.PC.Platform.Common;
    using IXVEVO.PC.Rest;

	/// <summary>
	/// Implementation of business logic entity service
	/// </summary>
	public class EntityBL<TEntity, TResource> : CommandBL<TResource>, IEntityBL<TEntity>
		where TEntity : class, IEntity
		where TResource : class, IRestResource, TEntity, new()
	{
	    private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (EntityBL<TEntity, TResource>));

        /// <summary>
        /// raised only in cases where soemthing went wrong and allows cancelling the operation being executed
        /// </summary>
        public event EventHandler<CancelableEventArgs> CancelOperationAvailable;
		
        /// <summary>
        /// ALM resource parent id field name
        /// </summary>
        protected const string PARENT_ID = "parent-id";
        private const string QUERY_PREFIX = "&query=";

        /// <summary>
        /// initializes the service for the given ALM resource type
        /// </summary>
        /// <param name="type">the rest path to the resources</param>
        public EntityBL(string type) : base(type)
        {
        }
      
        #region IEntityBL<TEntity> Members

        public CheckInResult CheckIn(int id, string comment)
        {
            // Starts as the default result, which callers read as success unless the catch below
            // changes it.
            CheckInResult result = new CheckInResult();
            try
            {
                // Only CheckInFailureException becomes a failed result; any other exception goes
                // to the caller.
                _proxy.CheckIn(id, comment);
            }
            catch (CheckInFailureException ex)
            {
                result.Status = CheckInStatus.NotCheckedOut;
                result.Message = ex.ServerTitleString;
            }

            return result;
        }

        public CheckInKeepOutResult CheckInKeepOut(int id, string comment)
        {
            CheckInKeepOutResult result = new CheckInKeepOutResult();

            result.CheckInResult = CheckIn(id, comment);

            // Checkout is tried only after a successful check-in; on failure CheckOutResult stays
            // unset.
            if (result.CheckInResult.Status == CheckInStatus.Success)
                result.CheckOutResult = CheckOut(id, string.Empty, null);

            return result;
        }

        public CheckOutResult CheckOut(int id, string comment, int? version)
        {
            CheckOutResult result = new CheckOutResult();
            try
            {
                // A null version checks out the latest one.
                _proxy.CheckOut(id, comment, version);
            }
            catch (CheckOutFailureException ex)
            {
                result.Message = ex.ServerTitleString;
                result.Status = CheckOutStatus.AlreadyCheckedOut;
                result.CheckOutUser = ex.CheckOutUser;
            }
            return result;
        }

        /// <summary>
        /// creates a new resource with specific model type
        /// </summary>
        /// <param name="model">specific model</param>
        /// <returns>resource entity created</returns>
        public TEntity Create(TEntity model)
        {
            // If model is not a TResource the cast gives null, which is then passed to the proxy.
            return _proxy.Create(model as TResource);
        }

        /// <summary>
        /// creates a collection of specific resource types(all in the same type) 
        /// </summary>
        /// <param name="entities">collection of resources</param>
        /// <returns>resources created</returns>
        public IList<TEntity> Create(IList<TEntity> entities)
        {
           IResourceList<TResource> resourceList = _proxy.Create(Helper.ToResourceCollection<TEntity, TResource>(entities));
        
           return Helper.ToList<TEntity, TResource>(resourceList);
        }

        /// <summary>
        /// Deletes the resource by id
        /// </summary>
        /// <param name="id">id of the resource to delete</param>
        public void Delete(int id)
        {
            _proxy.Delete(id);
        }

        /// <summary>
        /// Deletes a collection of resources by id
        /// </summary>
        /// <param name="ids">collection of ids to delete</param>
        public void Delete(IList<int> ids)
        {
            _proxy.Delete(ids);
        }

        /// <summary>
        /// Downloads a resource entity from the ALM repository of entities
        /// </summary>
        /// <param name="id">id of entity to download</param>
        /// <param name="version">specific version to download</param>
        /// <param name="localPath">local folder to download to</param>
        /// <returns>the actual version downloaded</returns>
        public int DownloadEntity(int id, int? version, string localPath)
        {
            return _proxy.DownloadArchive(id, version, localPath);
        }

        /// <summary>
        /// Downloads the entity files to the specific location. does not check folder existence.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="localPath"></param>
        /// <param name="bitFilter">filtering the content for download, content is filtered based on Bit filter</param>
        /// <returns></returns>
        public int DownloadEntity(int id, int? version, string localPath, int bitFilter)
        {
            return _proxy.DownloadArchive(id, version, localPath, bitFilter);
        }

	    /// <summary>
	    /// Downloads Attachment associated with specific entity.
	    /// </summary>
	    /// <param name="id">id of entity</param>
	    /// <param name="attachmentId">id of the attachment</param>
	    /// <param name="localPath">local path to download the attachment file</param>
	    /// <returns>the downloaded version</returns>
	    public int DownloadAttachment(int id, int attachmentId, string localPath)
	    {
	        return _proxy.DownloadAttachment(id, attachmentId, localPath);
	    }

        /// <summary>
        /// Uploads an attachment file to an existing entity
        /// </summary>
        /// <param name="Id">Resource id of the entity</param>
        /// <param name="attachment">attachment to upload</param>
        /// <returns>name of the attachment</returns>
        public string UploadAttachment(int Id, IAttachment attachment)
        {
            return _proxy.UploadAttachment(Id,attachment);
        }

        /// <summary>
        ///  Gets the list of existing attachments for the specific entity
        /// </summary>
        /// <param name="Id">Resource id of the entity</param>
        /// <returns>enumerable of attachment objects</returns>
        public IEnumerable<IAttachment> GetListAttachments(int Id)
        {
            return _proxy.GetListAttachments(Id);
        }

        /// <summary>
        /// Downloads an Attachment file previously uploaded to the entity (does not save the file to disk)
        /// </summary>
        /// <param name="Id">Resource id of the entity</param>
        /// <param name="attachmentId">attachment id to download</param>
        /// <returns>ihe attachment data structure</returns>
        public IAttachment DownloadAttachment(int Id, int attachmentId)
        {
            return _proxy.DownloadAttachment(Id, attachmentId);
        }

        /// <summary>
        /// Downloads an Attachments file previously uploaded to the entity to a stream (does not save the file to disk)
        /// </summary>
        /// <param name="Id">Resource id of the entity</param>
        /// <param name="attachmentId">Resource id of the attachment</param>
        /// <param name="stream">output stream</param>
        public void DownloadAttachment(int Id, int attachmentId, System.IO.Stream stream)
        {
             _proxy.DownloadAttachment(Id,attachmentId, stream);
        }

        /// <summary>
        /// Downloads a file from the ALM repository of resources. To get this file one should have had previous read ALM DAta from an actual entity.
        /// some entities have files in thier data(resource) that can be downloaded seperately
        /// </summary>
        /// <param name="id">the id of an entity that might have this file in its resource</param>
        /// <param name="remotePath">the alm path (including subfolder name)</param>
        /// <param name="localPath"></param>
        /// <returns></returns>
        public int DownloadFile(int id, string remotePath, string localPath)
        {
            return _proxy.DownloadFile(id, remotePath, localPath);
        }

        /// <summary>
        /// Deletes a file from the reources in ALM (For instance removes the image from a test case or module  or some other resource type)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        public void DeleteFile(int id, string fileName)
        {
            _proxy.DeleteFile(id, fileName);
        }

        /// <summary>
        /// Uploads a file to the storage module
        /// </summary>
        /// <param name="id">if specified nonzero the file will be assigned to the resource as well (otherwise it will be just uploaded to the module)</param>
        /// <param name="fileToUploadPath">path to the local file to upload</param>
        public void UploadFileToStorage(int id, string fileToUploadPath)
        {
            // Subscribed for the upload only, so each upload forwards a cancel notice once.
            this._proxy.CancelOperationAvailable += OnCancelOperationAvailable;
            try
            {
                this._proxy.UploadFileToStorage(id, fileToUploadPath);
            }
            finally
            {
                this._proxy.CancelOperationAvailable -= OnCancelOperationAvailable;
            }
        }

	    /// <summary>
	    /// Uploads a zip file to be stored in storage. The zip is extracted and each file in the zip is uploaded seperately.
	    /// </summary>
        /// <param name="id">if specified nonzero the file will be assigned to the resource as well (otherwise it will be just uploaded to the module)</param>
	    /// <param name="fileToUploadPath"></param>
	    public void UploadZipFileAndExtractInStorage(int id, string fileToUploadPath)
	    {
	        UploadZipFileAndExtractInStorage(id, fileToUploadPath, true);
	    }

        public void UploadZipFileAndExtractInStorage(int id, string fileToUploadPath, bool logicalStorage)
        {
            // As in UploadFileToStorage; the subscription must come before the upload so cancel
            // events during it are forwarded.
            _proxy.CancelOperationAvailable += OnCancelOperationAvailable;
            try
            {
                _proxy.UploadZipFileAndExtractInStorage(id, fileToUploadPath, logicalStorage);
            }
            finally
            {
                _proxy.CancelOperationAvailable -= OnCancelOperationAvailable;
            }
        }

        /// <summary>
        /// pass the event from the rest proxy to the actual owner
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCancelOperationAvailable(object sender, CancelableEventArgs args)
        {
            // Re-raised with this service as sender, so listeners see the business object instead
            // of the proxy.
            if (CancelOperationAvailable != null)
                CancelOperationAvailable(this, args);
        }

		public string DownloadUnzippedEntity(RepositoryType repositoryType, int id, string tempPath, string localPath, int bitFilter)
        {
            _logger.Entry("DownloadUnzippedEntity");
            // A GUID name keeps concurrent downloads into the same temp folder from overwriting
            // each other.
            string tempZip = Path.Combine(tempPath, string.Format("{0}.zip", Guid.NewGuid()));
		    DownloadEntity(id, null, tempZip, bitFilter);

            _logger.Debug(()=> string.Format("Uisng file: {0}", tempZip));

            new ZipHelper().UnZipDirectory(tempZip, localPath);
            // The archive is deleted only after a successful unzip; if unzip throws, the temp zip
            // remains.
            File.Delete(tempZip);
            
            // The archive unpacks as <repositoryType>\<id>, for example "Resources\42" under
            // localPath.
            string localPathId = Path.Combine(localPath, string.Format(@"{0}\{1}", repositoryType, id));
            // Takes the first subfolder two levels down, so the archive must hold exactly that
            // nesting; an empty level throws IndexOutOfRangeException.
            string localPathFiles = new DirectoryInfo(localPathId).GetDirectories()[0].GetDirectories()[0].FullName;
            _logger.Exit("DownloadUnzippedEntity", localPathId);

            return localPathFiles;
        }

        /// <summary>
        /// Returns all resources of a certain type
        /// </summary>
        /// <returns>collection of resources of a specific type</returns>
        public virtual IList<TEntity> Get()
        {
            // A null filter with the public REST service and no extra query returns every resource
            // of this type.
            IResourceList<TResource> resourceList = _proxy.GetResources(null, false,"");

            return Helper.ToList<TEntity, TResource>(resourceList);
        }

        /// <summary>
        /// gets a paged version of the resources(getting some limited amout at a time)
        /// filtering enabled in this version
        /// </summary>
        /// <param name="pageSize">how many records to collect at a time(from the server)</param>
        /// <param name="pageIndex">the actual page to access</param>
        /// <param name="filter">filtering of the resources</param>
        /// <param name="totalRecords">as response the total number of records that comply with the filter </param>
        /// <returns></returns>
        public IList<TEntity> Get(int pageSize, int pageIndex, Filter filter, out int totalRecords)
        {
            return Helper.ToList<TEntity, TResource>(this._proxy.GetResources(filter, pageSize, pageIndex, out totalRecords));
        }

        /// <summary>
        /// Get a single entity by it's id.
        /// </summary>
        /// <param name="id">ALM resource id</param>
        /// <returns>the business entity model representation of resource</returns>
        public TEntity Get(int id)
        {
            return _proxy.GetResource(id);
        }

        /// <summary>
        /// get last modified info for specific entity
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IXVEVO.PC.BL.Api.Audit[] GetAudit(int id)
        {
            return _proxy.GetResourceAudit(id).Select(a =>
                    new IXVEVO.PC.BL.Api.Audit
                        {
                            Modified = a.Modified,
                            ModifiedBy = a.ModifiedBy
                        }
                ).ToArray();
        }

        /// <summary>
        /// Get a spceific version of the entity
        /// </summary>
        /// <param name="id">ALM resouce id</param>
        /// <param name="version">a specific version</param>
        /// <returns></returns>
        public TEntity Get(int id, int version)
        {
            return _proxy.GetResource(id, version);
        }

        /// <summary>
        /// Gets a single business entity or null if resource not found.
        /// </summary>
        /// <param name="id"> id of the entity </param>
        /// <returns>the specific TEntity object </returns>
        public TEntity TryGet(int id)
        {
            // Any failure, not only "not found", is logged and reported as null.
            try
            {
                TResource resource = _proxy.GetResource(id);
                return resource;
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Entity with id : {0} not found. error : {1}", id, e));
                return null;
            }
        }

        /// <summary>
        /// fetch entities according to list of ids
        /// </summary>
        /// <param name="ids">list of entity ids</param>
        /// <returns></returns>
        public IList<TEntity> GetByIds(IList<int> ids)
        {
            // A null or empty id list returns an empty array with no server call.
            if (ids == null || ids.Count == 0)
            {
                return new TEntity[0];
            }
            IResourceList<TResource> resourceList = _proxy.GetResourcesByIds(ids);
            return Helper.ToList<TEntity, TResource>(resourceList);
        }

        /// <summary>
        /// get a filtered list of entities
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual IList<TEntity> GetHeaders(DateRange filter)
        {
            // The base version ignores the date range and returns everything; subclasses override
            // it to filter.
            return Get();
        }

        public IList<TEntity> GetByQuery(string query, bool noModifications = false)
        {
            // Adds "&query=" unless it is already there or the caller asked for the query
            // untouched; a null query passes through unchanged.
            if (query != null && !query.StartsWith(QUERY_PREFIX) && !noModifications)
            {
                query = QUERY_PREFIX + query;
            }
            IResourceList<TResource> resourceList = _proxy.GetResourcesByQuery(query, false, "");

            return Helper.ToList<TEntity, TResource>(resourceList);
        }

        /// <summary>
        /// gets head of resources using an internal ALM derived rest api
        /// </summary>
        /// <param name="query">a dictionary of key values to be used in the query string</param>
        /// <param name="totalRecords">out - for the total records in the executed query(not limited to the query result list)</param>
        /// <returns></returns>
        public IList<TEntity> GetResourcesAlmQuery(Dictionary<string, string> query, out int totalRecords)
        {
            IResourceList<TResource> resourceList = _proxy.GetResourcesAlmQuery(query, out totalRecords);

            return Helper.ToList<TEntity, TResource>(resourceList);
        }

        public UndoCheckOutResult UndoCheckOut(int id)
        {
            UndoCheckOutResult result = new UndoCheckOutResult();
            try
            {
                _proxy.UndoCheckOut(id);
            }
            catch (UndoCheckOutFailureException ex)
            {
                result.Message = ex.ServerTitleString;
                result.Status = UndoCheckOutStatus.NotCheckedOut;
            }
            return result;
        }

        /// <summary>
        /// updates a collection of resources 
        /// </summary>
        /// <param name="entities">collection of resources by type</param>
        public void Update(IList<TEntity> entities)
        {
            _proxy.Update(Helper.ToResourceCollection<TEntity, TResource>(entities));
        }

        public void Update(int id, TEntity model)
        {
            _proxy.Update(id, model as TResource);
        }
		
        /// <summary>
        /// copy an entity by it's id to another entity by it's id(merging two objects)
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="entityIdTarget"></param>
        public void Copy(int entityId, int entityIdTarget)
        {
            Copy(new[] {entityId}, entityIdTarget);
        }

        /// <summary>
        /// copy entities by id to other entity(merging multiple entities).
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="entityIdTarget"></param>
        public void Copy(int[] entityId, int entityIdTarget)
        {
            _proxy.Copy(entityId, entityIdTarget);
        }

        #endregion

        /// <summary>
        /// To be used in a get operation which should produce a single unique entity
        /// if 0 returned the result is null
        /// if more than 1 then an exception is thrown
        /// otherwise the found entity is returned
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="internalRest"></param>
        /// <param name="optionalQuery"> </param>
        /// <returns></returns>
        protected TEntity GetUnique(Filter filter, bool internalRest = false, string optionalQuery = "")
        {
            TEntity entity = null;

            IList<TEntity> list = Get(filter, internalRest, optionalQuery);

            // Zero matches gives null, and more than one throws, so callers can rely on at most
            // one result.
            if (list.Count > 0)
            {
                if (list.Count > 1)
                    throw new PCException("Request entity isn't unique");

                entity = list[0];
            }

            return entity;
        }

        /// <summary>
        /// Get a property list for the specific entity type based on a filter
        /// </summary>
        /// <param name="filter">ALM filter for queries, etc.</param>
        /// <param name="internalRest">specify weither to use internal rest service of ALM (more fields)</param>
        /// <param name="optionalQuery">a param can be passed but the translation to consumable string is left to the caller</param>
        /// <returns></returns>
        internal IList<TEntity> Get(Filter filter, bool internalRest = false, string optionalQuery = "")
        {
            IResourceList<TResource> resourceList = _proxy.GetResources(filter, internalRest, optionalQuery);

            return Helper.ToList<TEntity, TResource>(resourceList);
        }

        /// <summary>
        /// gets list of entities by suffix of the resource (entitiy and resource should be of same type).
        /// </summary>
        /// <typeparam name="GEntity">the specific entity in return list</typeparam>
        /// <typeparam name="GResource">the specific resource type for ALM rest services here</typeparam>
        /// <param name="suffix">the alm resource specific url</param>
        /// <param name="filter">ALM filter to query the data</param>
        /// <returns>return collection of entities</returns>
        protected IList<GEntity> GetResourcesBySuffix<GEntity, GResource>(string suffix, Filter filter)
            where GEntity : class, IEntity
            where GResource : class, IRestResource, GEntity, new()
        {
            var resourceList = _proxy.GetResourcesBySuffix<GResource>(suffix, filter);
            return Helper.ToList<GEntity, GResource>(resourceList);
        }

        /// <summary>
        /// gets list of entities by suffix of the resource(entity and resource should be of same type).
        /// </summary>
        /// <typeparam name="GEntity">the specific entity in return list</typeparam>
        /// <typeparam name="GResource">the specific resource type for ALM rest services here</typeparam>
        /// <param name="id">ia</param>
        /// <param name="suffix">the alm resource specific url</param>
        /// <param name="filter">ALM filter to query the data</param>
        /// <returns>return collection of entities</returns>
        protected IList<GEntity> GetResourcesBySuffix<GEntity, GResource>(int id, string suffix, Filter filter = null)
            where GEntity : class, IEntity
            where GResource : class, IRestResource, GEntity, new()
        {
            var URL = string.Format("/{0}/{1}", id, suffix);
            var resourceList = _proxy.GetResourcesBySuffix<GResource>(URL, filter);
            return Helper.ToList<GEntity, GResource>(resourceList);
        }

        protected IList<GEntity> GetLinksByRelation<GEntity, GResource>(int id, string relationName, string entityName, Filter filter = null)
          where GEntity : class, IEntity
          where GResource : class, IRestResource, GEntity, new()
        {
            // Filter.Create is used so the caller's filter is presumably left unmodified before
            // the relation key is added.
            filter = Filter.Create(filter);

            // Selects links whose "uses-<entityName>.id" equals id, e.g. uses-test.id = 42.
            filter.Query[string.Format("uses-{0}.id", entityName)] = id.ToString();

            // "/../" moves up from this resource's path to the sibling relation collection.
            string URL = string.Format("/../{0}", relationName);

            return GetResourcesBySuffix<GEntity, GResource>(URL, filter);
        }

        protected IList<GEntity> GetChildren<GEntity, GResource>(int id, Filter filter = null)
            where GEntity : class, IEntity
            where GResource : class, IRestResource, GEntity, new()
        {
            filter = Filter.Create(filter);
            // Restricts the query to direct children of the given folder id.
            filter.Query[PARENT_ID] = id.ToString();

            return GetResourcesBySuffix<GEntity, GResource>(string.Empty, filter);
        }

        protected IList<GEntity> GetChildrenHierarchical<GEntity, GResource>(int id, Filter filter)
            where GEntity : class, IEntity
            where GResource : class, IRestResource, GEntity, new()
        {
            filter = Filter.Create(filter);
            filter.Query[PARENT_ID] = id.ToString();
            // Asks for hierarchical results so children below the direct level are kept.
            filter.KeepHierarchical = true;
            return GetResourcesBySuffix<GEntity, GResource>(string.Empty, filter);
        }


        protected IList<GEntity> GetChildren<GEntity, GResource>(int id, string type, Filter filter = null)
            where GEntity : class, IEntity
            where GResource : class, IRestResource, GEntity, new()
        {
            filter = Filter.Create(filter);
            filter.Query[PARENT_ID] = id.ToString();

            // Points at a sibling resource type while still filtering by this parent id.
            var URL = string.Format("/../{0}", type);
            
            return GetResourcesBySuffix<GEntity, GResource>(URL, filter);
        }

        protected IList<TEntity> GetHeaders(DateRange filter, IList<string> fields, string dateFieldName, NameValueCollection query = null)
        {
            return Get(ToQueryFilter(filter, dateFieldName, fields, query));
        }

        protected Filter ToQueryFilter(DateRange filter, string dateFieldName, IList<string> fields = null,
            NameValueCollection query = null)
        {
            if (query == null)
            {
                query = new NameValueCollection();
            }

            // Both bounds are exclusive, so items stamped exactly at Start or End are left out.
            string dateQuery = String.Format(">'{0}' AND <'{1}'", DateUtils.ToJavaDate(filter.Start), DateUtils.ToJavaDate(filter.End));
            // Add appends, so a date value already present under the same key in the caller's
            // collection is combined with this one, not replaced.
            query.Add(dateFieldName, dateQuery);

            return new Filter
                        {
                            Query = query,
                            Fields = fields
                        };
        }

        /// <summary>
        /// get the current lock status for the specific entity
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public LockStatus GetLockStatus(int id)
        {
            return _proxy.GetLockStatus(id);
        }

        /// <summary>
        /// attempts to lock the enityt by id and returns the locking result or the entity if success.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public LockResult<TEntity> Lock(int id)
        {
            LockResult<TEntity> lockresult = new LockResult<TEntity>();
            try
            {
                // The proxy returns the locked resource, which is a TEntity; a success leaves
                // LockStatus at its default.
                lockresult.Data = _proxy.Lock(id);
            }
            catch (LockFailureException ex)
            {
                lockresult.LockStatus = LockResult<TEntity>.Status.AlreadyLocked;
                // The locking user is taken from the text after the first colon in the server
                // title; with no colon it stays unset.
                if (ex.ServerTitleString.Split(':').Length > 1)
                {
                    lockresult.LockingUser = ex.ServerTitleString.Split(':')[1];
                }
            }
            return lockresult;
        }

        /// <summary>
        /// unlocks the entity
        /// </summary>
        /// <param name="id"></param>
        public void UnLock(int id)
        {
            _proxy.UnLock(id);
        }

    }
}
