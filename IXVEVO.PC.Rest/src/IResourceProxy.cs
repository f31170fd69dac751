using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.EventArguments;
using IXVEVO.PC.BL.Locking;
using System.Collections.Generic;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// Contract for CRUD, version control, locking and file transfer on one resource type;
    /// TResource must be a class with a parameterless constructor.
    /// </summary>
    public interface IResourceProxy<TResource> where TResource : class, IRestResource, new()
    {
        /// <summary>
        /// Check-in and check-out use the entity id; a null version on CheckOut leaves the version
        /// choice to the implementation.
        /// </summary>
        void CheckIn(int id, string comment);
        TResource CheckOut(int id, string comment, int? version);

        TResource Create(TResource resource);
        /// <summary>
        /// The list overloads act on many resources in a single call.
        /// </summary>
        IResourceList<TResource> Create(IResourceList<TResource> resources);
        void Delete(int id);
        void Delete(IList<int> ids);

        /// <summary>
        /// Returns a count from the download; the bitFilter overload narrows what is fetched.
        /// </summary>
        int DownloadArchive(int id, int? version, string localPath);
        int DownloadArchive(int id, int? version, string localPath, int bitFilter);

        int DownloadAttachment(int id, int attachmentId, string localPath);

        /// <summary>
        /// Downloads a file represented by the given ID in the given REST resource.
        /// </summary>
        /// <param name="id">The ID for the entity we want to download the file from.
        ///  e.g, "Build": id=3456</param>
        /// <param name="localPath">The local absolute path for the file that we would like to download to.
        /// e.g, "c:\build_responses\3456.res"</param>
        /// <param name="remotePath">The remote path of the file we would like to download, relative to the resource from which we are downloading.
        /// e.g, "Responses\3456.res"</param>
        /// <returns>The number of downloaded bytes.</returns>
        int DownloadFile(int id, string remotePath, string localPath);

        /// <summary>
        /// logicalStorage chooses which storage view is zipped.
        /// </summary>
        int DownloadStorageAsZip(int id, string localPath, bool logicalStorage);

        /// <summary>
        /// The stream overload writes into the caller's stream and does not report a count.
        /// </summary>
        void DownloadFileFromStorage(int id, string remotePath, System.IO.Stream stream);

        int DownloadFileFromStorage(int id, string remotePath, string localPath);

        void DeleteFile(int id, string fileName);

        void UploadFileToStorage(int id, string fileToUploadPath);

        /// <summary>
        /// The uploaded zip is extracted on the server side, within the chosen storage view.
        /// </summary>
        void UploadZipFileAndExtractInStorage(int id, string fileToUploadPath, bool logicalStorage);

        /// <summary>
        /// lastModified is passed as a string exactly as given.
        /// </summary>
        void UploadPatchFile(int id, string fileToUploadPath, string lastModified);

        /// <summary>
        /// Execute a command for type entity = the reset suffix e.g: ExecuteCommand("all-groups\copy" /*command*/,new Group(),new Group());
        /// </summary>
        void ExecuteCommand(string command, IRestResource commandRequest, IRestResource commandResponse);

        /// <summary>
        /// Execute a command for type entity with specific id
        /// </summary>
        void ExecuteCommand(int id, string command, IRestResource commandRequest, IRestResource commandResponse);

        /// <summary>
        /// Sends the body as JSON to the given REST suffix and returns the raw response.
        /// </summary>
        string ExecuteJsonCommand(string restSuffix, string body);

        /// <param name="restSuffix">The rest suffix.</param>
        /// <param name="body">The body format (e.g. XML, JSON)</param>
        string ExecuteCustomCommand(string restPrefix, string restSuffix, string command, string body);

        /// <summary>
        /// Reports whether the entity is unlocked, locked by the caller or locked by someone else.
        /// </summary>
        LockStatus GetLockStatus(int id);
        TResource GetResource();
        TResource GetResource(int id);
        TResource GetResource(int id, int version);

        /// <summary>
        /// internalRest and optionalQuery change how the query URI is built.
        /// </summary>
        IResourceList<TResource> GetResources(Filter filter, bool internalRest = false, string optionalQuery = "");
        /// <summary>
        /// This overload returns one page starting at startIndex and sets totalRecords to the full
        /// count.
        /// </summary>
        IResourceList<TResource> GetResources(Filter filter, int pageSize, int startIndex, out int totalRecords);

        IResourceList<TResource> GetResourcesByIds(IList<int> ids);
        IResourceList<TResource> GetResourcesByQuery(string query, bool internalRest = false, string optionalQuery = "");
        /// <summary>
        /// The query is given as key and value pairs; totalRecords returns the full count.
        /// </summary>
        IResourceList<TResource> GetResourcesAlmQuery(Dictionary<string, string> query, out int totalRecords); 

        /// <summary>
        /// Fetches a different resource type G from a suffix under this resource.
        /// </summary>
        IResourceList<G> GetResourcesBySuffix<G>(string suffix, Filter filter)
            where G : class, IRestResource, new();

        /// <summary>
        /// Must be called with settings before any other member is used.
        /// </summary>
        void Init(RestProxySettings settings);
        TResource Lock(int id);

        void UndoCheckOut(int id);
        void UnLock(int id);

        void Update(IResourceList<TResource> resources);
        void Update(int id, TResource resource);

        /// <summary>
        /// Copies the given entities to the target entity id.
        /// </summary>
        void Copy(int[] id, int entityIdTarget);

        IAttachment DownloadAttachment(int id, int attachmentId);
        void DownloadAttachment(int id, int attachmentId, System.IO.Stream stream);

        IEnumerable<IAttachment> GetListAttachments(int id);
        string UploadAttachment(int id, IAttachment attachment);
        void UploadResourceFile(int id, string localFilePathToUpload);
        int DownloadResourceFile(int id, string localPathToDownloadTo);

        /// <summary>
        /// GetResourceAudit returns a list of Audit records pertaining to the specified resource. The audit lists all field changes performed on
        /// the resource, including user name who made the change, change dates and time, old and new value.
        /// </summary>
        /// <param name="id">id specifies the resource ID the audit records will relate to.</param>
        /// <returns>A list of audit records.</returns>
        List<Audit> GetResourceAudit(int id);

        /// <summary>
        /// Raised when an operation can be cancelled, so callers get an ICancelable for it.
        /// </summary>
        event System.EventHandler<CancelableEventArgs> CancelOperationAvailable;
    }
}
