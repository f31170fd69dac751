using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.EventArguments;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Rest.Authentication;
using IXVEVO.PC.Rest.Common;
using IXVEVO.PC.Rest.Configuration;
using IXVEVO.PC.Rest.Exceptions;
using IXVEVO.PC.Rest.Serializers;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The HTTP core of every REST proxy: builds the request URIs from the settings and the
    /// AppContext, adds the authentication of the configured provider (section "RestSettings",
    /// attribute authenticationProvider: "SSO" mints a token per request, anything else sends the
    /// token of the logged-in user), runs the requests, serializes bodies and turns server errors
    /// into the exceptions RestExceptionsRegistrar names.
    /// </summary>
    public class AuthenticatedProxy
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthenticatedProxy));

        public const string XML_CONTENT_TYPE = "application/xml";
        public const string XML_COLLECTION_CONTENT_TYPE = "application/xml";
        public const string ATOM_CONTENT_TYPE = "application/atom+xml";
        public const string JSON_CONTENT_TYPE = "application/json";
        public const string OCTET_STREAM_CONTENT_TYPE = "application/octet-stream";
        public const string ZIP_CONTENT_TYPE = "application/zip";
        public const string ALL_CONTENT_TYPE = "*/*";

        public const string HTTP_GET = "GET";
        public const string HTTP_POST = "POST";
        public const string HTTP_PUT = "PUT";
        public const string HTTP_DELETE = "DELETE";

        /// <summary>
        /// The REST root under the server prefix, e.g. "http://host:8080/qcbin" + "/rest/".
        /// </summary>
        public const string PCQC_URI_REST_SUFFIX = "/rest/";

        /// <summary>
        /// The internal REST root, right under the REST root.
        /// </summary>
        public const string PCQC_URI_INTERNAL_REST = "internal/";

        public const string PCQC_DOMAIN_PARAM_NAME = "domain";
        public const string PCQC_PROJECT_PARAM_NAME = "project";
        public const string PCQC_DOMAIN_PROJECT_TEMPLATE = "domains/{" + PCQC_DOMAIN_PARAM_NAME + "}/projects/{" + PCQC_PROJECT_PARAM_NAME + "}";

        /// <summary>
        /// The server error id of an entity that does not exist.
        /// </summary>
        public const string ENTITY_NOT_FOUND_ERROR_ID = "entity-not-found";

        private const string REST_SETTINGS_SECTION = "RestSettings";
        private const string SSO_PROVIDER_NAME = "SSO";
        private const string FILE_NAME_HEADER = "Slug";
        private const string LAST_MODIFIED_HEADER = "Last-Modified";

        private static readonly RestExceptionsRegistrar _exceptionsRegistrar = CreateExceptionsRegistrar();
        private static IAuthenticationProvider _authenticationProvider;

        public AuthenticatedProxy(RestProxySettings settings)
        {
            Init(settings);
        }

        public RestProxySettings Settings { get; protected set; }

        /// <summary>
        /// The server errors known by id and by HTTP status.
        /// </summary>
        public static RestExceptionsRegistrar ExceptionsRegistrar
        {
            get { return _exceptionsRegistrar; }
        }

        /// <summary>
        /// The provider that adds the authentication to each request; read once from the
        /// "RestSettings" section.
        /// </summary>
        public static IAuthenticationProvider AuthenticationProvider
        {
            get
            {
                if (_authenticationProvider == null)
                {
                    RestSettings restSettings = ConfigurationManager.GetSection(REST_SETTINGS_SECTION) as RestSettings;
                    bool useSso = restSettings != null && string.Equals(restSettings.AuthenticationProvider, SSO_PROVIDER_NAME, StringComparison.OrdinalIgnoreCase);
                    _authenticationProvider = useSso ? (IAuthenticationProvider)new SSOAuthenticationProvider() : new BasicAuthenticationProvider();
                }
                return _authenticationProvider;
            }
        }

        public virtual void Init(RestProxySettings settings)
        {
            Settings = settings ?? new RestProxySettings();
            if (Settings.Uri == null)
            {
                Settings.Uri = new Uri(BuildBaseUri(Settings));
            }
        }

        /// <summary>
        /// UriPrefix + "/rest/" [+ "domains/{D}/projects/{P}"] [+ "/" + UriSuffix] of the active
        /// AppContext.
        /// </summary>
        private static string BuildBaseUri(RestProxySettings settings)
        {
            RestProxy.AssertActiveAppContext();
            AppContext appContext = AppContext.Current;

            string uri = appContext.UriPrefix.TrimEnd('/') + PCQC_URI_REST_SUFFIX;
            if (!settings.ExcludeUriPrefix)
            {
                uri += PCQC_DOMAIN_PROJECT_TEMPLATE
                    .Replace("{" + PCQC_DOMAIN_PARAM_NAME + "}", Uri.EscapeDataString(appContext.Domain ?? string.Empty))
                    .Replace("{" + PCQC_PROJECT_PARAM_NAME + "}", Uri.EscapeDataString(appContext.Project ?? string.Empty));
            }
            return JoinUri(uri, settings.UriSuffix);
        }

        /// <summary>
        /// Appends a suffix to a base address: a query ("?..") as it is, a path with exactly one
        /// "/" between the two.
        /// </summary>
        public static string JoinUri(string baseUri, string suffix)
        {
            if (string.IsNullOrEmpty(suffix))
            {
                return baseUri;
            }
            if (suffix.StartsWith("?"))
            {
                return baseUri + suffix;
            }
            return baseUri.TrimEnd('/') + "/" + suffix.TrimStart('/');
        }

        #region Request building

        /// <summary>
        /// A request with no authentication, for the login calls. It carries a cookie container so
        /// that the response cookies are read and request cookies can be added.
        /// </summary>
        protected HttpWebRequest BaseCreateRequest(Uri uri)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = new CookieContainer();
            request.KeepAlive = false;

            ExternalProxySettings proxySettings = Settings != null ? Settings.OutgoingExternalProxySettings : null;
            if (proxySettings != null)
            {
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = proxySettings.ProxyNetworkCredential;
                request.Proxy = proxy;
            }
            return request;
        }

        protected HttpWebRequest CreateRequest(Uri uri, string contentType, string acceptType)
        {
            HttpWebRequest request = BaseCreateRequest(uri);
            request.ContentType = contentType;
            request.Accept = acceptType;

            RestProxy.AssertActiveAppContext();
            AuthenticationProvider.UpdateRequest(request);
            return request;
        }

        protected HttpWebRequest CreateRequest(string contentType)
        {
            return CreateRequest(Settings.Uri, contentType, contentType);
        }

        protected HttpWebRequest CreateRequest(string contentType, string restSuffix, string acceptType)
        {
            return CreateRequest(new Uri(JoinUri(Settings.Uri.ToString(), restSuffix)), contentType, acceptType);
        }

        /// <summary>
        /// The same request against the internal REST root: ".../rest/internal/..." instead of
        /// ".../rest/...".
        /// </summary>
        protected HttpWebRequest CreateInternalRestRequest(string contentType, string restSuffix, string acceptType)
        {
            string uri = JoinUri(Settings.Uri.ToString(), restSuffix);
            int pos = uri.IndexOf(PCQC_URI_REST_SUFFIX, StringComparison.Ordinal);
            if (pos >= 0)
            {
                int end = pos + PCQC_URI_REST_SUFFIX.Length;
                uri = uri.Substring(0, end) + PCQC_URI_INTERNAL_REST + uri.Substring(end);
            }
            return CreateRequest(new Uri(uri), contentType, acceptType);
        }

        protected HttpWebRequest CreateInternalRestRequest(string contentType, Uri uri, string acceptType)
        {
            return CreateRequest(uri, contentType, acceptType);
        }

        protected HttpWebRequest CreateCommandResourceRequest(string contentType, string restSuffix, string acceptType)
        {
            return CreateRequest(contentType, restSuffix, acceptType);
        }

        protected HttpWebRequest CreateCommandResourceRequest(string contentType, string restPrefix, string restSuffix, string acceptType)
        {
            return CreateRequest(new Uri(JoinUri(JoinUri(Settings.Uri.ToString(), restPrefix), restSuffix)), contentType, acceptType);
        }

        #endregion

        #region Request execution

        /// <summary>
        /// Sends the request with the body (UTF-8, none when empty) and returns the response. A
        /// server error is thrown as the exception the registrar makes of it.
        /// </summary>
        protected HttpWebResponse ExecuteRequest(string httpMethod, string body, HttpWebRequest request)
        {
            request.Method = httpMethod;
            try
            {
                if (!string.IsNullOrEmpty(body))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentLength = bytes.Length;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(bytes, 0, bytes.Length);
                    }
                }
                else if (httpMethod == HTTP_POST || httpMethod == HTTP_PUT)
                {
                    request.ContentLength = 0;
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                throw CreateException(e, request);
            }
        }

        private static PCRemoteException CreateException(WebException e, HttpWebRequest request)
        {
            _logger.Error("REST request failed. " + RestExceptionsRegistrar.CreateRequestInformation(request), e);
            HttpWebResponse response = e.Response as HttpWebResponse;
            HttpStatusCode? statusCode = response != null ? response.StatusCode : (HttpStatusCode?)null;

            PCRemoteException exception = ExceptionsRegistrar.CreateExceptionFromWebException(e);
            if (statusCode.HasValue && exception.StatusCode == 0)
            {
                exception.StatusCode = statusCode.Value;
            }
            return exception;
        }

        /// <summary>
        /// Sends the body to the request and reads the response as text.
        /// </summary>
        private string ExecuteTextRequest(string httpMethod, HttpWebRequest request, string body)
        {
            using (HttpWebResponse response = ExecuteRequest(httpMethod, body, request))
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected string ExecuteJsonRequest(HttpWebRequest request, string body)
        {
            return ExecuteTextRequest(HTTP_POST, request, body);
        }

        /// <summary>
        /// command is the HTTP method the request is sent with.
        /// </summary>
        protected string ExecuteCustomRequest(HttpWebRequest request, string command, string body)
        {
            return ExecuteTextRequest(command, request, body);
        }

        /// <summary>
        /// Downloads the resource under the suffix into a local file and returns its size.
        /// </summary>
        protected int ExecuteFileRequest(string restSuffix, string localPath)
        {
            return ExecuteDownloadFileRequest(restSuffix, localPath, ALL_CONTENT_TYPE);
        }

        protected int ExecuteDownloadFileRequest(string restSuffix, string localPath, string acceptType)
        {
            using (FileStream file = new FileStream(localPath, FileMode.Create, FileAccess.Write))
            {
                ExecuteDownloadRequest(restSuffix, file, acceptType);
                return (int)file.Length;
            }
        }

        protected void ExecuteDownloadRequest(string restSuffix, Stream stream, string acceptType)
        {
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, acceptType);
            using (HttpWebResponse response = ExecuteRequest(HTTP_GET, string.Empty, request))
            using (Stream responseStream = response.GetResponseStream())
            {
                responseStream.CopyTo(stream);
            }
        }

        protected void ExecuteDeleteFileRequest(string restSuffix)
        {
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            using (ExecuteRequest(HTTP_DELETE, string.Empty, request))
            {
            }
        }

        /// <summary>
        /// Posts the attachment's data under its name (header Slug) to the attachment list and
        /// returns the attachment the server made of it.
        /// </summary>
        protected object ExecuteUploadRequest(string restSuffix, IAttachment attachment)
        {
            HttpWebRequest request = CreateRequest(OCTET_STREAM_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            request.Headers[FILE_NAME_HEADER] = Uri.EscapeDataString(attachment.Name);

            Stream data = attachment.Data ?? new MemoryStream();
            if (data.CanSeek)
            {
                data.Position = 0;
            }
            using (HttpWebResponse response = ExecuteUpload(HTTP_POST, request, data))
            {
                AttachmentResource result = new AttachmentResource();
                result.UpdateEntity(ReadEntity(response.GetResponseStream()));
                return result;
            }
        }

        /// <summary>
        /// Puts the file into the storage folder under the suffix, under its own name.
        /// </summary>
        protected void ExecuteUploadFileToStorageRequest(string fileToUploadPath, string restSuffix)
        {
            string uri = JoinUri(JoinUri(Settings.Uri.ToString(), restSuffix), Uri.EscapeDataString(Path.GetFileName(fileToUploadPath)));
            HttpWebRequest request = CreateRequest(new Uri(uri), OCTET_STREAM_CONTENT_TYPE, XML_CONTENT_TYPE);
            UploadFile(HTTP_PUT, request, fileToUploadPath);
        }

        /// <summary>
        /// Posts a zip to the storage folder under the suffix, which the server extracts there.
        /// </summary>
        protected void ExecuteUploadZipFileAndExtractRequest(string fileToUploadPath, string restSuffix)
        {
            HttpWebRequest request = CreateRequest(ZIP_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            UploadFile(HTTP_POST, request, fileToUploadPath);
        }

        /// <summary>
        /// Posts a patch file under its name (header Slug) with the time it was last modified
        /// (header Last-Modified, as given).
        /// </summary>
        protected void ExecuteUploadPatchRequest(string fileToUploadPath, string restSuffix, string lastModified)
        {
            HttpWebRequest request = CreateRequest(OCTET_STREAM_CONTENT_TYPE, restSuffix, XML_CONTENT_TYPE);
            request.Headers[FILE_NAME_HEADER] = Uri.EscapeDataString(Path.GetFileName(fileToUploadPath));
            if (lastModified != null)
            {
                request.Headers[LAST_MODIFIED_HEADER] = lastModified;
            }
            UploadFile(HTTP_POST, request, fileToUploadPath);
        }

        private void UploadFile(string httpMethod, HttpWebRequest request, string fileToUploadPath)
        {
            using (FileStream file = new FileStream(fileToUploadPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (ExecuteUpload(httpMethod, request, file))
            {
            }
        }

        /// <summary>
        /// Streams the data as the request body. Before sending, the request is offered for
        /// cancelling through RestProxy.CancelRequestAvailable.
        /// </summary>
        private HttpWebResponse ExecuteUpload(string httpMethod, HttpWebRequest request, Stream data)
        {
            request.Method = httpMethod;
            RestProxy.RaiseCancelRequestAvailable(this, new CancelableEventArgs(new CancelRequestHandler(request)));
            try
            {
                if (data.CanSeek)
                {
                    request.ContentLength = data.Length - data.Position;
                }
                else
                {
                    request.SendChunked = true;
                }
                using (Stream requestStream = request.GetRequestStream())
                {
                    data.CopyTo(requestStream);
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                throw CreateException(e, request);
            }
        }

        /// <summary>
        /// Runs a command of the collection: "copy" or "/all-groups/copy" is posted to
        /// "&lt;base&gt;/copy" and "&lt;base&gt;/all-groups/copy".
        /// </summary>
        public void ExecuteCommand(string command, IRestResource commandRequest, IRestResource commandResponse)
        {
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, "/" + command.TrimStart('/'), XML_CONTENT_TYPE);
            ExecuteCommand(command, commandRequest, request, commandResponse);
        }

        /// <summary>
        /// Posts the request entity (its set fields) and fills the response resource from the
        /// entity the server answers with; an empty answer leaves it as it is.
        /// </summary>
        protected void ExecuteCommand(string command, IRestResource commandRequest, HttpWebRequest request, IRestResource commandResponse)
        {
            _logger.Debug("Executing the command " + command);
            string body = commandRequest == null ? string.Empty : Serialize(commandRequest, Operation.Update);

            using (HttpWebResponse response = ExecuteRequest(HTTP_POST, body, request))
            {
                MemoryStream content = new MemoryStream();
                response.GetResponseStream().CopyTo(content);
                if (commandResponse != null && content.Length > 0)
                {
                    content.Position = 0;
                    commandResponse.UpdateEntity(ReadEntity(content));
                }
            }
        }

        /// <summary>
        /// Reads an &lt;Entity&gt; document. A ReferenceValue attribute of a value stands in
        /// EntityField.ReferenceValue.
        /// </summary>
        protected static Entity ReadEntity(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            Entity entity;
            using (XmlNodeReader reader = new XmlNodeReader(document))
            {
                entity = (Entity)new XmlSerializer(typeof(Entity)).Deserialize(reader);
            }

            XmlNodeList fieldNodes = document.SelectNodes("/Entity/Fields/Field");
            for (int i = 0; entity.Fields != null && i < entity.Fields.Length && i < fieldNodes.Count; i++)
            {
                XmlNodeList references = fieldNodes[i].SelectNodes("Value/@ReferenceValue");
                if (references.Count > 0)
                {
                    string[] referenceValues = new string[references.Count];
                    for (int j = 0; j < references.Count; j++)
                    {
                        referenceValues[j] = references[j].Value;
                    }
                    entity.Fields[i].ReferenceValue = referenceValues;
                }
            }
            return entity;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// An object as its XmlSerializer document, with no XML declaration and no namespaces.
        /// </summary>
        protected string Serialize(object value)
        {
            XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add(string.Empty, string.Empty);
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value, noNamespaces);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A resource as an &lt;Entity&gt; for the operation (see XMLEntitySerializer).
        /// </summary>
        protected static string Serialize(IRestResource resource, Operation operation, bool includeId = false)
        {
            return new XMLEntitySerializer().SerializeToString(resource, operation, includeId);
        }

        /// <summary>
        /// The body of a copy: the ids to copy and the entity they are copied to, as the fields
        /// "source-ids" (one value per id) and "target-id".
        /// </summary>
        protected string Serialize(int[] ids, int entityIdTarget)
        {
            Entity entity = new Entity
            {
                Type = Operation.Copy.ToString().ToLowerInvariant(),
                Fields = new[]
                {
                    new EntityField { Name = "source-ids", Value = Array.ConvertAll(ids, id => id.ToString()) },
                    new EntityField { Name = "target-id", Value = new[] { entityIdTarget.ToString() } }
                }
            };
            return Serialize(entity);
        }

        #endregion

        /// <summary>
        /// The value of a cookie among the Set-Cookie headers of a response, or null.
        /// </summary>
        protected static string GetCookieValue(WebHeaderCollection headers, string cookieName)
        {
            string[] setCookies = headers.GetValues("Set-Cookie");
            if (setCookies == null)
            {
                return null;
            }

            string prefix = cookieName + "=";
            foreach (string setCookie in setCookies)
            {
                foreach (string part in setCookie.Split(';', ','))
                {
                    string pair = part.Trim();
                    if (pair.StartsWith(prefix, StringComparison.Ordinal))
                    {
                        return pair.Substring(prefix.Length);
                    }
                }
            }
            return null;
        }

        private static RestExceptionsRegistrar CreateExceptionsRegistrar()
        {
            RestExceptionsRegistrar registrar = new RestExceptionsRegistrar();
            registrar.RegisterException(ENTITY_NOT_FOUND_ERROR_ID, typeof(EntityNotFoundException));
            registrar.RegisterException("entity-checked-out", typeof(CheckOutFailureException));
            registrar.RegisterException("entity-not-checked-out", typeof(CheckInFailureException));
            registrar.RegisterException("undo-check-out-failed", typeof(UndoCheckOutFailureException));
            registrar.RegisterException("entity-locked", typeof(LockFailureException));
            registrar.RegisterExceptionByCode(typeof(AuthenticationException));
            registrar.RegisterExceptionByCode(typeof(EntityNotFoundException));
            registrar.RegisterExceptionByCode(typeof(ForbiddenException));
            registrar.RegisterExceptionByCode(typeof(ProxyAuthenticationRequiredException));
            return registrar;
        }
    }
}
