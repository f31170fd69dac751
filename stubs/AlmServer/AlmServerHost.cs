// Stand-in for the ALM server (see Program.cs): the HTTP side. It listens on 127.0.0.1, and
// answers the REST paths the client (part 044) uses from the Store, computing each answer from
// the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.Security.SSO;

namespace AlmServer
{
    /// <summary>
    /// A server error: the status and, where the server explains it, a QCRestException body with
    /// the error id; without an id the body is plain text.
    /// </summary>
    public class HttpError : Exception
    {
        public HttpError(HttpStatusCode status, string id, string title) : base(title)
        {
            Status = status;
            Id = id;
        }

        public HttpStatusCode Status { get; private set; }
        public string Id { get; private set; }
        /// <summary>Exception properties sent with the error (name to value).</summary>
        public Dictionary<string, string> Properties = new Dictionary<string, string>();
    }

    public partial class AlmServerHost : IDisposable
    {
        public const string LWSSO_COOKIE = "LWSSO_COOKIE_KEY";
        public const string ENTITY_NOT_FOUND = "entity-not-found";
        private const string XML = "application/xml";

        /// <summary>The collections an entity holds of its own (reached as type/id/collection).</summary>
        private static readonly HashSet<string> NestedCollections = new HashSet<string>
        {
            "load-test-demands", "load-test-groups-data", "assets-relations", "reservation-demands", "repository-items"
        };

        private readonly HttpListener _listener = new HttpListener();
        private Thread _thread;

        public AlmServerHost(Store store, int port, string root = "qcbin")
        {
            Store = store;
            Port = port;
            Root = root;
        }

        public Store Store { get; private set; }
        public int Port { get; private set; }
        public string Root { get; private set; }

        /// <summary>The address clients use as their UriPrefix.</summary>
        public string UriPrefix
        {
            get { return string.Format("http://127.0.0.1:{0}/{1}", Port, Root); }
        }

        /// <summary>A TCP port on 127.0.0.1 that is free now.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "AlmServer" };
            _thread.Start();
        }

        public void Dispose()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        #region Request and response

        private class Request
        {
            public string Method;
            public List<string> Segments;
            public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body;
            public string ContentType;
            public string Accept;
            public HttpListenerRequest Raw;
            public string User;
            public string Token;

            public string Text
            {
                get { return Encoding.UTF8.GetString(Body); }
            }

            public string QueryValue(string name)
            {
                string value;
                return Query.TryGetValue(name, out value) ? value : null;
            }

            public XElement Xml()
            {
                return XDocument.Parse(Text).Root;
            }
        }

        private class Response
        {
            public HttpStatusCode Status = HttpStatusCode.OK;
            public string ContentType = XML;
            public byte[] Body = new byte[0];
            public List<string> Cookies = new List<string>();

            public static Response Of(XElement xml, HttpStatusCode status = HttpStatusCode.OK)
            {
                return new Response { Status = status, Body = Encoding.UTF8.GetBytes(xml.ToString(SaveOptions.DisableFormatting)) };
            }

            public static Response Text(string text, string contentType = "text/plain")
            {
                return new Response { ContentType = contentType, Body = Encoding.UTF8.GetBytes(text ?? string.Empty) };
            }

            public static Response Bytes(byte[] data, string contentType)
            {
                return new Response { ContentType = contentType, Body = data };
            }
        }

        private void Handle(HttpListenerContext context)
        {
            Response response;
            try
            {
                Request request = Read(context.Request);
                lock (Store)
                {
                    Store.RequestLog.Add(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1} {2}", DateTime.Now, request.Method, context.Request.Url.PathAndQuery));
                    response = Route(request);
                }
            }
            catch (HttpError e)
            {
                response = Error(e);
            }
            catch (Exception e)
            {
                response = Response.Text("Internal server error: " + e.Message);
                response.Status = HttpStatusCode.InternalServerError;
            }

            try
            {
                HttpListenerResponse raw = context.Response;
                raw.StatusCode = (int)response.Status;
                raw.ContentType = response.ContentType;
                foreach (string cookie in response.Cookies)
                {
                    raw.AppendHeader("Set-Cookie", cookie);
                }
                raw.ContentLength64 = response.Body.Length;
                raw.OutputStream.Write(response.Body, 0, response.Body.Length);
                raw.OutputStream.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static Response Error(HttpError e)
        {
            Response response;
            if (e.Id == null)
            {
                response = Response.Text(e.Message);
            }
            else
            {
                response = Response.Of(new XElement("QCRestException",
                    new XElement("Id", e.Id),
                    new XElement("Title", e.Message),
                    new XElement("StackTrace", "at AlmServer"),
                    new XElement("ExceptionProperties", e.Properties.Select(p =>
                        new XElement("ExceptionProperty", new XAttribute("Name", p.Key), new XAttribute("Value", p.Value))))));
            }
            response.Status = e.Status;
            return response;
        }

        private static Request Read(HttpListenerRequest raw)
        {
            Request request = new Request
            {
                Raw = raw,
                Method = raw.HttpMethod,
                ContentType = raw.ContentType ?? string.Empty,
                Accept = string.Join(",", raw.AcceptTypes ?? new string[0]),
                Segments = raw.Url.AbsolutePath.Split('/').Where(s => s.Length > 0).Select(Uri.UnescapeDataString).ToList()
            };
            string query = raw.Url.Query.TrimStart('?');
            foreach (string pair in query.Split('&').Where(p => p.Length > 0))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                request.Query[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
            }
            using (MemoryStream body = new MemoryStream())
            {
                raw.InputStream.CopyTo(body);
                request.Body = body.ToArray();
            }
            return request;
        }

        #endregion

        #region Routing

        private Response Route(Request request)
        {
            List<string> segments = request.Segments;
            if (segments.Count > 0 && string.Equals(segments[0], Root, StringComparison.OrdinalIgnoreCase))
            {
                segments = segments.Skip(1).ToList();
            }

            if (segments.Count == 2 && segments[0] == "authentication-point")
            {
                switch (segments[1])
                {
                    case "authenticate":
                        return Authenticate(request);
                    case "alm-authenticate":
                        return AuthenticateExternal(request);
                    case "logout":
                        Authorize(request);
                        Store.RevokedTokens.Add(request.Token);
                        Store.OpenSessions.Remove(request.Token);
                        return Response.Text(string.Empty);
                }
            }

            if (segments.Count > 0 && segments[0] == "rest")
            {
                return RouteRest(request, segments.Skip(1).ToList());
            }
            throw NotFound(request);
        }

        private Response RouteRest(Request request, List<string> segments)
        {
            if (segments.Count >= 5 && segments[0] == "alt-auth" && segments[1] == "domains" && segments[3] == "projects")
            {
                return HostOperation(request, Project(segments[2], segments[4]), segments.Skip(5).ToList());
            }

            Authorize(request);

            if (segments.Count == 1 && segments[0] == "site-session")
            {
                if (request.Method == "DELETE")
                {
                    // The user's session ends, whichever of the user's tokens opened it (a client
                    // with the SSO provider signs each request with a new token).
                    string user = null;
                    Store.OpenSessions.RemoveWhere(t => t == request.Token || (SSOWrapper.Instance.Validate(t, out user) && user == request.User));
                    return Response.Text(string.Empty);
                }
                Store.OpenSessions.Add(request.Token);
                return Response.Of(new XElement("SiteSession", new XElement("User", request.User)));
            }
            if (segments.Count == 1 && segments[0] == "domains")
            {
                return Domains(request);
            }
            if (segments.Count >= 2 && segments[0] == "server")
            {
                return Server(request, segments[1]);
            }
            if (segments.Count == 3 && segments[0] == "internal" && segments[1] == "site-params")
            {
                string value;
                XElement param = new XElement("Param", new XElement("Name", segments[2]));
                if (Store.SiteParams.TryGetValue(segments[2], out value))
                {
                    param.Add(new XElement("Value", value));
                }
                return Response.Of(param);
            }
            if (segments.Count > 0 && segments[0] == "internal")
            {
                segments = segments.Skip(1).ToList();
            }
            if (segments.Count >= 4 && segments[0] == "domains" && segments[2] == "projects")
            {
                return RouteProject(request, Project(segments[1], segments[3]), segments.Skip(4).ToList());
            }
            throw NotFound(request);
        }

        private Response RouteProject(Request request, ProjectStore project, List<string> segments)
        {
            if (segments.Count == 4 && segments[0] == "customization" && segments[1] == "entities" && segments[3] == "permissions")
            {
                string allowed = Store.Users.ContainsKey(request.User) && Store.Users[request.User].ReadOnly ? "No" : "Yes";
                return Response.Of(new XElement("Permissions",
                    new XElement("Create", allowed), new XElement("Modify", allowed), new XElement("Delete", allowed)));
            }
            if (segments.Count == 2 && segments[0] == "customization" && segments[1] == "extensions")
            {
                return Response.Of(new XElement("Extensions", project.Extensions.Select(e =>
                    new XElement("Extension", new XAttribute("Name", e.Key), new XAttribute("DisplayName", e.Value),
                        new XElement("Version", Store.ServerVersion)))));
            }
            if (segments.Count == 1 && segments[0] == "event-logs" && request.Method == "POST")
            {
                return WriteEventLog(request, project);
            }
            if (segments.Count == 1 && segments[0] == "event-log-reads" && request.Method == "GET")
            {
                return List(request, project.EventLogs.Select(log => EventLogEntity(project, log)));
            }
            if (segments.Count == 0)
            {
                throw NotFound(request);
            }
            Response businessLogic = BusinessLogicRoute(request, project, segments);
            if (businessLogic != null)
            {
                return businessLogic;
            }
            return RouteCollection(request, project.Collection(segments[0]), segments.Skip(1).ToList());
        }

        private Response RouteCollection(Request request, CollectionStore collection, List<string> segments)
        {
            if (segments.Count == 0)
            {
                switch (request.Method)
                {
                    case "GET":
                        return List(request, collection.Entities.Values);
                    case "POST":
                        return Create(request, collection);
                    case "PUT":
                        return UpdateMany(request, collection);
                    case "DELETE":
                        return DeleteMany(request, collection);
                }
                throw NotFound(request);
            }

            int id;
            if (!int.TryParse(segments[0], out id))
            {
                if (segments.Count == 1 && segments[0] == "copy" && request.Method == "POST")
                {
                    return Copy(request, collection);
                }
                return Command(request, string.Join("/", segments), null);
            }

            EntityRecord entity = Find(collection, id);
            List<string> rest = segments.Skip(1).ToList();
            if (rest.Count > 0 && NestedCollections.Contains(rest[0]))
            {
                // The entity's own collection of children, e.g. tests/5/load-test-demands.
                return RouteCollection(request, entity.Children(rest[0]), rest.Skip(1).ToList());
            }
            if (rest.Count == 0)
            {
                switch (request.Method)
                {
                    case "GET":
                        return Response.Of(ToXml(entity));
                    case "PUT":
                        return Update(request, entity);
                    case "DELETE":
                        CheckWrite(request, entity);
                        collection.Entities.Remove(id);
                        return Response.Of(ToXml(entity));
                }
                throw NotFound(request);
            }

            switch (rest[0])
            {
                case "lock":
                    return Lock(request, entity);
                case "versions":
                    return Versions(request, entity, rest.Skip(1).ToList());
                case "storage":
                case "logical-storage":
                    return Storage(request, entity.Storage, string.Join("/", rest.Skip(1)));
                case "uploadpatch":
                    CheckWrite(request, entity);
                    entity.Storage["patches/" + Uri.UnescapeDataString(request.Raw.Headers["Slug"] ?? "patch")] = request.Body;
                    entity.Set("patch-last-modified", request.Raw.Headers["Last-Modified"]);
                    return Response.Of(ToXml(entity));
                case "attachments":
                    return Attachments(request, entity, rest.Skip(1).ToList());
                case "audits":
                    return Response.Of(new XElement("Audits", new XAttribute("TotalResults", entity.Audits.Count),
                        entity.Audits.Select(a => new XElement("Audit",
                            new XElement("Id", a.Id), new XElement("Action", a.Action),
                            new XElement("Time", a.Time.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture)),
                            new XElement("User", a.User),
                            new XElement("Properties", a.ChangedFields.Select(f => new XElement("Property", new XAttribute("Name", f))))))));
            }
            return Command(request, string.Join("/", rest), entity);
        }

        #endregion

        #region Authentication

        private Response Authenticate(Request request)
        {
            string header = request.Raw.Headers["Authorization"] ?? string.Empty;
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpError(HttpStatusCode.Unauthorized, null, "Authentication required");
            }
            string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(new[] { ':' }, 2);
            UserRecord user;
            if (!Store.Users.TryGetValue(credentials[0], out user) || credentials.Length < 2 || user.Password != credentials[1])
            {
                throw new HttpError(HttpStatusCode.Unauthorized, null, "Authentication failed for user " + credentials[0]);
            }
            return LoggedIn(Response.Text(string.Empty), user.Name);
        }

        private Response AuthenticateExternal(Request request)
        {
            string name = request.Raw.Headers[Store.ExternalUserHeader];
            UserRecord user;
            if (string.IsNullOrEmpty(name) || !Store.Users.TryGetValue(name, out user))
            {
                throw new HttpError(HttpStatusCode.Unauthorized, null, "External authentication failed");
            }
            return LoggedIn(Response.Of(new XElement("alm-authentication", new XElement("username", user.Name))), user.Name);
        }

        private static Response LoggedIn(Response response, string userName)
        {
            string token = SSOWrapper.Instance.CreateToken(SSOWrapper.Integration.QC, userName);
            response.Cookies.Add(LWSSO_COOKIE + "=" + token + "; Path=/");
            return response;
        }

        /// <summary>
        /// The user of the request's LWSSO cookie; a missing, invalid or logged-out token is a 401.
        /// </summary>
        private void Authorize(Request request)
        {
            Cookie cookie = request.Raw.Cookies[LWSSO_COOKIE];
            string user;
            if (cookie == null || string.IsNullOrEmpty(cookie.Value) || Store.RevokedTokens.Contains(cookie.Value)
                || !SSOWrapper.Instance.Validate(cookie.Value, out user) || string.IsNullOrEmpty(user))
            {
                throw new HttpError(HttpStatusCode.Unauthorized, null, "Authentication required");
            }
            request.Token = cookie.Value;
            request.User = user;
        }

        private void CheckWrite(Request request, EntityRecord entity)
        {
            UserRecord user;
            if (Store.Users.TryGetValue(request.User ?? string.Empty, out user) && user.ReadOnly)
            {
                throw new HttpError(HttpStatusCode.Forbidden, "permission-denied", "The user " + request.User + " may not change entities");
            }
            if (entity != null && entity.LockedBy != null && !string.Equals(entity.LockedBy, request.User, StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpError(HttpStatusCode.Forbidden, "entity-locked", string.Format("The entity {0} is locked by user:{1}", entity.Id, entity.LockedBy));
            }
        }

        #endregion

        #region Domains, server, event logs, host operations

        private ProjectStore Project(string domain, string name)
        {
            ProjectStore project = Store.FindProject(domain, name);
            if (project == null)
            {
                throw new HttpError(HttpStatusCode.NotFound, "project-not-found", string.Format("The project {0}/{1} does not exist", domain, name));
            }
            return project;
        }

        private Response Domains(Request request)
        {
            string[] required = (request.QueryValue("enabled-extensions") ?? string.Empty).Split(',').Where(e => e.Length > 0).ToArray();
            bool withProjects = string.Equals(request.QueryValue("include-projects-info"), "y", StringComparison.OrdinalIgnoreCase);
            XElement domains = new XElement("Domains");
            foreach (IGrouping<string, ProjectStore> domain in Store.Projects.GroupBy(p => p.Domain, StringComparer.OrdinalIgnoreCase))
            {
                List<ProjectStore> projects = domain.Where(p => required.All(e => p.Extensions.ContainsKey(e))).ToList();
                if (projects.Count == 0)
                {
                    continue;
                }
                XElement element = new XElement("Domain", new XAttribute("Name", domain.Key));
                if (withProjects)
                {
                    element.Add(new XElement("Projects", projects.Select(p => new XElement("Project", new XAttribute("Name", p.Name)))));
                }
                domains.Add(element);
            }
            return Response.Of(domains);
        }

        private Response Server(Request request, string what)
        {
            switch (what)
            {
                case "time":
                    DateTime now = DateTime.Now;
                    long millis = (long)(now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                    return Response.Of(new XElement("ServerTime",
                        new XElement("DateTime", now.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture)),
                        new XElement("TimeInMillis", millis)));
                case "archivedlogresource":
                    Dictionary<string, byte[]> log = new Dictionary<string, byte[]> { { "server.log", Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, Store.RequestLog)) } };
                    return Response.Bytes(Zip(log), "application/zip");
            }

            Dictionary<string, string> inputs = Inputs(request);
            switch (what)
            {
                case "getsiteparam":
                    string value;
                    if (!Store.SiteParams.TryGetValue(Input(inputs, "Param"), out value))
                    {
                        throw new HttpError(HttpStatusCode.NotFound, "site-param-not-found", "No site parameter " + Input(inputs, "Param"));
                    }
                    return Response.Text(value);
                case "changeloglevel":
                    string previous = Store.LogLevel;
                    Store.LogLevel = Input(inputs, "LogLevel");
                    return Response.Text(previous);
                case "setmockstatus":
                    Store.MockStatus = string.Equals(Input(inputs, "Enabled"), "true", StringComparison.OrdinalIgnoreCase);
                    return Response.Text(string.Empty);
            }
            throw NotFound(request);
        }

        private Response WriteEventLog(Request request, ProjectStore project)
        {
            XElement xml = request.Xml();
            Func<string, string, List<string>> texts = (list, item) =>
                xml.Element(list) == null ? new List<string>() : xml.Element(list).Elements(item).Select(e => e.Value).ToList();
            EventLogRecord record = new EventLogRecord
            {
                Id = Store.NextEventLogId++,
                User = request.User,
                Time = DateTime.Now,
                TemplateName = xml.Element("TemplateName") != null ? xml.Element("TemplateName").Value : null,
                ActionParams = texts("ActionParams", "ActionParam"),
                ContextParams = texts("ContextParams", "ContextParam"),
                DescriptionParams = texts("DescriptionParams", "DescriptionParam")
            };
            if (string.IsNullOrEmpty(record.TemplateName))
            {
                throw new HttpError(HttpStatusCode.BadRequest, "bad-request", "An event log entry needs a template name");
            }
            project.EventLogs.Add(record);
            return Response.Of(new XElement("EventLog", new XElement("Id", record.Id)), HttpStatusCode.Created);
        }

        /// <summary>
        /// An event log entry as the event-log-reads collection shows it: the template name, the
        /// joined parameters, the writer, the time and the project's unique id.
        /// </summary>
        private static EntityRecord EventLogEntity(ProjectStore project, EventLogRecord log)
        {
            EntityRecord entity = new EntityRecord { Id = log.Id, Type = "event-log-read" };
            entity.Set("id", log.Id.ToString());
            entity.Set("name", log.TemplateName);
            entity.Set("description", string.Join(" ", log.DescriptionParams));
            entity.Set("action", string.Join(" ", log.ActionParams));
            entity.Set("context", string.Join("", log.ContextParams));
            entity.Set("owner", log.User);
            entity.Set("creation-time", log.Time.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture));
            EntityRecord properties = project.Collection("project-properties").Entities.Values.FirstOrDefault();
            entity.Set("project-uid", properties != null ? properties.Get("project-uid") : null);
            return entity;
        }

        /// <summary>
        /// The agent's calls on the alternate-authentication path; they answer plain text.
        /// </summary>
        private Response HostOperation(Request request, ProjectStore project, List<string> segments)
        {
            Dictionary<string, string> inputs = Inputs(request);
            string command = segments.Count == 0 ? Input(inputs, "requestType") : segments.Count == 2 && segments[0] == "ssehostoperations" ? segments[1] : null;
            if (command == null)
            {
                throw NotFound(request);
            }
            Store.HostEvents.Add(new HostEventRecord { Project = project.Name, Command = command, Inputs = inputs });
            Response agentResponse = AgentHostOperation(request, project, command, inputs);
            if (agentResponse != null)
            {
                return agentResponse;
            }

            switch (command)
            {
                case "registerHost":
                    string name = Input(inputs, "host-name");
                    if (string.IsNullOrEmpty(name))
                    {
                        return Response.Text("The host name is missing");
                    }
                    CollectionStore hosts = project.Collection("hosts");
                    EntityRecord host = hosts.Entities.Values.FirstOrDefault(h => string.Equals(h.Get("name"), name, StringComparison.OrdinalIgnoreCase));
                    if (host == null)
                    {
                        host = new EntityRecord { Id = hosts.NextId++, Type = "host", Collection = hosts };
                        host.Set("id", host.Id.ToString());
                        hosts.Entities.Add(host.Id, host);
                    }
                    host.Set("name", name);
                    host.Set("public-key", Input(inputs, "host-public-key"));
                    host.Set("details", Input(inputs, "host-request-details"));
                    return Response.Text(string.Empty);
                case "validateHostVersion":
                    // The host names the lowest server version it works with.
                    string lowest = Input(inputs, "functional-host-vs-server-version");
                    return Response.Text(CompareVersions(Store.ServerVersion, lowest) >= 0 ? "Y" : Store.ServerVersion);
                case "getExecutionItem":
                    Queue<string> items;
                    string hostId = Input(inputs, "uniqueId");
                    return Response.Text(Store.ExecutionItems.TryGetValue(hostId, out items) && items.Count > 0 ? items.Dequeue() : string.Empty);
            }
            return Response.Text(string.Empty);
        }

        private static int CompareVersions(string a, string b)
        {
            Version x, y;
            if (Version.TryParse(a, out x) && Version.TryParse(b ?? string.Empty, out y))
            {
                return x.CompareTo(y);
            }
            return string.Compare(a, b, StringComparison.Ordinal);
        }

        #endregion

        #region Entities

        private EntityRecord Find(CollectionStore collection, int id)
        {
            EntityRecord entity;
            if (!collection.Entities.TryGetValue(id, out entity))
            {
                throw new HttpError(HttpStatusCode.NotFound, ENTITY_NOT_FOUND, string.Format("The entity {0} of {1} does not exist", id, collection.Name));
            }
            return entity;
        }

        private Response List(Request request, IEnumerable<EntityRecord> source)
        {
            List<EntityRecord> matching = Store.Order(source.Where(e => Store.Matches(e, request.QueryValue("query"))), request.QueryValue("order-by")).ToList();
            int pageSize = request.QueryValue("page-size") != null ? int.Parse(request.QueryValue("page-size")) : 100;
            int startIndex = request.QueryValue("start-index") != null ? int.Parse(request.QueryValue("start-index")) : 1;
            string[] fields = string.IsNullOrEmpty(request.QueryValue("fields")) ? null : request.QueryValue("fields").Split(',');

            return Response.Of(new XElement("Entities", new XAttribute("TotalResults", matching.Count),
                matching.Skip(Math.Max(startIndex, 1) - 1).Take(pageSize).Select(e => ToXml(e, fields))));
        }

        private Response Create(Request request, CollectionStore collection)
        {
            CheckWrite(request, null);
            XElement xml = request.Xml();
            if (xml.Name == "Entities")
            {
                List<EntityRecord> created = xml.Elements("Entity").Select(e => Add(request, collection, e)).ToList();
                return Response.Of(new XElement("Entities", new XAttribute("TotalResults", created.Count), created.Select(e => ToXml(e))), HttpStatusCode.Created);
            }
            return Response.Of(ToXml(Add(request, collection, xml)), HttpStatusCode.Created);
        }

        /// <summary>
        /// A new entity of the sent fields; the server assigns its id.
        /// </summary>
        private EntityRecord Add(Request request, CollectionStore collection, XElement xml)
        {
            EntityRecord entity = new EntityRecord
            {
                Id = collection.NextId++,
                Type = (string)xml.Attribute("Type") ?? collection.Name,
                Collection = collection
            };
            foreach (KeyValuePair<string, List<string>> field in ReadFields(xml).Where(f => f.Key != "id"))
            {
                entity.Fields[field.Key] = field.Value;
            }
            entity.Set("id", entity.Id.ToString());
            collection.Learn(entity.Fields.Keys);
            Audit(request, entity, "CREATE", entity.Fields.Keys);
            collection.Entities.Add(entity.Id, entity);
            return entity;
        }

        private Response Update(Request request, EntityRecord entity)
        {
            CheckWrite(request, entity);
            Change(request, entity, request.Xml());
            return Response.Of(ToXml(entity));
        }

        private void Change(Request request, EntityRecord entity, XElement xml)
        {
            List<string> changed = new List<string>();
            foreach (KeyValuePair<string, List<string>> field in ReadFields(xml).Where(f => f.Key != "id"))
            {
                List<string> old;
                if (!entity.Fields.TryGetValue(field.Key, out old) || !old.SequenceEqual(field.Value))
                {
                    changed.Add(field.Key);
                }
                entity.Fields[field.Key] = field.Value;
            }
            if (entity.Collection != null)
            {
                entity.Collection.Learn(entity.Fields.Keys);
            }
            Audit(request, entity, "UPDATE", changed);
        }

        private Response UpdateMany(Request request, CollectionStore collection)
        {
            CheckWrite(request, null);
            List<XElement> sent = request.Xml().Elements("Entity").ToList();
            List<EntityRecord> entities = sent.Select(e => Find(collection, IdOf(e))).ToList();
            entities.ForEach(e => CheckWrite(request, e));
            for (int i = 0; i < sent.Count; i++)
            {
                Change(request, entities[i], sent[i]);
            }
            return Response.Of(new XElement("Entities", new XAttribute("TotalResults", entities.Count), entities.Select(e => ToXml(e))));
        }

        private Response DeleteMany(Request request, CollectionStore collection)
        {
            CheckWrite(request, null);
            string ids = request.QueryValue("ids-to-delete");
            if (ids == null)
            {
                throw new HttpError(HttpStatusCode.BadRequest, "bad-request", "ids-to-delete is missing");
            }
            List<EntityRecord> entities = ids.Split(',').Where(i => i.Length > 0).Select(i => Find(collection, int.Parse(i))).ToList();
            entities.ForEach(e => CheckWrite(request, e));
            entities.ForEach(e => collection.Entities.Remove(e.Id));
            return Response.Of(new XElement("Entities", new XAttribute("TotalResults", entities.Count), entities.Select(e => ToXml(e))));
        }

        /// <summary>
        /// Copies the entities named in "source-ids" under the entity "target-id" (their parent-id).
        /// </summary>
        private Response Copy(Request request, CollectionStore collection)
        {
            CheckWrite(request, null);
            Dictionary<string, List<string>> fields = ReadFields(request.Xml());
            string target = fields.ContainsKey("target-id") ? fields["target-id"].FirstOrDefault() : null;
            List<EntityRecord> sources = fields["source-ids"].Select(i => Find(collection, int.Parse(i))).ToList();
            List<EntityRecord> copies = new List<EntityRecord>();
            foreach (EntityRecord source in sources)
            {
                EntityRecord copy = new EntityRecord { Id = collection.NextId++, Type = source.Type, Collection = collection };
                copy.Fields = source.Fields.ToDictionary(p => p.Key, p => new List<string>(p.Value));
                copy.Storage = new Dictionary<string, byte[]>(source.Storage, StringComparer.OrdinalIgnoreCase);
                copy.Set("id", copy.Id.ToString());
                if (target != null)
                {
                    copy.Set("parent-id", target);
                }
                Audit(request, copy, "COPY", copy.Fields.Keys);
                collection.Entities.Add(copy.Id, copy);
                copies.Add(copy);
            }
            return Response.Of(new XElement("Entities", new XAttribute("TotalResults", copies.Count), copies.Select(e => ToXml(e))), HttpStatusCode.Created);
        }

        /// <summary>
        /// A command the stand-in has no rule for: it answers an entity of the command's name with
        /// the fields sent (and the entity's id), or, for JSON, the JSON sent.
        /// </summary>
        private Response Command(Request request, string command, EntityRecord entity)
        {
            if (request.ContentType.StartsWith("application/json"))
            {
                return Response.Text(string.Format("{{\"command\":\"{0}\",\"request\":{1}}}", command, request.Body.Length > 0 ? request.Text : "null"), "application/json");
            }
            XElement result = new XElement("Entity", new XAttribute("Type", command));
            XElement fields = new XElement("Fields");
            result.Add(fields);
            if (request.Body.Length > 0)
            {
                foreach (KeyValuePair<string, List<string>> field in ReadFields(request.Xml()))
                {
                    fields.Add(FieldXml(field.Key, field.Value));
                }
            }
            if (entity != null)
            {
                fields.Add(FieldXml("entity-id", new List<string> { entity.Id.ToString() }));
            }
            foreach (KeyValuePair<string, string> answer in CommandAnswer(request, command, entity))
            {
                fields.Elements("Field").Where(f => (string)f.Attribute("Name") == answer.Key).Remove();
                fields.Add(FieldXml(answer.Key, new List<string> { answer.Value }));
            }
            return Response.Of(result);
        }

        /// <summary>
        /// The fields the stand-in computes for the commands it knows: whether the user may run an
        /// action (viewers may not), and the full tree path of a folder, test or test set (the names
        /// from the root folder down, "/"-separated, from the parent-id chain).
        /// </summary>
        private Dictionary<string, string> CommandAnswer(Request request, string command, EntityRecord entity)
        {
            Dictionary<string, string> answer = new Dictionary<string, string>();
            UserRecord user;
            switch (command)
            {
                case "isactionallowed":
                    bool viewer = Store.Users.TryGetValue(request.User ?? string.Empty, out user) && user.ReadOnly;
                    answer["HasPermission"] = viewer ? "false" : "true";
                    break;
                case "checkhost":
                case "reboothost":
                case "reconfigurehost":
                case "checkserver":
                case "rebootserver":
                case "reconfigureserver":
                case "installpatchserver":
                    if (entity != null)
                    {
                        answer["info"] = "TASK_ID:{" + StartTask(request, command, entity.Collection.Name + ": " + entity.Id + ";") + "}";
                    }
                    break;
                case "installpatch":
                    // One install task per host named in hostIDs ("3,7"), answered as JSON.
                    Dictionary<string, List<string>> sent = request.Body.Length > 0 ? ReadFields(request.Xml()) : new Dictionary<string, List<string>>();
                    string hostIds = sent.ContainsKey("hostIDs") ? string.Join(",", sent["hostIDs"]) : string.Empty;
                    IEnumerable<string> entries = hostIds.Split(',').Where(h => h.Trim().Length > 0).Select(h =>
                        string.Format("{{\"hostId\":{0},\"taskId\":{1},\"reservationId\":-1}}", h.Trim(),
                            StartTask(request, "InstallPatchHostRemoteTask", "Host: " + h.Trim() + "; Patch: " + (entity != null ? entity.Id : 0) + ";")));
                    answer["info"] = "{\"Entries\":[" + string.Join(",", entries) + "]}";
                    break;
                case "gettestfolderfulltreepath":
                case "gettestsetfolderfulltreepath":
                case "gettestfulltreepath":
                case "gettestsetfulltreepath":
                    if (entity != null)
                    {
                        answer["info"] = TreePath(request, entity);
                    }
                    break;
            }
            return answer;
        }

        /// <summary>
        /// Queues a task (state 0, running) in the project's tasks collection and returns its id.
        /// </summary>
        private int StartTask(Request request, string type, string context)
        {
            CollectionStore tasks = Project(request.Segments[request.Segments.IndexOf("domains") + 1], request.Segments[request.Segments.IndexOf("projects") + 1]).Collection("tasks");
            EntityRecord task = new EntityRecord { Id = tasks.NextId++, Type = "task", Collection = tasks };
            task.Set("id", task.Id.ToString());
            task.Set("type", type);
            task.Set("name", type);
            task.Set("state", "0");
            task.Set("context", context);
            task.Set("owner", request.User);
            task.Set("creation-time", DateTime.Now.ToString(Store.DATE_FORMAT, CultureInfo.InvariantCulture));
            tasks.Entities.Add(task.Id, task);
            return task.Id;
        }

        private string TreePath(Request request, EntityRecord entity)
        {
            string folders = entity.Collection.Name.EndsWith("-folders") ? entity.Collection.Name : entity.Collection.Name.TrimEnd('s') + "-folders";
            ProjectStore project = Project(request.Segments[request.Segments.IndexOf("domains") + 1], request.Segments[request.Segments.IndexOf("projects") + 1]);
            CollectionStore parents = project.Collection(folders);
            List<string> names = new List<string> { entity.Get("name") };
            int parentId;
            EntityRecord parent;
            HashSet<int> seen = new HashSet<int>();
            for (EntityRecord current = entity; int.TryParse(current.Get("parent-id"), out parentId) && seen.Add(parentId) && parents.Entities.TryGetValue(parentId, out parent); current = parent)
            {
                names.Insert(0, parent.Get("name"));
            }
            return "/" + string.Join("/", names);
        }

        private Response Lock(Request request, EntityRecord entity)
        {
            switch (request.Method)
            {
                case "POST":
                    CheckWrite(request, entity);
                    entity.LockedBy = request.User;
                    return Response.Of(ToXml(entity));
                case "DELETE":
                    CheckWrite(request, entity);
                    entity.LockedBy = null;
                    return Response.Text(string.Empty);
            }
            string status = entity.LockedBy == null ? "UNLOCKED"
                : string.Equals(entity.LockedBy, request.User, StringComparison.OrdinalIgnoreCase) ? "LOCKED_BY_ME" : "LOCKED_BY_OTHER";
            XElement xml = new XElement("LockStatus", new XElement("LockStatus", status));
            if (entity.LockedBy != null)
            {
                xml.Add(new XElement("LockUser", entity.LockedBy));
            }
            return Response.Of(xml);
        }

        private Response Versions(Request request, EntityRecord entity, List<string> segments)
        {
            if (segments.Count == 1 && request.Method == "POST")
            {
                CheckWrite(request, entity);
                bool checkedOut = entity.Get("vc-status") == "Checked_Out";
                string comment = request.Body.Length > 0 && request.Xml().Element("Comment") != null ? request.Xml().Element("Comment").Value : null;
                switch (segments[0])
                {
                    case "check-out":
                        if (checkedOut)
                        {
                            HttpError error = new HttpError(HttpStatusCode.Forbidden, "entity-checked-out", "The entity is already checked out by " + entity.Get("vc-checkout-user-name"));
                            error.Properties["CheckOutUser"] = entity.Get("vc-checkout-user-name");
                            throw error;
                        }
                        entity.BeforeCheckOut = entity.Snapshot(0);
                        entity.Set("vc-status", "Checked_Out");
                        entity.Set("vc-checkout-user-name", request.User);
                        entity.Set("vc-checkout-comments", comment);
                        return Response.Of(ToXml(entity));
                    case "check-in":
                    case "undo-check-out":
                        if (!checkedOut || !string.Equals(entity.Get("vc-checkout-user-name"), request.User, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new HttpError(HttpStatusCode.Forbidden, segments[0] == "check-in" ? "entity-not-checked-out" : "undo-check-out-failed", "The entity is not checked out by " + request.User);
                        }
                        if (segments[0] == "undo-check-out")
                        {
                            entity.Restore(entity.BeforeCheckOut);
                        }
                        else
                        {
                            int number;
                            int.TryParse(entity.Get("vc-version-number"), out number);
                            entity.Set("vc-version-number", (number + 1).ToString());
                            entity.Set("vc-checkin-user-name", request.User);
                            entity.Set("vc-comments", comment);
                            entity.Set("vc-status", "Checked_In");
                            entity.Fields.Remove("vc-checkout-user-name");
                            entity.Fields.Remove("vc-checkout-comments");
                            entity.Versions.Add(entity.Snapshot(number + 1));
                        }
                        entity.BeforeCheckOut = null;
                        return Response.Of(ToXml(entity));
                }
            }

            int versionNumber;
            VersionRecord version = segments.Count > 0 && int.TryParse(segments[0], out versionNumber) ? entity.Versions.FirstOrDefault(v => v.Number == versionNumber) : null;
            if (version == null)
            {
                throw new HttpError(HttpStatusCode.NotFound, ENTITY_NOT_FOUND, string.Format("The entity {0} has no such version", entity.Id));
            }
            if (segments.Count == 1)
            {
                EntityRecord old = new EntityRecord { Id = entity.Id, Type = entity.Type, Collection = entity.Collection };
                old.Restore(version);
                return Response.Of(ToXml(old));
            }
            return Storage(request, version.Storage, string.Join("/", segments.Skip(2)));
        }

        private Response Storage(Request request, Dictionary<string, byte[]> storage, string path)
        {
            switch (request.Method)
            {
                case "GET":
                    if (path.Length > 0)
                    {
                        byte[] data;
                        if (!storage.TryGetValue(path, out data))
                        {
                            throw new HttpError(HttpStatusCode.NotFound, ENTITY_NOT_FOUND, "No file " + path);
                        }
                        return Response.Bytes(data, "application/octet-stream");
                    }
                    bool zip = request.QueryValue("alt") == "application/zip" || request.Accept.Contains("application/zip") || storage.Count != 1;
                    return zip ? Response.Bytes(Zip(storage), "application/zip") : Response.Bytes(storage.Values.First(), "application/octet-stream");
                case "PUT":
                    storage[path] = request.Body;
                    return Response.Text(string.Empty);
                case "POST":
                    if (request.ContentType.StartsWith("application/zip"))
                    {
                        using (ZipArchive archive = new ZipArchive(new MemoryStream(request.Body), ZipArchiveMode.Read))
                        {
                            foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                            {
                                using (MemoryStream content = new MemoryStream())
                                {
                                    entry.Open().CopyTo(content);
                                    storage[JoinPath(path, entry.FullName)] = content.ToArray();
                                }
                            }
                        }
                        return Response.Text(string.Empty);
                    }
                    storage[JoinPath(path, Uri.UnescapeDataString(request.Raw.Headers["Slug"] ?? "file"))] = request.Body;
                    return Response.Text(string.Empty);
                case "DELETE":
                    if (!storage.Remove(path))
                    {
                        throw new HttpError(HttpStatusCode.NotFound, ENTITY_NOT_FOUND, "No file " + path);
                    }
                    return Response.Text(string.Empty);
            }
            throw NotFound(request);
        }

        private Response Attachments(Request request, EntityRecord entity, List<string> segments)
        {
            if (segments.Count == 0 && request.Method == "GET")
            {
                return List(request, entity.Attachments.Select(a => a.ToEntity()));
            }
            if (segments.Count == 0 && request.Method == "POST")
            {
                CheckWrite(request, entity);
                AttachmentRecord attachment = new AttachmentRecord
                {
                    Id = Store.NextAttachmentId++,
                    Name = Uri.UnescapeDataString(request.Raw.Headers["Slug"] ?? "attachment"),
                    LastModified = DateTime.Now,
                    Data = request.Body
                };
                entity.Attachments.Add(attachment);
                return Response.Of(ToXml(attachment.ToEntity()), HttpStatusCode.Created);
            }

            int id;
            AttachmentRecord found = request.QueryValue("by-id") == "true" && int.TryParse(segments[0], out id)
                ? entity.Attachments.FirstOrDefault(a => a.Id == id)
                : entity.Attachments.FirstOrDefault(a => a.Name == segments[0]);
            if (found == null)
            {
                throw new HttpError(HttpStatusCode.NotFound, ENTITY_NOT_FOUND, "No attachment " + segments[0]);
            }
            return Response.Bytes(found.Data, "application/octet-stream");
        }

        private static void Audit(Request request, EntityRecord entity, string action, IEnumerable<string> fields)
        {
            entity.Audits.Add(new AuditRecord
            {
                Id = entity.Audits.Count + 1,
                Action = action,
                Time = DateTime.Now,
                User = request.User,
                ChangedFields = fields.ToList()
            });
        }

        #endregion

        #region XML

        private static int IdOf(XElement entity)
        {
            List<string> ids;
            if (!ReadFields(entity).TryGetValue("id", out ids) || ids.Count == 0)
            {
                throw new HttpError(HttpStatusCode.BadRequest, "bad-request", "An entity to update has no id");
            }
            return int.Parse(ids[0]);
        }

        private static Dictionary<string, List<string>> ReadFields(XElement entity)
        {
            Dictionary<string, List<string>> fields = new Dictionary<string, List<string>>();
            XElement fieldsElement = entity.Element("Fields");
            if (fieldsElement != null)
            {
                foreach (XElement field in fieldsElement.Elements("Field"))
                {
                    fields[(string)field.Attribute("Name")] = field.Elements("Value").Select(v => v.Value).ToList();
                }
            }
            return fields;
        }

        private static Dictionary<string, string> Inputs(Request request)
        {
            if (request.Body.Length == 0)
            {
                return new Dictionary<string, string>();
            }
            return ReadFields(request.Xml()).ToDictionary(p => p.Key, p => string.Join(";", p.Value));
        }

        private static string Input(Dictionary<string, string> inputs, string name)
        {
            string value;
            return inputs.TryGetValue(name, out value) ? value : null;
        }

        private static XElement FieldXml(string name, List<string> values)
        {
            return new XElement("Field", new XAttribute("Name", name), values.Select(v => new XElement("Value", v)));
        }

        /// <summary>
        /// The fields of each entity type, as the client's resource classes (032) declare them
        /// ([FieldName] on the properties of the class whose type name it is).
        /// </summary>
        private static readonly Lazy<ILookup<string, string>> TypeFields = new Lazy<ILookup<string, string>>(() =>
            typeof(IXVEVO.PC.BL.QC.Hosts.Host).Assembly.GetTypes()
                .Where(t => typeof(Resource).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (Resource)Activator.CreateInstance(t))
                .Where(r => r.ResType != null)
                .SelectMany(r => r.GetType().GetProperties().Select(p => p.GetCustomAttribute<FieldNameAttribute>()).Where(a => a != null)
                    .Select(a => new { r.ResType, a.FieldName }))
                .ToLookup(f => f.ResType, f => f.FieldName, StringComparer.OrdinalIgnoreCase));

        /// <summary>
        /// An entity with its fields (only the asked ones, when given); as the server does, a field
        /// of its type, or of its collection, that the entity lacks is answered empty.
        /// </summary>
        private static XElement ToXml(EntityRecord entity, string[] onlyFields = null)
        {
            if (entity.Collection != null)
            {
                entity.Collection.Learn(entity.Fields.Keys);
            }
            IEnumerable<string> names = entity.Fields.Keys.Concat(entity.Collection != null ? entity.Collection.FieldNames : new List<string>())
                .Concat(TypeFields.Value[entity.Type ?? string.Empty]).Distinct();
            return new XElement("Entity", new XAttribute("Type", entity.Type ?? string.Empty),
                new XElement("Fields", names
                    .Where(name => onlyFields == null || name == "id" || onlyFields.Contains(name))
                    .Select(name => FieldXml(name, entity.Fields.ContainsKey(name) ? entity.Fields[name] : new List<string>()))));
        }

        private static string JoinPath(string folder, string name)
        {
            return folder.Length == 0 ? name : folder.TrimEnd('/') + "/" + name;
        }

        private static byte[] Zip(Dictionary<string, byte[]> files)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
                {
                    foreach (KeyValuePair<string, byte[]> file in files)
                    {
                        using (Stream entry = archive.CreateEntry(file.Key).Open())
                        {
                            entry.Write(file.Value, 0, file.Value.Length);
                        }
                    }
                }
                return buffer.ToArray();
            }
        }

        private static HttpError NotFound(Request request)
        {
            return new HttpError(HttpStatusCode.NotFound, null, "No resource " + request.Method + " " + request.Raw.Url.AbsolutePath);
        }

        #endregion
    }
}
