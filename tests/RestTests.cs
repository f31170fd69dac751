/*
 * Drives the REST client proxies against an in-process AlmServerHost that each test starts on a
 * free port, and checks both what the client returns and what the server's Store records. The
 * constructor configures users, projects and site parameters, and Dispose clears
 * AppContext.Current, stops the host and deletes the temporary folder. LogIn fills
 * AppContext.Current, which proxies created without a URI then use for their address and
 * credentials; the authentication-provider tests set that context by hand instead. HostResource
 * and TaskResource map their properties to server field names through FieldName attributes, and
 * HostOperations maps interface methods to command URIs for the command proxy.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using AlmServer;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.EventLog;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.Authentication;
using IXVEVO.PC.Rest.EventLog;
using IXVEVO.PC.Rest.Metadata;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.Rest.Server;
using IXVEVO.PC.Security.Common.Utils;
using Xunit;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The REST client (044) against the ALM stand-in (stubs/AlmServer), which each test starts on
    /// a free port. The stand-in mints its tokens with the same LW_CRYPTO_INIT_STRING (App.config).
    /// </summary>
    public class RestTests : IDisposable
    {
        /// <summary>
        /// Maps a host entity's fields by FieldName; ID is marked read-only, and the nullable ints
        /// allow fields that were never set.
        /// </summary>
        public class HostResource : Resource
        {
            public HostResource() : base("host") { }

            [ReadOnlyProperty, FieldName("id")] public int ID { get; set; }
            [FieldName("name")] public string Name { get; set; }
            [FieldName("priority")] public int? Priority { get; set; }
            [FieldName("parent-id")] public int? ParentId { get; set; }
            [FieldName("vc-status")] public string VcStatus { get; set; }
            [FieldName("vc-version-number")] public int? Version { get; set; }
        }

        /// <summary>
        /// The command proxy implements this interface, taking each method's URI and input names
        /// from the matching HostOperations method.
        /// </summary>
        public interface IHostOperations
        {
            string ValidateHostVersion(string version, string lowestServerVersion, string hostName);
            string Unmapped();
        }

        /// <summary>
        /// The method bodies only throw because calls are made through the generated proxy;
        /// Unmapped has no command URI, so calling it through the proxy throws an error that names
        /// it.
        /// </summary>
        public class HostOperations : IHostOperations
        {
            [RestCommandUri("ssehostoperations/validateHostVersion")]
            public string ValidateHostVersion([RestCommandInput("host-version")] string version,
                [RestCommandInput("functional-host-vs-server-version")] string lowestServerVersion,
                [RestCommandInput("host-name")] string hostName) { throw new NotSupportedException(); }

            public string Unmapped() { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Subclasses the proxy only to expose its protected GetCookieValue as a static helper.
        /// </summary>
        private class CookieProbe : AuthenticatedProxy
        {
            public CookieProbe() : base(new RestProxySettings { Uri = new Uri("http://127.0.0.1/qcbin") }) { }
            public static string Read(WebHeaderCollection headers, string name) { return GetCookieValue(headers, name); }
        }

        private readonly AlmServerHost _alm;
        /// <summary>
        /// A unique folder per test instance keeps files written by one test away from the others.
        /// </summary>
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "rest-" + Guid.NewGuid().ToString("N"));

        public RestTests()
        {
            Store store = new Store { ServerVersion = "2.5" };
            // Users are given as name:password with an optional role, and the second user is a
            // viewer used by the forbidden-write case; the PC project carries the extension that
            // the metadata test reads.
            store.Configure("alice:secret;victor:pw:viewer", "DEFAULT/PC:PCPROJECT=Performance project;DEFAULT/LAB_PROJECT;OTHER/LAB", "USE_LOCAL_HELP=y");
            // The blank " ,x" pair is kept so the test can check that GetTLimitedProjects leaves
            // it out.
            store.SiteParams["PC_LIMITED_PROJECTS"] = "DEFAULT,PC; ,x;OTHER,LAB";
            _alm = new AlmServerHost(store, AlmServerHost.FreePort());
            _alm.Start();
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            // Clearing the context first means the next test does not start with this test's
            // login.
            AppContext.Current = null;
            _alm.Dispose();
            Directory.Delete(_temp, true);
        }

        private AuthenticationProxy LogIn(string user = "alice", string password = "secret")
        {
            AuthenticationProxy authentication = new AuthenticationProxy(_alm.UriPrefix);
            authentication.LogIn(user, password, "PC REST Client");
            // Connecting to DEFAULT/PC fills AppContext.Current, which the parameterless proxies
            // used later depend on.
            authentication.ConnectToProject("DEFAULT", "PC");
            return authentication;
        }

        private ResourceProxy<HostResource> Hosts()
        {
            // No URI is set, so the proxy takes its address from AppContext.Current; the
            // server-down case relies on this.
            return new ResourceProxy<HostResource>(new RestProxySettings { UriSuffix = "hosts" });
        }

        private HostResource NewHost(ResourceProxy<HostResource> hosts, string name, int? priority = null)
        {
            return hosts.Create(new HostResource { Name = name, Priority = priority });
        }

        private string TempFile(string name, string text)
        {
            string path = Path.Combine(_temp, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LogInListDomainsKeepAliveAndLogOut()
        {
            AuthenticationProxy authentication = LogIn();
            Assert.Equal("alice", AppContext.Current.UserName);
            string user;
            Assert.True(IXVEVO.PC.Security.SSO.SSOWrapper.Instance.Validate(AppContext.Current.AuthenticationToken, out user));
            Assert.Equal("alice", user);

            Assert.Equal(new[] { "DEFAULT" }, authentication.GetDomains());
            Assert.Equal(new[] { "PC" }, authentication.GetProjects("DEFAULT"));
            // Passing true as the second argument adds LAB_PROJECT to the PC project the plain
            // call returns, and an unknown domain gives an empty list.
            Assert.Equal(new[] { "PC", "LAB_PROJECT" }, authentication.GetProjects("DEFAULT", true));
            Assert.Empty(authentication.GetProjects("NONE", true));
            authentication.Ping();
            authentication.CloseSession();

            // The token is saved before logging out because LogOut sets AppContext.Current to
            // null.
            string token = AppContext.Current.AuthenticationToken;
            authentication.LogOut();
            Assert.Null(AppContext.Current);
            // The server no longer takes the token it handed out.
            AppContext.Current = new AppContext(_alm.UriPrefix, "DEFAULT", "PC", "alice") { AuthenticationToken = token };
            Assert.Throws<AuthenticationException>(() => authentication.Ping());

            // An external login uses the server's external-user header instead of a password, and
            // Ping succeeds again afterwards.
            authentication.LogInExternal("alice", _alm.Store.ExternalUserHeader);
            Assert.Equal("alice", AppContext.Current.UserName);
            authentication.Ping();
        }

        [Fact]
        public void EntitiesAreCreatedReadUpdatedQueriedCopiedAndDeleted()
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            HostResource created = NewHost(hosts, "h1", 3);
            // The first entity created on a fresh server gets ID 1.
            Assert.Equal(1, created.ID);
            Assert.Equal("h1", hosts.GetResource(created.ID).Name);

            created.Name = "renamed";
            hosts.Update(created.ID, created);
            HostResource read = hosts.GetResource(created.ID);
            Assert.Equal(new object[] { "renamed", 3 }, new object[] { read.Name, read.Priority });

            IResourceList<HostResource> many = new ResourceList<HostResource>();
            for (int i = 0; i < 120; i++)
            {
                many.Add(new HostResource { Name = "bulk" + i, Priority = i % 2 });
            }
            IResourceList<HostResource> bulk = hosts.Create(many);
            // 120 bulk hosts plus the first host make 121, which also checks that
            // GetResources(null) reads past the first page.
            Assert.Equal(121, hosts.GetResources(null).Count);

            Filter filter = new Filter { Query = new NameValueCollection { { "name", "'bulk1*'" }, { "priority", "1" } } };
            // Odd i gives priority 1, so bulk10 is skipped and the matches run bulk1, bulk11,
            // bulk13 and so on.
            Assert.Equal(new[] { "bulk1", "bulk11", "bulk13", "bulk15", "bulk17", "bulk19" }, hosts.GetResources(filter).Select(h => h.Name).Take(6));

            foreach (HostResource host in bulk.Take(3))
            {
                host.Priority = 9;
            }
            // The list update changes only the three modified hosts, so exactly three end up with
            // priority 9.
            hosts.Update(new ResourceList<HostResource> { bulk[0], bulk[1], bulk[2] });
            Assert.Equal(3, hosts.GetResources(new Filter { Query = new NameValueCollection { { "priority", "9" } } }).Count);

            // Copying under parent 77 creates one host whose parent-id is 77 and which keeps the
            // source's name.
            hosts.Copy(new[] { created.ID }, 77);
            HostResource copy = hosts.GetResources(new Filter { Query = new NameValueCollection { { "parent-id", "77" } } }).Single();
            Assert.Equal("renamed", copy.Name);

            hosts.Delete(created.ID);
            hosts.Delete(bulk.Select(h => h.ID).ToList());
            // After both deletes only the copy remains.
            Assert.Equal(new[] { copy.ID }, hosts.GetResources(null).Select(h => h.ID));
        }

        [Fact]
        public void EntitiesAreLockedAndVersioned()
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            HostResource host = NewHost(hosts, "h");

            Assert.Equal(LockStatus.UNLOCKED, hosts.GetLockStatus(host.ID));
            hosts.Lock(host.ID);
            Assert.Equal(LockStatus.LOCKED_BY_ME, hosts.GetLockStatus(host.ID));
            hosts.UnLock(host.ID);
            Assert.Equal(LockStatus.UNLOCKED, hosts.GetLockStatus(host.ID));

            // CheckOut returns the entity with its new version-control status.
            Assert.Equal("Checked_Out", hosts.CheckOut(host.ID, "edit", null).VcStatus);
            host.Name = "v1";
            hosts.Update(host.ID, host);
            hosts.CheckIn(host.ID, "first");
            // Checking in creates version 1 with the name set while the entity was checked out.
            Assert.Equal(new object[] { "Checked_In", 1 }, new object[] { hosts.GetResource(host.ID).VcStatus, hosts.GetResource(host.ID).Version });

            hosts.CheckOut(host.ID, "again", 1);
            host.Name = "discarded";
            hosts.Update(host.ID, host);
            // Undoing the checkout drops the "discarded" rename, so both the current read and the
            // version 1 read show the checked-in name.
            hosts.UndoCheckOut(host.ID);
            Assert.Equal("v1", hosts.GetResource(host.ID).Name);
            Assert.Equal("v1", hosts.GetResource(host.ID, 1).Name);
        }

        [Fact]
        public void StorageFilesZipsAndAttachmentsTravel()
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            int id = NewHost(hosts, "h").ID;
            int cancelNotices = 0;
            // Counts each cancel offer raised by the uploads.
            hosts.CancelOperationAvailable += (sender, e) => cancelNotices++;

            hosts.UploadFileToStorage(id, TempFile("a.txt", "alpha"));
            // The download returns the number of bytes written, which is 5 for "alpha".
            Assert.Equal(5, hosts.DownloadFileFromStorage(id, "a.txt", Path.Combine(_temp, "a.out")));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(_temp, "a.out")));

            string zip = Path.Combine(_temp, "in.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("dir/b.txt").Open()))
                {
                    writer.Write("beta");
                }
            }
            // The zip is extracted into storage with its folder kept, so the entry is later read
            // as dir/b.txt.
            hosts.UploadZipFileAndExtractInStorage(id, zip, true);
            // Each upload offers its request for cancelling once.
            Assert.Equal(2, cancelNotices);
            MemoryStream b = new MemoryStream();
            hosts.DownloadFileFromStorage(id, "dir/b.txt", b);
            Assert.Equal("beta", Encoding.UTF8.GetString(b.ToArray()));

            string all = Path.Combine(_temp, "all.zip");
            hosts.DownloadStorageAsZip(id, all, false);
            using (ZipArchive archive = ZipFile.OpenRead(all))
            {
                Assert.Equal(new[] { "a.txt", "dir/b.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
            hosts.UploadPatchFile(id, TempFile("p.bin", "patch"), "2026-01-01 00:00:00");
            string archived = Path.Combine(_temp, "archive.zip");
            // The archive download reports a size above zero and holds the uploaded patch under
            // patches/.
            Assert.True(hosts.DownloadArchive(id, null, archived) > 0);
            using (ZipArchive read = ZipFile.OpenRead(archived))
            {
                Assert.Contains("patches/p.bin", read.Entries.Select(e => e.FullName));
            }
            hosts.DeleteFile(id, "a.txt");
            // A deleted file raises EntityNotFoundException instead of returning an empty stream.
            Assert.Throws<EntityNotFoundException>(() => hosts.DownloadFileFromStorage(id, "a.txt", new MemoryStream()));

            AttachmentProbe attachment = new AttachmentProbe { Name = "notes.txt", Data = new MemoryStream(Encoding.UTF8.GetBytes("gamma")) };
            Assert.Equal("notes.txt", hosts.UploadAttachment(id, attachment));
            IAttachment listed = hosts.GetListAttachments(id).Single();
            // The listed attachment keeps its name, and its size is the 5 bytes of "gamma".
            Assert.Equal(new object[] { "notes.txt", 5L }, new object[] { listed.Name, listed.FileSize });
            Stream data = hosts.DownloadAttachment(id, listed.ID).Data;
            // The stream is rewound so reading starts at its first byte whatever position the
            // proxy left it at.
            data.Position = 0;
            Assert.Equal("gamma", new StreamReader(data).ReadToEnd());
        }

        /// <summary>
        /// A minimal IAttachment carrying only the data the upload needs.
        /// </summary>
        private class AttachmentProbe : IAttachment
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public DateTime LastModified { get; set; }
            public long FileSize { get; set; }
            public Stream Data { get; set; }
        }

        [Fact]
        public void CommandsRestCommandProxiesAndAudits()
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            HostResource host = NewHost(hosts, "h");
            host.Name = "h2";
            hosts.Update(host.ID, host);

            Resource input = new Resource();
            input["mode"] = "fast";
            Resource output = new Resource();
            hosts.ExecuteCommand(host.ID, "reconfigure", input, output);
            // The server echoes the command's input and adds the entity id, which shows the input
            // reached the right entity.
            Assert.Equal(new object[] { "fast", host.ID.ToString() }, new object[] { output["mode"], output["entity-id"] });

            // The JSON command returns the server's echo of the command path and request body.
            Assert.Equal("{\"command\":\"deprovision/requests\",\"request\":{\"hostIds\":[1]}}", hosts.ExecuteJsonCommand("deprovision/requests", "{\"hostIds\":[1]}"));
            List<Audit> audits = hosts.GetResourceAudit(host.ID);
            // Two audit entries are expected, one for the create and one for the update, both made
            // by the logged-in user.
            Assert.Equal(new[] { "alice", "alice" }, audits.Select(a => a.ModifiedBy));

            // The context has an empty user and token and points at LAB_PROJECT, and the command
            // proxy is expected to work with it.
            AppContext.Current = new AppContext { UriPrefix = _alm.UriPrefix, Domain = "DEFAULT", Project = "LAB_PROJECT", UserName = "", AuthenticationToken = "" };
            IHostOperations operations = new SSERestCommandProxyHelper<IHostOperations, HostOperations>().CreateProxy(new RestProxySettings());
            // A host version checked against lowest server version 2.0 gives "Y", while against
            // 3.0 the call returns the configured server version 2.5.
            Assert.Equal("Y", operations.ValidateHostVersion("12.0", "2.0", "host1"));
            Assert.Equal("2.5", operations.ValidateHostVersion("12.0", "3.0", "host1"));
            // The server recorded the host-name input under the name given in its RestCommandInput
            // attribute.
            Assert.Equal("host1", _alm.Store.HostEvents.Last().Inputs["host-name"]);
            Assert.Contains("Unmapped", Assert.Throws<IXVEVO.PC.Rest.Exceptions.RestCommonException>(() => operations.Unmapped()).Message);
        }

        [Fact]
        public void ServerMetadataAndEventLogCalls()
        {
            LogIn();
            ServerProxy server = new ServerProxy();
            // The server time must fall within one minute of local time.
            Assert.InRange(server.GetTime().Time, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal("y", server.GetSiteParameter("USE_LOCAL_HELP"));
            // An unknown site parameter reads as an empty string, not null.
            Assert.Equal("", server.GetSiteParameter("NO_SUCH_PARAM"));
            Assert.True(server.IsUseLocalHelp());
            // The blank pair in PC_LIMITED_PROJECTS is skipped, while the raw parameter below
            // still returns it unchanged.
            Assert.Equal(new[] { "DEFAULT/PC", "OTHER/LAB" }, server.GetTLimitedProjects().Select(p => p.Key + "/" + p.Value));
            Assert.Equal("DEFAULT,PC; ,x;OTHER,LAB", server.GetSiteParam("PC_LIMITED_PROJECTS"));
            // Changing the log level returns the previous level, and the Store then holds the new
            // level and mock status.
            Assert.Equal("INFO", server.ChangeServerLogLevel("DEBUG"));
            server.SetMockStatus(true);
            Assert.Equal(new object[] { "DEBUG", true }, new object[] { _alm.Store.LogLevel, _alm.Store.MockStatus });
            Assert.True(server.GetServerLog(Path.Combine(_temp, "log.zip")) > 0);

            MetadataProxy metadata = new MetadataProxy();
            Assert.Equal("Host Properties", metadata.GetList(-1322).Name);
            Assert.Equal(-1339, metadata.GetField("LabHost", "allocation-properties").ListId);
            Assert.True(metadata.GetPermissions("host").Create);
            // The single extension is the one configured on the PC project, with its display name
            // and the server version.
            IXVEVO.PC.BL.Metadata.Extension extension = metadata.GetExtensions().Single();
            Assert.Equal(new[] { "PCPROJECT", "Performance project", "2.5" }, new[] { extension.Name, extension.DisplayName, extension.Version });

            EventLogData data = new EventLogData { TemplateName = "Login", ActionParams = { "a1" }, ContextParams = { "c1", "c2" } };
            new EventLogProxy().Write(data);
            EventLogRecord written = _alm.Store.FindProject("DEFAULT", "PC").EventLogs.Single();
            // The written record lands in DEFAULT/PC under the logged-in user, with context
            // parameters kept in order and no description parameters.
            Assert.Equal(new object[] { "Login", "a1", "c1;c2", 0, "alice" },
                new object[] { written.TemplateName, written.ActionParams.Single(), string.Join(";", written.ContextParams), written.DescriptionParams.Count, written.User });
        }

        /// <summary>
        /// Each case maps a failure to the exception type and HTTP status the client raises; server
        /// down has status 0 because no response arrives.
        /// </summary>
        [Theory]
        [InlineData("unknown entity id", typeof(EntityNotFoundException), HttpStatusCode.NotFound)]
        [InlineData("wrong password", typeof(AuthenticationException), HttpStatusCode.Unauthorized)]
        [InlineData("viewer writes", typeof(PCRemoteException), HttpStatusCode.Forbidden)]
        [InlineData("unknown resource", typeof(EntityNotFoundException), HttpStatusCode.NotFound)]
        [InlineData("malformed body", typeof(PCRemoteException), HttpStatusCode.InternalServerError)]
        [InlineData("server down", typeof(ServerUnavailableException), (HttpStatusCode)0)]
        public void ServerErrorsBecomeTheRegisteredExceptions(string error, Type expected, HttpStatusCode status)
        {
            Action call;
            switch (error)
            {
                case "wrong password": call = () => new AuthenticationProxy(_alm.UriPrefix).LogIn("alice", "nope", "PC REST Client"); break;
                case "viewer writes": LogIn("victor", "pw"); call = () => NewHost(Hosts(), "x"); break;
                // ExcludeUriPrefix drops the project prefix from the address, so the request
                // reaches no known resource and gets NotFound.
                case "unknown resource": LogIn(); call = () => new ResourceProxy<HostResource>(new RestProxySettings { UriSuffix = "hosts", ExcludeUriPrefix = true }).GetResource(1); break;
                case "malformed body": LogIn(); call = () => Hosts().ExecuteCustomCommand("run", "now", "POST", "<Entity"); break;
                // A newly taken free port has nothing listening on it, so the request gets no
                // response at all.
                case "server down": LogIn(); AppContext.Current.UriPrefix = "http://127.0.0.1:" + AlmServerHost.FreePort() + "/qcbin"; call = () => Hosts().GetResource(1); break;
                // Id 42 was never created on this server, so the read fails with NotFound.
                default: LogIn(); call = () => Hosts().GetResource(42); break;
            }
            // The cast works because every expected type is a PCRemoteException.
            PCRemoteException e = (PCRemoteException)Assert.Throws(expected, call);
            Assert.Equal(status, e.StatusCode);
            if (error == "viewer writes")
            {
                // A forbidden write also carries the server's error id in the exception data.
                Assert.Equal("permission-denied", e.Data["server_id_string"]);
            }
        }

        /// <summary>
        /// Pages hold 100 items and reading stops at a short page: 0 items gives one empty page,
        /// 100 gives a full page plus an empty one, and 250 gives 100, 100 and then 50.
        /// </summary>
        [Theory]
        [InlineData(0, 1)]
        [InlineData(100, 2)]
        [InlineData(250, 3)]
        public void PagingReadsPagesOfHundredUntilAShortOne(int count, int pages)
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            if (count > 0)
            {
                IResourceList<HostResource> many = new ResourceList<HostResource>();
                for (int i = 0; i < count; i++)
                {
                    many.Add(new HostResource { Name = "n" + i });
                }
                hosts.Create(many);
            }
            // Only request log lines written after this point are counted, so the create calls are
            // excluded.
            int before = _alm.Store.RequestLog.Count;
            Assert.Equal(count, hosts.GetResources(null).Select(h => h.ID).Distinct().Count());
            Assert.Equal(pages, _alm.Store.RequestLog.Skip(before).Count(line => line.Contains("page-size=100")));

            int total;
            // The paged overload returns at most 10 items but reports the full count through
            // total.
            Assert.Equal(Math.Min(count, 10), hosts.GetResources(null, 10, 1, out total).Count);
            Assert.Equal(count, total);
        }

        [Fact]
        public void QueriesAreBuiltFromFiltersIdsAndRawAlmQueries()
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            foreach (string name in new[] { "web one", "web two", "db" })
            {
                // The priority is the name's length, giving 7 to both web hosts and 2 to db.
                NewHost(hosts, name, name.Length);
            }
            Assert.Equal(new[] { "web one", "web two" }, hosts.GetResources(new Filter { Query = new NameValueCollection { { "name", "'web*'" } } }).Select(h => h.Name));
            // Ids 2 and 3 are the second and third hosts created.
            Assert.Equal(new[] { "db", "web two" }, hosts.GetResourcesByIds(new[] { 2, 3 }).Select(h => h.Name).OrderBy(n => n));
            Filter raw = new Filter { AlmQueryString = "{priority[>=7]}", Query = new NameValueCollection { { "name", "'*one' or 'db'" } }, Sorting = new List<Filter.Sort> { new Filter.Sort { Field = "name", Order = Filter.Sort.Direction.DESC } } };
            // The raw query keeps priority 7 and above and the name query keeps *one or db, so db,
            // with priority 2, is dropped and only web one remains.
            Assert.Equal(new[] { "web one" }, hosts.GetResources(raw).Select(h => h.Name));
            int total;
            Assert.Equal(new[] { "web two", "web one" }, hosts.GetResourcesAlmQuery(new Dictionary<string, string> { { "query", "{name['web*']}" }, { "order-by", "{name[DESC]}" } }, out total).Select(h => h.Name));
        }

        [Fact]
        public void UpdatesSendOnlyTheChangedWritableFields()
        {
            LogIn();
            ResourceProxy<HostResource> hosts = Hosts();
            HostResource host = NewHost(hosts, "h", 1);
            EntityRecord stored = _alm.Store.FindProject("DEFAULT", "PC").Collection("hosts").Entities[host.ID];
            stored.Set("name", "changed on the server");
            host.Priority = 2;
            // Only the changed priority is sent, so the name changed on the server survives the
            // update.
            hosts.Update(host.ID, host);
            HostResource read = hosts.GetResource(host.ID);
            Assert.Equal(new object[] { "changed on the server", 2 }, new object[] { read.Name, read.Priority });
            // Once sent, the priority is no longer a change, so a later update keeps the server's.
            stored.Set("priority", "5");
            hosts.Update(host.ID, host);
            Assert.Equal(5, hosts.GetResource(host.ID).Priority);
        }

        public class TaskResource : Resource
        {
            public TaskResource() : base("lab-task") { }

            /// <summary>
            /// Parameters are stored on the server as an HTML-encoded XML dictionary.
            /// </summary>
            [FieldName("parameters")] public Dictionary<string, IXVEVO.PC.QC.Common.MaintenanceTaskManagement.TaskParameterValue> Parameters { get; set; }
        }

        [Fact]
        public void TaskParametersAreReadFromTheirSerializedDictionary()
        {
            LogIn();
            ResourceProxy<TaskResource> tasks = new ResourceProxy<TaskResource>(new RestProxySettings { UriSuffix = "lab-tasks" });
            tasks.Create(new TaskResource());
            string parameters = "<dictionary><item><key><string>MAX_RETRIES</string></key><value><TaskParameterValue><Value>3</Value></TaskParameterValue></value></item></dictionary>";
            _alm.Store.FindProject("DEFAULT", "PC").Collection("lab-tasks").Entities[1].Set("parameters", System.Web.HttpUtility.HtmlEncode(parameters));
            // The client decodes and deserializes the dictionary, so the stored value 3 reads back
            // under MAX_RETRIES.
            Assert.Equal("3", tasks.GetResource(1).Parameters["MAX_RETRIES"].Value);
        }

        [Theory]
        [InlineData(false, "alice")]
        [InlineData(true, "_pc_system_")]
        public void SsoProviderMintsATokenPerRequestForTheUserOrTheSystem(bool asSystem, string tokenUser)
        {
            // The old token and the impersonation flag show whether the provider replaces the
            // stored token.
            AppContext.Current = new AppContext("http://127.0.0.1/qcbin", "D", "P", "Alice") { AuthenticationToken = "old", ShouldImpersonateAsSystem = asSystem };
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1/qcbin/rest/x");
            request.CookieContainer = new CookieContainer();
            new SSOAuthenticationProvider().UpdateRequest(request);
            // The provider sets a freshly minted token as the LWSSO_COOKIE_KEY cookie on the
            // request.
            string token = request.CookieContainer.GetCookies(request.RequestUri)["LWSSO_COOKIE_KEY"].Value;
            string user;
            Assert.True(IXVEVO.PC.Security.SSO.SSOWrapper.Instance.Validate(token, out user));
            // A user token is for the context user and replaces the stored token, while a system
            // token is for the system user and leaves "old" in place.
            Assert.Equal(new[] { tokenUser, asSystem ? "old" : token }, new[] { user, AppContext.Current.AuthenticationToken });
        }

        [Fact]
        public void RequestsCarryTheTokenCookieAndTheUserHashAndResponsesYieldTheirCookie()
        {
            AppContext.Current = new AppContext("http://127.0.0.1/qcbin", "D", "P", "Alice") { AuthenticationToken = "tok" };
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1/qcbin/rest/x");
            request.CookieContainer = new CookieContainer();
            new BasicAuthenticationProvider().UpdateRequest(request);
            // The basic provider sends a hash of the user name in the PtAL header and the context
            // token as a cookie.
            Assert.Equal(MD5HashCalculator.ComputeHashValue("Alice", "UTF-8"), request.Headers["PtAL"]);
            Assert.Equal("LWSSO_COOKIE_KEY=tok", request.CookieContainer.GetCookieHeader(request.RequestUri));
            // This pins the hash routine's output for a fixed input.
            Assert.Equal("7ac66c0f148de9519b8bd264312c4d64", MD5HashCalculator.ComputeHashValue("abcdefg", "UTF-8"));

            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add("Set-Cookie", "QCSession=abc; Path=/; Expires=Thu, 01 Jan 2037 00:00:00 GMT");
            headers.Add("Set-Cookie", "LWSSO_COOKIE_KEY=a-b_c; Path=/");
            // Each name's value is read from its own Set-Cookie header up to the first ';', a
            // value containing '-' and '_' comes back whole, and an absent cookie gives null.
            Assert.Equal(new[] { "a-b_c", "abc", null }, new[] { "LWSSO_COOKIE_KEY", "QCSession", "Other" }.Select(n => CookieProbe.Read(headers, n)));
        }
    }
}
