/*
 * Maps a typed resource API onto REST calls. It builds URL suffixes from ids, versions, storage
 * paths or attachment ids, sends them through the inherited request helpers, and turns XML
 * responses into TResource objects through Entity and EntityField trees. Every XML read goes
 * through GetResourceXDoc, which can serve GET responses from a per-request HttpContext cache
 * keyed by the full URI. Single reads expect an Entity root and list reads an Entities root.
 * Collection reads fetch pages of PAGE_SIZE until a short page comes back. Storage uploads forward
 * RestProxy cancellation events to this proxy's CancelOperationAvailable event while they run.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Rest.Common;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// Each TResource is created with new() and filled through UpdateEntity, so one proxy instance
    /// serves one resource collection rooted at the inherited Settings.Uri; nested collections get
    /// their own proxy from CreateResourceProxyBySuffix.
    /// </summary>
    public class ResourceProxy<TResource> : AuthenticatedProxy, IResourceProxy<TResource>
        where TResource : class, IRestResource, new()
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ResourceProxy<TResource>));

        /// <summary>
        /// The initializer value 1000 does not last: the static constructor runs after field
        /// initializers and GetAlmRestPageSize sets 100, so every paged read and every default page
        /// size in this class is 100.
        /// </summary>
        private static readonly int PAGE_SIZE = 1000;

        private const string QUERY_PREFIX = "&query=";
        /// <summary>
        /// The doubled braces give literal braces in the output, so bitFilter 5 yields
        /// "/logical-storage/?alt=application/zip&amp;query={filter[5]}", which goes after the id
        /// or version part of the suffix.
        /// </summary>
        private const string ARCHIVE_FILTER_FORMAT = "/logical-storage/?alt=application/zip&query={{filter[{0}]}}";
        private const string ARCHIVE_FORMAT = "/logical-storage/?alt=application/zip";

        /// <summary>
        /// {0} is the resource id and {1} the remote path inserted as given, so id 7 and "a/b.txt"
        /// give "/7/storage/a/b.txt".
        /// </summary>
        private const string FILE_SUFFIX_FORMAT = "/{0}/storage/{1}";
        private const string RES_FILE_UPLOAD_DNLD_SUFFIX_FORMAT = "/{0}/storage/";
        private const string LOGICAL_STORAGE_SUFFIX_FORMAT = "/{0}/logical-storage/";

        private const string UPLOAD_FILE_SUFFIX_FORMAT = "/{0}/uploadpatch";
        private const string ATTACHMENT_SUFFIX_LIST_FORMAT = "/{0}/attachments/";
        /// <summary>
        /// {0} is the owning resource id and {1} the attachment id, matching the argument order
        /// that GetAttachmentSuffix passes.
        /// </summary>
        private const string ATTACHMENT_SUFFIX_FORMAT = "/{0}/attachments/{1}?by-id=true&alt=application/octet-stream";
        private const string ID_SUFFIX_FORMAT = "/{0}";
        private const string ID_AUDIT_SUFFIX_FORMAT = "/{0}/audits";
        private const string LOCK_SUFFIX_FORMAT = "/{0}/lock?alt=application/xml";
        /// <summary>
        /// {1} is either a version number or an action word such as "check-in", "check-out" or
        /// "undo-check-out", so id 4 and version 2 give "/4/versions/2".
        /// </summary>
        private const string VERSIONS_SUFFIX_FORMAT = "/{0}/versions/{1}";

        private const string DELETE_BY_IDS_PARAM_NAME = "ids-to-delete=";

        private const string CONFIGURATION_COMMON_SETTINGS_SECTION = "CommonSettings";

        /// <summary>
        /// Raised only while an upload runs through the private UploadFileToStorage helper; it
        /// relays the sender and arguments of RestProxy.CancelRequestAvailable unchanged.
        /// </summary>
        public event EventHandler<PC.BL.EventArguments.CancelableEventArgs> CancelOperationAvailable;

        public ResourceProxy(RestProxySettings settings) : base(settings)
        {
        }

        static ResourceProxy()
        {
            // This out call overwrites the static readonly field, which is allowed only inside the
            // static constructor.
            ResourceProxy<TResource>.GetAlmRestPageSize(out PAGE_SIZE);
        }

        /// <summary>
        /// Posts the comment as a serialized CheckInParameters body to "/{id}/versions/check-in";
        /// the response is disposed unread.
        /// </summary>
        public void CheckIn(int id, string comment)
        {
            string restSuffix = string.Format(VERSIONS_SUFFIX_FORMAT, id, "check-in");

            Versioning.CheckInParameters checkInParam = new Versioning.CheckInParameters() { Comment = comment };
            string body = Serialize(checkInParam);

            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            using (ExecuteRequest(HTTP_POST, body, request))
            {
            }
        }

        /// <summary>
        /// A null version leaves Version unset in the body, and the resource is rebuilt from the
        /// response's Entity element.
        /// </summary>
        public TResource CheckOut(int id, string comment, int? version)
        {
            string restSuffix = string.Format(VERSIONS_SUFFIX_FORMAT, id, "check-out");

            Versioning.CheckOutParameters checkoutParam = new Versioning.CheckOutParameters() { Comment = comment };
            if (version != null)
            {
                checkoutParam.Version = version.ToString();
            }
            string body = Serialize(checkoutParam);

            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            return GetResource(HTTP_POST, body, request);
        }

        /// <summary>
        /// Returns a new instance built from the server's reply, not the object passed in, so
        /// server-assigned values come from the response.
        /// </summary>
        public TResource Create(TResource resource)
        {
            _logger.Entry("Create");

            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE);
            string body = Serialize(resource, Serializers.Operation.Create);
            resource = GetResource(HTTP_POST, body, request);

            _logger.Exit("Create");
            return resource;
        }

        public IResourceList<TResource> Create(IResourceList<TResource> resources)
        {
            _logger.Entry("CreateCollection");

            HttpWebRequest request = CreateRequest(XML_COLLECTION_CONTENT_TYPE);
            // includeId is false for creation, while the collection Update passes true.
            string body = ResourceProxy<TResource>.Serialize(resources, Serializers.Operation.Create, false);

            int totalRecords;
            resources = GetResources(request, out totalRecords, HTTP_POST, body);

            _logger.Exit("CreateCollection");
            return resources;
        }

        public void Delete(int id)
        {
            _logger.Entry("Delete");

            // The request targets "/{id}" with an empty body, and the using block releases the
            // response straight away.
            HttpWebRequest request = CreateResourceRequest(XML_CONTENT_TYPE, id);

            using (var response = ExecuteRequest(HTTP_DELETE, string.Empty, request))
            {
            }
            _logger.Exit("Delete");
        }

        public void Delete(IList<int> ids)
        {
            _logger.Entry("DeleteCollection");

            // An empty list sends no request at all.
            if (ids.Count > 0)
            {
                // Ids 3, 8 and 9 give the suffix "?ids-to-delete=3,8,9".
                string suffixURL = "?" + DELETE_BY_IDS_PARAM_NAME + string.Join(",", ids);

                HttpWebRequest request = CreateRequest(ATOM_CONTENT_TYPE, suffixURL, XML_CONTENT_TYPE);

                using (ExecuteRequest(HTTP_DELETE, suffixURL, request))
                {

                }
            }
            _logger.Exit("DeleteCollection");
        }

        public int DownloadArchive(int id, int? version, string localPath)
        {
            // With no version the archive comes from "/{id}/logical-storage/..."; otherwise from
            // "/{id}/versions/{version}/logical-storage/...".
            string restSuffix = version == null
                                    ? string.Format(ID_SUFFIX_FORMAT, id) + ARCHIVE_FORMAT
                                    : string.Format(VERSIONS_SUFFIX_FORMAT, id, version) + ARCHIVE_FORMAT;
            return ExecuteFileRequest(restSuffix, localPath);
        }

        public int DownloadArchive(int id, int? version, string localPath, int bitFilter)
        {
            string restSuffixArchiveQuery = string.Format(ARCHIVE_FILTER_FORMAT, bitFilter);
            string restSuffix = version == null
                ? string.Format(ID_SUFFIX_FORMAT, id) + restSuffixArchiveQuery
                : string.Format(VERSIONS_SUFFIX_FORMAT, id, version) + restSuffixArchiveQuery;
            return ExecuteFileRequest(restSuffix, localPath);
        }

        public int DownloadAttachment(int id, int attachmentId, string localPath)
        {
            string restSuffix = GetAttachmentSuffix(attachmentId, id);
            return ExecuteFileRequest(restSuffix, localPath);
        }

        /// <summary>
        /// The parameters come in the reverse order of the format placeholders, so id fills {0} and
        /// attachmentId fills {1}.
        /// </summary>
        private string GetAttachmentSuffix(int attachmentId, int id)
        {
            return string.Format(ATTACHMENT_SUFFIX_FORMAT, id, attachmentId);
        }

        public int DownloadFile(int id, string remotePath, string localPath)
        {
            string restSuffix = string.Format(FILE_SUFFIX_FORMAT, id, remotePath);

            return ExecuteFileRequest(restSuffix, localPath);
        }

        public int DownloadFileFromStorage(int id, string remotePath, string localPath)
        {
            string restSuffix = string.Format(FILE_SUFFIX_FORMAT, id, remotePath);

            return ExecuteDownloadFileRequest(restSuffix, localPath, OCTET_STREAM_CONTENT_TYPE);
        }

        /// <summary>
        /// Both formats use only {0}, so the second id argument is ignored; the suffix becomes
        /// "/{id}/logical-storage/" or "/{id}/storage/".
        /// </summary>
        public int DownloadStorageAsZip(int id, string localPath, bool logicalStorage)
        {
            string restSuffix = string.Format(logicalStorage ? LOGICAL_STORAGE_SUFFIX_FORMAT : RES_FILE_UPLOAD_DNLD_SUFFIX_FORMAT, id, id);

            return ExecuteDownloadFileRequest(restSuffix, localPath, ZIP_CONTENT_TYPE);
        }

        /// <summary>
        /// Writes the file content into the caller's stream; the caller owns the stream and
        /// disposes it.
        /// </summary>
        public void DownloadFileFromStorage(int id, string remotePath, Stream stream)
        {
            string restSuffix = string.Format(FILE_SUFFIX_FORMAT, id, remotePath);

            ExecuteDownloadRequest(restSuffix, stream, OCTET_STREAM_CONTENT_TYPE);
        }

        public void DeleteFile(int id, string fileName)
        {
            string restSuffix = string.Format(FILE_SUFFIX_FORMAT, id, fileName);
            ExecuteDeleteFileRequest(restSuffix);
        }

        /// <summary>
        /// The attachment keeps the MemoryStream that received the downloaded bytes, so the caller
        /// owns that stream through attachment.Data.
        /// </summary>
        public BL.IAttachment DownloadAttachment(int id, int attachmentId)
        {
            string restSuffix = GetAttachmentSuffix(attachmentId, id);
            AttachmentResource attachment = new AttachmentResource
            {
                Data = new MemoryStream(),
                ID = attachmentId
            };

            ExecuteDownloadRequest(restSuffix, attachment.Data, ALL_CONTENT_TYPE);
            return attachment;
        }

        public void DownloadAttachment(int id, int attachmentId, Stream stream)
        {
            string restSuffix = GetAttachmentSuffix(attachmentId, id);
            ExecuteDownloadRequest(restSuffix, stream, ALL_CONTENT_TYPE);
        }

        public IEnumerable<BL.IAttachment> GetListAttachments(int id)
        {
            // The list lives under "/{id}/attachments/", and that path is fetched through a child
            // proxy rooted there.
            string listSuffix = HttpUtility.UrlPathEncode(string.Format(ATTACHMENT_SUFFIX_LIST_FORMAT, id));
            return GetResourcesBySuffix<AttachmentResource>(listSuffix, new BL.Api.Filter());
        }

        public string UploadAttachment(int id, BL.IAttachment attachment)
        {
            string listSuffix = HttpUtility.UrlPathEncode(string.Format(ATTACHMENT_SUFFIX_LIST_FORMAT, id));
            // The upload result must implement INamedEntity or the cast throws
            // InvalidCastException; the name the server returns is passed back to the caller.
            return ((BL.Api.INamedEntity)ExecuteUploadRequest(listSuffix, attachment)).Name;
        }

        public void UploadFileToStorage(int id, string fileToUploadPath)
        {
            string restSuffix = string.Format(LOGICAL_STORAGE_SUFFIX_FORMAT, id);
            // Goes through the private overload so that cancellation events are relayed for the
            // length of the upload.
            UploadFileToStorage(fileToUploadPath, restSuffix, ExecuteUploadFileToStorageRequest);
        }

        public void UploadPatchFile(int id, string fileToUploadPath, string lastModified)
        {
            string restSuffix = string.Format(UPLOAD_FILE_SUFFIX_FORMAT, id);

            // The last-modified value is passed on unchanged, and this path does not relay
            // cancellation events.
            ExecuteUploadPatchRequest(fileToUploadPath, restSuffix, lastModified);
        }

        public void UploadResourceFile(int id, string localFilePathToUpload)
        {
            string restSuffix = string.Format(RES_FILE_UPLOAD_DNLD_SUFFIX_FORMAT, id);
            UploadFileToStorage(localFilePathToUpload, restSuffix, ExecuteUploadFileToStorageRequest);
        }

        public int DownloadResourceFile(int id, string localPathToDownloadTo)
        {
            string restSuffix = string.Format(RES_FILE_UPLOAD_DNLD_SUFFIX_FORMAT, id);
            return ExecuteFileRequest(restSuffix, localPathToDownloadTo);
        }

        public List<Audit> GetResourceAudit(int id)
        {
            string restSuffix = string.Format(ID_AUDIT_SUFFIX_FORMAT, id);
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);

            // Reads every Audit descendant; each must have Time and User children. Time goes
            // through DateTime.Parse with the current culture, so a missing element or an
            // unparsable time throws.
            return GetResourceXDoc(HTTP_GET, string.Empty, request).Root
            .Descendants("Audit")
            .Select(a => new Audit
            {
                Modified = DateTime.Parse(a.Element("Time").Value),
                ModifiedBy = a.Element("User").Value
            }).ToList();
        }

        public void UploadZipFileAndExtractInStorage(int id, string fileToUploadPath, bool logicalStorage)
        {
            // The same local zip goes to "/{id}/logical-storage/" or "/{id}/storage/", and the
            // server extracts it there.
            string restSuffix = string.Format(logicalStorage ? LOGICAL_STORAGE_SUFFIX_FORMAT : RES_FILE_UPLOAD_DNLD_SUFFIX_FORMAT, id);
            UploadFileToStorage(fileToUploadPath, restSuffix, ExecuteUploadZipFileAndExtractRequest);
        }

        private void UploadFileToStorage(string fileToUploadPath, string fileSuffix, Action<string, string> uploadFileMethod)
        {
            // The handler is attached only around the upload and detached in finally, so a failed
            // upload does not leave this proxy subscribed to RestProxy.CancelRequestAvailable.
            RestProxy.CancelRequestAvailable += OnCancelOperationAvailable;
            try
            {
                // The delegate takes the local file path first and the URL suffix second.
                uploadFileMethod.Invoke(fileToUploadPath, fileSuffix);
            }
            finally
            {
                RestProxy.CancelRequestAvailable -= OnCancelOperationAvailable;
            }
        }
        private void OnCancelOperationAvailable(object sender, PC.BL.EventArguments.CancelableEventArgs e)
        {
            // Without subscribers the relayed event is dropped.
            if (CancelOperationAvailable != null)
            {
                CancelOperationAvailable(sender, e);
            }
        }

        public void ExecuteCommand(int id, string command, IRestResource commandRequest, IRestResource commandResponse)
        {
            _logger.Entry("ExecuteCommand");

            // The command is appended to "/{id}", as built in CreateCommandResourceRequest.
            HttpWebRequest request = CreateCommandResourceRequest(XML_CONTENT_TYPE, id, command);
            ExecuteCommand(command, commandRequest, request, commandResponse);

            _logger.Exit("ExecuteCommand");
        }

        public string ExecuteJsonCommand(string restSuffix, string body)
        {
            _logger.Entry("ExecuteJsonCommand");

            // Both the content type and the accepted type are JSON, and the raw response text is
            // returned without parsing.
            HttpWebRequest request = CreateCommandResourceRequest(JSON_CONTENT_TYPE, restSuffix, JSON_CONTENT_TYPE);
            string response = ExecuteJsonRequest(request, body);

            _logger.Exit("ExecuteJsonCommand");
            return response;
        }

        public string ExecuteCustomCommand(string restPrefix, string restSuffix, string command, string body)
        {
            _logger.Entry("ExecuteCustomCommand");

            // Unlike the id-based command, both a prefix and a suffix are supplied, and the
            // response is returned as a string.
            HttpWebRequest request = CreateCommandResourceRequest(XML_CONTENT_TYPE, restPrefix, restSuffix, XML_CONTENT_TYPE);
            string response = ExecuteCustomRequest(request, command, body);

            _logger.Exit("ExecuteCustomCommand");
            return response;
        }

        public BL.Locking.LockStatus GetLockStatus(int id)
        {
            string restSuffix = string.Format(LOCK_SUFFIX_FORMAT, id);
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);

            using (var response = ExecuteRequest(HTTP_GET, string.Empty, request))
            {
                using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(LockStatusEntity));
                    LockStatusEntity lockObject = serializer.Deserialize(reader) as LockStatusEntity;
                    // The two enums are matched by member name through ToString and Enum.Parse, so
                    // a status name that BL.Locking.LockStatus lacks throws ArgumentException.
                    return (BL.Locking.LockStatus)Enum.Parse(typeof(BL.Locking.LockStatus), lockObject.LockStatus.ToString());
                }
            }
        }

        public TResource GetResource()
        {
            _logger.Entry("GetResource");

            // Targets the proxy's base URI itself with no suffix, and the response root must be an
            // Entity element.
            HttpWebRequest request = CreateRequest(ATOM_CONTENT_TYPE);
            TResource resource = GetResource(request);

            _logger.Exit("GetResource");
            return resource;
        }

        public TResource GetResource(int id)
        {
            _logger.Entry("GetResource");

            HttpWebRequest request = CreateResourceRequest(XML_CONTENT_TYPE, id);
            TResource resource = GetResource(request);

            _logger.Exit("GetResource");
            return resource;
        }

        public TResource GetResource(int id, int version)
        {
            _logger.Entry("GetResourceByVersion");

            // The suffix is "/{id}/versions/{version}", read with GET like the plain id lookup.
            string restSuffix = string.Format(VERSIONS_SUFFIX_FORMAT, id, version);
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            TResource resource = GetResource(request);

            _logger.Exit("GetResourceByVersion");
            return resource;
        }

        public IResourceList<TResource> GetResources(BL.Api.Filter filter, bool internalRest = false, string optionalQuery = "")
        {
            _logger.Entry("GetResources");

            // A null filter means no query text; otherwise the filter's ToString output is the
            // query appended to the paging suffix.
            string almQuery = (filter == null) ? string.Empty : filter.ToString();
            IResourceList<TResource> resources = GetResourcesByQuery(almQuery, internalRest, optionalQuery);

            _logger.Exit("GetResources");
            return resources;
        }

        public IResourceList<TResource> GetResourcesByQuery(string almQuery, bool internalRest = false, string optionalQuery = "")
        {
            _logger.Entry("GetResourcesByQuery");

            // A null query is treated as empty so the encoding step later gets a string.
            almQuery = almQuery ?? string.Empty;

            // The server's start-index is 1-based.
            int startIndex = 1;

            IResourceList<TResource> resources = new ResourceList<TResource>();

            while (true)
            {
                // totalRecords from each page is ignored; the loop stops on page size alone, which
                // also covers a server that does not report TotalResults.
                IResourceList<TResource> page =
                    GetResources(almQuery, PAGE_SIZE, startIndex, out int totalRecords, internalRest, optionalQuery);

                if (page.Count > 0)
                {
                    resources.AddRange(page);
                }

                // With 250 records the pages start at 1, 101 and 201, and the third page holds 50,
                // so the loop stops. With exactly 200 records a third request returns 0 and ends
                // the loop.
                if (page.Count < PAGE_SIZE)
                {
                    break;
                }

                startIndex += PAGE_SIZE;
            }

            _logger.Exit("GetResourcesByQuery");

            return resources;
        }

        /// <summary>
        /// Fetches one page only; totalRecords is TotalResults from the response when present, or
        /// the count on that page.
        /// </summary>
        public IResourceList<TResource> GetResources(BL.Api.Filter filter, int pageSize, int startIndex, out int totalRecords)
        {
            _logger.Entry("GetResourcesPage");

            string almQuery = (filter == null) ? string.Empty : filter.ToString();
            IResourceList<TResource> resources = GetResources(almQuery, pageSize, startIndex, out totalRecords);

            _logger.Exit("GetResourcesPage");
            return resources;
        }

        public IResourceList<TResource> GetResourcesAlmQuery(Dictionary<string, string> query, out int totalRecords)
        {
            _logger.Entry("GetResourcesAlmQuery");

            // Missing keys fall back to the default page size and to the first record.
            int pageSize = PAGE_SIZE;
            int startIndex = 1;
            StringBuilder optionalParams = new StringBuilder();
            if (query.ContainsKey("page-size"))
            {
                // A value that is not numeric makes int.Parse throw FormatException.
                pageSize = int.Parse(query["page-size"]);
            }
            if (query.ContainsKey("start-index"))
            {
                startIndex = int.Parse(query["start-index"]);
            }
            // The parameters are always added in the order query, fields, order-by, whatever order
            // the dictionary holds them in.
            if (query.ContainsKey("query"))
            {
                optionalParams.Append(string.Format("&query={0}", query["query"]));
            }
            if (query.ContainsKey("fields"))
            {
                optionalParams.Append(string.Format("&fields={0}", query["fields"]));
            }
            if (query.ContainsKey("order-by"))
            {
                optionalParams.Append(string.Format("&order-by={0}", query["order-by"]));
            }

            // The assembled parameters take the place of the query text and are path-encoded with
            // it; only one page is fetched.
            IResourceList<TResource> resources = GetResources(optionalParams.ToString(), pageSize, startIndex, out totalRecords);

            _logger.Exit("GetResourcesAlmQuery");

            return resources;
        }

        private IResourceList<TResource> GetResources(string almQuery, int pageSize, int startIndex,
            out int totalRecords, bool internalRest = false, string optionalQuery = "")
        {
            _logger.Entry("GetResources");

            // Page size 100, start 101 and query "&query={x}" give
            // "?page-size=100&start-index=101" followed by the encoded query. UrlPathEncode leaves
            // "&" and "=" in place, so the query must already start with "&" to form a valid
            // parameter.
            string restSuffix = string.Format("?page-size={0}&start-index={1}", pageSize, startIndex) + HttpUtility.UrlPathEncode(almQuery);

            if (!string.IsNullOrEmpty(optionalQuery))
            {
                // optionalQuery is appended as given, without encoding, after its own "&".
                restSuffix += "&" + optionalQuery;
            }

            HttpWebRequest request = null;

            // internalRest chooses between the two inherited request builders; the suffix is the
            // same for both.
            if (!internalRest)
            {
                request = CreateRequest(ATOM_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            }
            else
            {
                request = CreateInternalRestRequest(ATOM_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            }

            IResourceList<TResource> resources = GetResources(request, out totalRecords);

            _logger.Exit("GetResources");
            return resources;
        }

        public IResourceList<TResource> GetResourcesByIds(IList<int> ids)
        {
            NameValueCollection query = new NameValueCollection();

            // AddIdsQuery fills the query collection, and the result is fetched through every page
            // of GetResources.
            BL.Api.Filter.AddIdsQuery(ids, query);

            BL.Api.Filter filter = new BL.Api.Filter
            {
                Query = query
            };

            return GetResources(filter);
        }

        public IResourceList<GResource> GetResourcesBySuffix<GResource>(string suffix, BL.Api.Filter filter)
            where GResource : class, IRestResource, new()
        {
            _logger.Entry("GetResourcesBySuffix");

            // The child proxy's collection URI is this proxy's URI plus the suffix, so the filter
            // applies to the nested collection.
            var proxy = CreateResourceProxyBySuffix<GResource>(suffix);

            IResourceList<GResource> res = proxy.GetResources(filter);
            _logger.Exit("GetResourcesBySuffix");

            return res;
        }

        public TResource Lock(int id)
        {
            // POST locks and DELETE on the same "/{id}/lock" suffix unlocks; the lock response is
            // parsed as the resource itself.
            string restSuffix = string.Format(LOCK_SUFFIX_FORMAT, id);
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);

            return GetResource(HTTP_POST, string.Empty, request);
        }

        public void UndoCheckOut(int id)
        {
            string restSuffix = string.Format(VERSIONS_SUFFIX_FORMAT, id, "undo-check-out");

            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            using (ExecuteRequest(HTTP_POST, string.Empty, request))
            {

            }
        }

        public void UnLock(int id)
        {
            string restSuffix = string.Format(LOCK_SUFFIX_FORMAT, id);
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);

            using (ExecuteRequest(HTTP_DELETE, string.Empty, request))
            {
            }
        }

        public void Update(IResourceList<TResource> resources)
        {
            _logger.Entry("UpdateCollection");

            // The collection content type targets the base URI, so ids travel inside each
            // serialized entity.
            HttpWebRequest request = CreateRequest(XML_COLLECTION_CONTENT_TYPE);

            string body = ResourceProxy<TResource>.Serialize(resources, Serializers.Operation.Update, true);

            using (ExecuteRequest(HTTP_PUT, body, request))
            {

            }

            _logger.Exit("UpdateCollection");
        }

        public void Update(int id, TResource resource)
        {
            _logger.Entry("Update");

            // Replaces one resource at "/{id}"; the response is discarded, so the caller's object
            // is not refreshed.
            HttpWebRequest request = CreateResourceRequest(XML_CONTENT_TYPE, id);
            string body = Serialize(resource, Serializers.Operation.Update);

            using (ExecuteRequest(HTTP_PUT, body, request))
            {
            }

            _logger.Exit("Update");
        }

        public void Copy(int[] id, int entityIdTarget)
        {
            _logger.Entry("Copy");

            // Posts to "/copy" on the base URI; the body is built from the source ids and the
            // target entity id.
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, "/copy", XML_CONTENT_TYPE);
            string body = Serialize(id, entityIdTarget);

            using (ExecuteRequest(HTTP_POST, body, request))
            {
            }

            _logger.Exit("Copy");
        }

        private HttpWebRequest CreateCommandResourceRequest(string contentType, int id, string command)
        {
            string restSuffix = string.Format(ID_SUFFIX_FORMAT, id);
            // A command that starts with "/" is appended as is, otherwise a "/" is added: id 5
            // with "run" gives "/5/run", with "/run?x=1" gives "/5/run?x=1".
            restSuffix += command.StartsWith("/") ? command : string.Format(ID_SUFFIX_FORMAT, command);

            return CreateRequest(contentType, restSuffix, XML_CONTENT_TYPE);
        }

        private IResourceProxy<GResource> CreateResourceProxyBySuffix<GResource>(string suffix)
                                where GResource : class, IRestResource, new()
        {
            // Only the URI is set on the new settings; every other setting keeps its default
            // rather than this proxy's value.
            var settings = new RestProxySettings();
            // Plain string concatenation, so the suffix must start with "/" unless the base URI
            // ends with one.
            Uri uri = new Uri(Settings.Uri + suffix);

            settings.Uri = uri;
            return new ResourceProxy<GResource>(settings);
        }

        private HttpWebRequest CreateResourceRequest(string contentType, int id)
        {
            string restSuffix = string.Format(ID_SUFFIX_FORMAT, id);
            return CreateRequest(contentType, restSuffix, XML_CONTENT_TYPE);
        }

        private TResource GetResource(HttpWebRequest request)
        {
            return GetResource(HTTP_GET, string.Empty, request);
        }

        private TResource GetResource(string httpMethod, string body, HttpWebRequest request)
        {
            // The document root must be an Entity element; if it is missing, EntityFromFields gets
            // null and throws NullReferenceException.
            Entity entity = EntityFromFields(GetResourceXDoc(httpMethod, body, request).Element("Entity"));

            TResource resource = new TResource();
            resource.UpdateEntity(entity);

            return resource;
        }

        private IResourceList<TResource> GetResources(HttpWebRequest request, out int totalRecords, string httpMetod = "GET", string body = "")
        {

            // The body defaults to empty and the method to GET; Create passes POST with the
            // serialized collection.
            XDocument xdoc = GetResourceXDoc(httpMetod, body, request);
            QCEntities entities;
            try
            {
                // ToEntities is lazy, so ToArray here forces the whole parse inside the try, and
                // any XML shape error becomes a RestCommonException naming the resource type.
                entities = new QCEntities { Entity = ToEntities(xdoc).ToArray() };
                // TotalResults on the Entities root wins; without it the count of parsed entities
                // is used, so 42 entities with no attribute give 42.
                totalRecords = xdoc.Element("Entities") != null && xdoc.Element("Entities").Attribute("TotalResults") != null ? int.Parse(xdoc.Element("Entities").Attribute("TotalResults").Value) : entities.Entity.Length;
            }
            catch (Exception e)
            {
                throw new Exceptions.RestCommonException(string.Format("Failed deserializing entities of type {0}", typeof(TResource).Name), e);
            }

            IResourceList<TResource> resources = new ResourceList<TResource>();

            if (entities.Entity != null)
            {
                foreach (Entity entity in entities.Entity)
                {
                    TResource resource = new TResource();
                    resource.UpdateEntity(entity);

                    resources.Add(resource);
                }
            }

            return resources;
        }

        private XDocument GetResourceXDoc(string httpMethod, string body, HttpWebRequest request)
        {
            string requestUri = request.RequestUri.ToString();
            XDocument doc = null;
            // A missing UseCache setting counts as "true", and the comparison ignores case.
            var useCache = ConfigurationManager.AppSettings["UseCache"] ?? "true";
            // Cached reads happen only inside a web request and only for GET, so POST results such
            // as Create or Lock are always fetched.
            if (HttpContext.Current != null && httpMethod == HTTP_GET && useCache.ToLower().Equals("true"))
            {
                doc = HttpContext.Current.Items[requestUri] as XDocument;
            }

            if (doc == null)
            {
                using (var response = ExecuteRequest(httpMethod, body, request))
                {
                    // The reply is buffered whole before the response is disposed.
                    doc = XDocument.Load(response.GetResponseStream());

                    if (_logger.IsDebugEnabled())
                    {
                        _logger.Debug(doc);
                    }

                    // Storing does not check UseCache, so GET responses are cached for the rest of
                    // the web request even when reading is off; a cache hit returns the same
                    // XDocument instance as before.
                    if (HttpContext.Current != null && httpMethod == HTTP_GET)
                    {
                        HttpContext.Current.Items[requestUri] = doc;
                    }
                }
            }
            return doc;
        }

        private static IEnumerable<Entity> ToEntities(XContainer element)
        {
            // Only Entity children of Entities directly under the given container are read, so the
            // root document's Entities element is required.
            foreach (XElement entityElement in element.Elements("Entities").Elements("Entity"))
            {
                Entity entity = EntityFromFields(entityElement);

                XElement relatedEntitiesElement = entityElement.Element("RelatedEntities");
                if (relatedEntitiesElement != null)
                {
                    // Each Relation needs an Alias attribute and one Entity child; without them
                    // the code throws NullReferenceException.
                    entity.RelatedEntities = relatedEntitiesElement
                        .Elements("Relation")
                        .Select(e => new Relation
                        {
                            Alias = e.Attribute("Alias").Value,
                            Entity = EntityFromFields(e.Element("Entity"))
                        })
                        .ToArray();
                }

                yield return entity;
            }
        }

        private static Entity EntityFromFields(XElement entElement)
        {
            // A missing Type attribute gives an empty string, but Fields is required, and each
            // Field must carry a Name attribute.
            return new Entity
            {
                Type = entElement.Attribute("Type") != null ? entElement.Attribute("Type").Value : "",
                Fields = entElement.Element("Fields")
                    .Elements("Field")
                    .Select(f => new EntityField
                    {
                        Name = f.Attribute("Name").Value,
                        Value = f.Elements("Value").Select(v => v.Value).ToArray(),
                        ReferenceValue = GetReferenceValue(f)

                    })
                    .ToArray()
            };
        }

        private static string[] GetReferenceValue(XElement fieldElement)
        {
            try
            {
                // A field with no Value children gets null rather than an empty array.
                if (!fieldElement.Elements("Value").Any())
                {
                    return null;
                }
                List<string> references = new List<string>();
                // Values without a ReferenceValue attribute are skipped, so the result can be
                // shorter than Value: values "a" (reference "x") and "b" (none) give ["x"].
                foreach (XElement valueElm in fieldElement.Elements("Value"))
                {
                    XAttribute refAttribute = valueElm.Attribute("ReferenceValue");
                    if (refAttribute != null)
                    {
                        references.Add(refAttribute.Value);
                    }
                }
                return references.ToArray();
            }
            catch (Exception e)
            {
                // Failures are logged and turned into null, so a bad reference never stops the
                // parse of the entity.
                _logger.Error("Error during GetReferenceValue" + e.Message);
                return null;
            }
        }

        private static string Serialize(IEnumerable<TResource> resources, Serializers.Operation operation, bool includeId)
        {
            StringBuilder builder = new StringBuilder();

            foreach (TResource resource in resources)
            {
                // Each resource is serialized on its own and the XML fragments are concatenated in
                // enumeration order.
                builder.Append(Serialize(resource, operation, includeId));
            }

            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration declaration = xmlDoc.CreateXmlDeclaration("1.0", "", "");
            xmlDoc.AppendChild(declaration);

            XmlElement entitiesElement = xmlDoc.CreateElement("Entities");
            // Assigning InnerXml parses the joined fragments, so malformed output from any single
            // resource throws XmlException here.
            entitiesElement.InnerXml = builder.ToString();

            xmlDoc.AppendChild(entitiesElement);

            // The result is an XML 1.0 declaration followed by one Entities root holding every
            // serialized resource.
            return xmlDoc.OuterXml;
        }

        private static void GetAlmRestPageSize(out int value)
        {
            // This fixed value is the page size used by every paged read in this class.
            value = 100;
        }
    }
}
