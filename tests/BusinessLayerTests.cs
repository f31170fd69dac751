/*
 * Exercises the REST-backed business layer end to end against an AlmServerHost that each test
 * instance starts on a free port with a freshly configured Store. Every BL and entity is resolved
 * through BLRegistry, and every test then checks two things: what the BL answers, and the raw
 * records the server kept in the Store. LogIn has to run first. It puts the acting user and
 * project into AppContext.Current, and BLs resolved afterwards without arguments act for that
 * user. Dispose clears that context, stops the server and deletes the temporary folder, so no
 * login, record or file carries over to the next test.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using AlmServer;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Collaborations;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.EventLog;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.LegacyApi;
using IXVEVO.PC.BL.Licenses;
using IXVEVO.PC.BL.LoadTestDemands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Metadata;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.Patches;
using IXVEVO.PC.BL.PCServers;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.ReservationDemands;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.BL.TaskLogs;
using IXVEVO.PC.BL.Tasks;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.TestSetFolders;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.LTOM.Model;
using Xunit;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The business layer (031 contracts, 032 REST-backed BLs) as a caller uses it: every BL comes
    /// from BLRegistry (dat/IXVEVO.PC.BL.xml) and talks to the ALM stand-in (stubs/AlmServer),
    /// which each test starts on a free port.
    /// </summary>
    public class BusinessLayerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own Store, port
        /// and server host, and no records are shared between tests.
        /// </summary>
        private readonly AlmServerHost _alm;
        /// <summary>
        /// A unique folder under the system temp path, created in the constructor and deleted
        /// recursively in Dispose. The "N" format writes the Guid as 32 hex digits without dashes,
        /// which keeps the folder name plain.
        /// </summary>
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "bl-" + Guid.NewGuid().ToString("N"));

        public BusinessLayerTests()
        {
            // The Store is configured before the host starts, so the users, projects and site
            // parameters exist before any request arrives.
            Store store = new Store();
            // The tests rely on three semicolon-separated lists. The first lists users as
            // name:password, and the third entry adds a viewer role that is refused permissions
            // later. The second lists domain/project pairs, and the PCPROJECT suffix on DEFAULT/PC
            // is the extension the metadata test finds. The third holds site parameters as
            // KEY=VALUE, and SERVER_LANGUAGE is read back through IServerBL.
            store.Configure("alice:secret;bob:pw;victor:pw:viewer", "DEFAULT/PC:PCPROJECT;DEFAULT/LAB_PROJECT;OTHER/LAB", "SERVER_LANGUAGE=GERMAN");
            // The free port is chosen before Start. The UriPrefix passed to the authentication BL
            // in LogIn therefore addresses this instance's server only.
            _alm = new AlmServerHost(store, AlmServerHost.FreePort());
            _alm.Start();
            // The upload and download test writes its local files into this folder.
            Directory.CreateDirectory(_temp);
        }

        public void Dispose()
        {
            // LogIn stores the logged-in user in AppContext.Current, and BLs resolved later read
            // it from there. Resetting it means the next test starts with nobody logged in.
            AppContext.Current = null;
            _alm.Dispose();
            // The recursive delete also removes the files the storage test wrote and downloaded.
            Directory.Delete(_temp, true);
        }

        /// <summary>
        /// Resolves the authentication BL with an anonymous object whose uriPrefix property carries
        /// the server address, asserts a successful login and connects to DEFAULT/PC. Every
        /// collection the tests inspect lives in that project. Calling it again with other
        /// credentials switches the acting user, which the lock test relies on. The BL is returned
        /// for tests that go on to open sessions or log out.
        /// </summary>
        private IAuthenticationBL LogIn(string user = "alice", string password = "secret")
        {
            IAuthenticationBL authentication = BLRegistry.Resolve<IAuthenticationBL>(new { uriPrefix = _alm.UriPrefix });
            Assert.Equal(LoginResult.Success, authentication.LogIn(user, password));
            authentication.ConnectToProject("DEFAULT", "PC");
            return authentication;
        }

        [Fact]
        public void LogInSessionDomainsProjectsPermissionsAndLogOut()
        {
            IAuthenticationBL authentication = BLRegistry.Resolve<IAuthenticationBL>(new { uriPrefix = _alm.UriPrefix });
            // A wrong password is reported as UnAuthorized instead of throwing, so the test can
            // check it before the real login replaces the BL.
            Assert.Equal(LoginResult.UnAuthorized, authentication.LogIn("alice", "wrong"));
            authentication = LogIn();
            // OpenSession registers the context's authentication token among the Store's open
            // sessions. CloseSession later removes it again.
            authentication.OpenSession();
            Assert.Contains(_alm.Store.OpenSessions, t => t == AppContext.Current.AuthenticationToken);
            // Only DEFAULT is answered, even though the Store also configures a project in the
            // OTHER domain.
            Assert.Equal(new[] { "DEFAULT" }, authentication.GetDomains());
            // The projects come back in the order they were configured, with PC before
            // LAB_PROJECT.
            Assert.Equal(new[] { "PC", "LAB_PROJECT" }, authentication.GetProjects("DEFAULT", true));

            // Resolved with no arguments after the login, so the answers below are given for the
            // user held in AppContext.Current.
            IAuthorizationManager authorization = BLRegistry.Resolve<IAuthorizationManager>();
            // PermissionTypes are combined as flags here; the default user is granted the combined
            // CREATE and UPDATE mask on hosts.
            Assert.True(authorization.IsAuthorized("host", PermissionTypes.CREATE | PermissionTypes.UPDATE));
            Assert.True(authorization.IsActionAllowed("run", "StartPCRun"));
            // The single-argument overload is checked with an action name only, without the entity
            // type the call above passes.
            Assert.True(authorization.IsActionAllowed("start-run"));

            // The session is closed before logging out, and the Store shows no open sessions left.
            authentication.CloseSession();
            Assert.Empty(_alm.Store.OpenSessions);
            authentication.LogOut();
            // LogOut removes the shared context entirely instead of just clearing its token.
            Assert.Null(AppContext.Current);

            // The viewer-role user is refused both the permission and the action. This shows the
            // earlier answers come from the user's role rather than from fixed values.
            LogIn("victor", "pw");
            authorization = BLRegistry.Resolve<IAuthorizationManager>();
            Assert.False(authorization.IsAuthorized("host", PermissionTypes.CREATE));
            Assert.False(authorization.IsActionAllowed("start-run"));
        }

        /// <summary>
        /// Hosts map several typed properties to text fields on the server. SSLEnabled is stored as
        /// Y or N, and Purposes as its text, so this test checks the stored record as well as the
        /// typed entity read back.
        /// </summary>
        [Fact]
        public void HostsAreCreatedReadUpdatedQueriedAndDeletedWithTheirFieldRules()
        {
            LogIn();
            IHostBL hosts = BLRegistry.Resolve<IHostBL>();
            IHost host = BLRegistry.Resolve<IHost>();
            host.Name = "lg1";
            host.IPAddress = "10.0.0.5";
            host.SSLEnabled = true;
            host.Purposes = new HostPurposes("Load Generator");
            host.State = HostState.Operational;
            // Create answers the created entity. Its ID is the key of the server record looked up
            // below.
            int id = hosts.Create(host).ID;
            // The list overload of Create saves several hosts in one call. Named sets each name
            // and then runs the fill action on the same entity before it is sent.
            hosts.Create(new List<IHost> { Named(BLRegistry.Resolve<IHost>(), "ctl", h => h.Purposes = new HostPurposes("Controller")),
                                           Named(BLRegistry.Resolve<IHost>(), "qtp", h => h.Purposes = new HostPurposes("QTP")) });

            // `stored` is the record object the Store holds, not a copy of it. The assertion after
            // the later update therefore sees the change without a new lookup.
            EntityRecord stored = _alm.Store.FindProject("DEFAULT", "PC").Collection("hosts").Entities[id];
            // true is written as "Y"; the partial update below shows false written as "N".
            Assert.Equal("Y", stored.Get("ssl-enabled"));
            Assert.Equal("Load Generator", stored.Get("purpose"));
            IHost read = hosts.Get(id);
            // IsLoadGenerator and IsController are worked out from the Purposes text. A host
            // created only for load generation is therefore not a controller.
            Assert.True(read.SSLEnabled && read.IsLoadGenerator && !read.IsController);
            Assert.Equal(HostState.Operational, read.State);
            Assert.Equal("10.0.0.5", read.IPAddress);
            // A field that no host was sent with is answered too (empty), so setting it later saves it.
            read.Description = "rack 3";
            // Update sends the whole entity that was read back, including the newly set
            // description.
            hosts.Update(id, read);
            Assert.Equal("rack 3", hosts.Get(id).Description);

            // PC hosts only: the QTP host has no PC purpose
            Assert.Equal(new[] { "ctl", "lg1" }, hosts.GetByNames(new[] { "lg1", "ctl", "qtp" }).Select(h => h.Name).OrderBy(n => n));
            // A fresh entity with only SSLEnabled set works as a partial update. The stored flag
            // changes, while the name given at creation survives, as the next two assertions show.
            IHost change = BLRegistry.Resolve<IHost>();
            change.SSLEnabled = false;
            hosts.Update(id, change);
            Assert.Equal("N", stored.Get("ssl-enabled"));
            Assert.Equal("lg1", hosts.Get(id).Name);
            hosts.Delete(id);
            // After Delete, TryGet answers null rather than an entity.
            Assert.Null(hosts.TryGet(id));
        }

        /// <summary>
        /// Sets Name, runs the optional fill action and returns the same entity, so a configured
        /// entity can go straight into Create. The INamedEntity constraint is what gives access to
        /// Name for any entity type.
        /// </summary>
        private static T Named<T>(T entity, string name, Action<T> fill = null) where T : INamedEntity
        {
            entity.Name = name;
            if (fill != null)
            {
                fill(entity);
            }
            return entity;
        }

        /// <summary>
        /// Each row holds a BL interface, its entity interface and the Store collection the entity
        /// is saved in. Monitor profiles, monitors over firewall and analysis templates all share
        /// the "resources" collection, so the collection name alone does not tell these kinds
        /// apart.
        /// </summary>
        public static IEnumerable<object[]> NamedEntityBLs()
        {
            return new[]
            {
                new object[] { typeof(IXVEVO.PC.BL.HostPools.IHostPoolBL), typeof(IXVEVO.PC.BL.HostPools.IHostPool), "host-pools" },
                new object[] { typeof(IXVEVO.PC.BL.AutHosts.IAutHostBL), typeof(IXVEVO.PC.BL.AutHosts.IAutHost), "aut-hosts" },
                new object[] { typeof(IXVEVO.PC.BL.AutPools.IAutPoolBL), typeof(IXVEVO.PC.BL.AutPools.IAutPool), "aut-host-pools" },
                new object[] { typeof(IXVEVO.PC.BL.Locations.ILocationBL), typeof(IXVEVO.PC.BL.Locations.ILocation), "locations" },
                new object[] { typeof(IXVEVO.PC.BL.MIListeners.IMIListenerBL), typeof(IXVEVO.PC.BL.MIListeners.IMIListener), "mi-listeners" },
                new object[] { typeof(IXVEVO.PC.BL.Diagnostics.IDiagnosticsServerBL), typeof(IXVEVO.PC.BL.Diagnostics.IDiagnosticsServer), "diagnostics-servers" },
                new object[] { typeof(IXVEVO.PC.BL.Diagnostics.IDiagnosticsMediatorBL), typeof(IXVEVO.PC.BL.Diagnostics.IDiagnosticsMediator), "diagnostics-mediators" },
                new object[] { typeof(IXVEVO.PC.BL.PCServers.IPCServerBL), typeof(IXVEVO.PC.BL.PCServers.IPCServer), "servers" },
                new object[] { typeof(IXVEVO.PC.BL.Patches.IPatchBL), typeof(IXVEVO.PC.BL.Patches.IPatch), "patches" },
                new object[] { typeof(IXVEVO.PC.BL.LinkedApplications.ILinkedApplicationBL), typeof(IXVEVO.PC.BL.LinkedApplications.ILinkedApplication), "pc-linked-applications" },
                new object[] { typeof(IXVEVO.PC.BL.Tests.ITestBL), typeof(IXVEVO.PC.BL.Tests.ITest), "tests" },
                new object[] { typeof(IXVEVO.PC.BL.TestFolders.ITestFolderBL), typeof(IXVEVO.PC.BL.TestFolders.ITestFolder), "test-folders" },
                new object[] { typeof(IXVEVO.PC.BL.TestSets.ITestSetBL), typeof(IXVEVO.PC.BL.TestSets.ITestSet), "test-sets" },
                new object[] { typeof(IXVEVO.PC.BL.TestSetFolders.ITestSetFolderBL), typeof(IXVEVO.PC.BL.TestSetFolders.ITestSetFolder), "test-set-folders" },
                new object[] { typeof(IXVEVO.PC.BL.Resources.IResourceBL), typeof(IXVEVO.PC.BL.Resources.IResource), "resources" },
                new object[] { typeof(IXVEVO.PC.BL.ResourceFolders.IResourceFolderBL), typeof(IXVEVO.PC.BL.ResourceFolders.IResourceFolder), "resource-folders" },
                new object[] { typeof(IXVEVO.PC.BL.MonitorProfiles.IMonitorProfileBL), typeof(IXVEVO.PC.BL.MonitorProfiles.IMonitorProfile), "resources" },
                new object[] { typeof(IXVEVO.PC.BL.MonitorsOverFirewall.IMonitorOverFirewallBL), typeof(IXVEVO.PC.BL.MonitorsOverFirewall.IMonitorOverFirewall), "resources" },
                new object[] { typeof(IXVEVO.PC.BL.AnalysisTemplates.IAnalysisTemplateBL), typeof(IXVEVO.PC.BL.AnalysisTemplates.IAnalysisTemplate), "resources" },
                new object[] { typeof(IXVEVO.PC.BL.Topologies.ITopologyBL), typeof(IXVEVO.PC.BL.Topologies.ITopology), "topologies" },
                new object[] { typeof(IXVEVO.PC.BL.TopologyFolders.ITopologyFolderBL), typeof(IXVEVO.PC.BL.TopologyFolders.ITopologyFolder), "topology-folders" },
                new object[] { typeof(IXVEVO.PC.BL.AutEnvironment.IAUTEnvironmentBL), typeof(IXVEVO.PC.BL.AutEnvironment.IAUTEnvironment), "aut-environments" },
                new object[] { typeof(IXVEVO.PC.BL.AutEnvironment.IAUTEnvironmentFolderBL), typeof(IXVEVO.PC.BL.AutEnvironment.IAUTEnvironmentFolder), "aut-environment-folders" },
                new object[] { typeof(IXVEVO.PC.BL.AutEnvironment.IAUTEnvironmentConfigurationBL), typeof(IXVEVO.PC.BL.AutEnvironment.IAUTEnvironmentConfiguration), "aut-environment-configurations" },
                new object[] { typeof(IXVEVO.PC.BL.PAL.IPALReportBL), typeof(IXVEVO.PC.BL.PAL.IPALReport), "pal-reports" },
                new object[] { typeof(IXVEVO.PC.BL.PALFolders.IPALReportFolderBL), typeof(IXVEVO.PC.BL.PALFolders.IPALReportFolder), "pal-report-folders" },
                new object[] { typeof(IXVEVO.PC.BL.PAL.IPALDataSetBL), typeof(IXVEVO.PC.BL.PAL.IPALDataSet), "pal-data-sets" },
                new object[] { typeof(IXVEVO.PC.BL.Projects.IProjectBL), typeof(IXVEVO.PC.BL.Projects.IProject), "project-properties" },
                new object[] { typeof(IXVEVO.PC.BL.UserAssets.IUserAssetBL), typeof(IXVEVO.PC.BL.UserAssets.IUserAsset), "user-assets" },
                new object[] { typeof(IXVEVO.PC.BL.Collaborations.ICollaborationBL), typeof(IXVEVO.PC.BL.Collaborations.ICollaboration), "collaborations" },
                new object[] { typeof(IXVEVO.PC.BL.Requirements.IRequirementBL), typeof(IXVEVO.PC.BL.Requirements.IRequirement), "requirements" },
            };
        }

        /// <summary>
        /// Each named entity area: the BL and a new entity come from BLRegistry; the entity is
        /// created, read back by id and by query, renamed and deleted in the stand-in's collection.
        /// </summary>
        [Theory]
        [MemberData(nameof(NamedEntityBLs))]
        public void NamedEntitiesAreCreatedReadQueriedUpdatedAndDeleted(Type blType, Type entityType, string collection)
        {
            LogIn();
            // The BL type is only known at run time, so the generic IEntityBL<T> interface is
            // closed over the row's entity type and its methods are found by reflection.
            Type api = typeof(IEntityBL<>).MakeGenericType(entityType);
            object bl = BLRegistry.Resolve(blType);
            // `call` takes the first interface method with the given name, the same number of
            // parameters, and parameter types that each argument's runtime type is assignable to,
            // then invokes it on the resolved BL. For Create with a single entity, the list
            // overload is skipped because a list parameter cannot take an entity. Among overloads
            // with equal parameter counts, the first assignable one in GetMethods order wins.
            Func<string, object[], object> call = (name, args) => api.GetMethods().First(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a.GetType()), new Assignable())).Invoke(bl, args);

            // The entity is resolved by its interface type, and BLRegistry answers the concrete
            // class registered for it.
            INamedEntity entity = (INamedEntity)BLRegistry.Resolve(entityType);
            entity.Name = "first";
            int id = ((IEntity)call("Create", new object[] { entity })).ID;
            // NameField looks up the wire field for Name. Kinds whose name is stored under another
            // field are still checked against the right key.
            Assert.Equal("first", _alm.Store.FindProject("DEFAULT", "PC").Collection(collection).Entities[id].Get(NameField(entity)));
            Assert.Equal("first", ((INamedEntity)call("Get", new object[] { id })).Name);

            // A fresh entity carrying only the new name is sent as the update, as in the hosts
            // test.
            INamedEntity change = (INamedEntity)BLRegistry.Resolve(entityType);
            change.Name = "second";
            call("Update", new object[] { id, change });
            // Reflection answers the result as object, so it is cast through the non-generic
            // IEnumerable before the names are read.
            Assert.Equal(new[] { "second" }, ((System.Collections.IEnumerable)call("GetByIds", new object[] { new List<int> { id } })).Cast<INamedEntity>().Select(e => e.Name));
            call("Delete", new object[] { id });
            // After Delete the record has left the collection's dictionary; it is not just flagged
            // as deleted.
            Assert.False(_alm.Store.FindProject("DEFAULT", "PC").Collection(collection).Entities.ContainsKey(id));
        }

        /// <summary>
        /// Reads the FieldNameAttribute on the concrete class's Name property and answers its
        /// FieldName. When no such attribute is found, it falls back to "name".
        /// </summary>
        private static string NameField(INamedEntity entity)
        {
            var attribute = entity.GetType().GetProperty("Name").GetCustomAttributes(typeof(IXVEVO.PC.Rest.SerializationAttributes.FieldNameAttribute), true)
                .Cast<IXVEVO.PC.Rest.SerializationAttributes.FieldNameAttribute>().FirstOrDefault();
            return attribute == null ? "name" : attribute.FieldName;
        }

        /// <summary>
        /// A minimal IAttachment for the upload call. The test fills only Name and Data; the other
        /// members keep their defaults.
        /// </summary>
        private class Attachment : IXVEVO.PC.BL.IAttachment
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public DateTime LastModified { get; set; }
            public long FileSize { get; set; }
            public Stream Data { get; set; }
        }

        /// <summary>
        /// Compares types by assignability so that SequenceEqual can match runtime argument types
        /// against parameter types in the reflective call. The comparison is one-directional: the
        /// parameter must accept the argument.
        /// </summary>
        private class Assignable : IEqualityComparer<Type>
        {
            public bool Equals(Type parameter, Type argument) { return parameter.IsAssignableFrom(argument); }
            /// <summary>
            /// SequenceEqual calls only Equals. The constant hash keeps any hashing user from
            /// separating types that are assignable but not equal.
            /// </summary>
            public int GetHashCode(Type type) { return 0; }
        }

        [Fact]
        public void VersionsLocksAttachmentsAndStorageFilesGoThroughTheEntityBL()
        {
            LogIn();
            ITestBL tests = BLRegistry.Resolve<ITestBL>();
            int id = tests.Create(Named(BLRegistry.Resolve<ITest>(), "lt")).ID;

            // CheckOut takes a comment and a third argument, passed as null here; the first
            // checkout of a new test succeeds.
            Assert.Equal(CheckOutStatus.Success, tests.CheckOut(id, "edit", null).Status);
            // A second checkout by the same user is reported as AlreadyCheckedOut, with the holder
            // named in CheckOutUser, instead of throwing.
            CheckOutResult again = tests.CheckOut(id, "again", null);
            Assert.Equal(CheckOutStatus.AlreadyCheckedOut, again.Status);
            Assert.Equal("alice", again.CheckOutUser);
            // CheckInKeepOut checks in and checks out again in one call and reports both results.
            // The entity therefore remains checked out for the UndoCheckOut that follows.
            CheckInKeepOutResult keepOut = tests.CheckInKeepOut(id, "v1");
            Assert.Equal(CheckInStatus.Success, keepOut.CheckInResult.Status);
            Assert.Equal(CheckOutStatus.Success, keepOut.CheckOutResult.Status);
            Assert.Equal(UndoCheckOutStatus.Success, tests.UndoCheckOut(id).Status);
            // With nothing checked out, CheckIn and UndoCheckOut both answer NotCheckedOut as a
            // status rather than throwing.
            Assert.Equal(CheckInStatus.NotCheckedOut, tests.CheckIn(id, "none").Status);
            Assert.Equal(UndoCheckOutStatus.NotCheckedOut, tests.UndoCheckOut(id).Status);
            // Get with a version number reads that stored version. Version 1 exists because of the
            // check-in above.
            Assert.Equal("lt", tests.Get(id, 1).Name);

            // Lock answers a result whose Data holds the locked entity.
            Assert.NotNull(tests.Lock(id).Data);
            Assert.Equal(LockStatus.LOCKED_BY_ME, tests.GetLockStatus(id));
            // Logging in as the second user switches AppContext. A freshly resolved BL then acts
            // for that user, is refused, and is told which user holds the lock.
            LogIn("bob", "pw");
            LockResult<ITest> refused = BLRegistry.Resolve<ITestBL>().Lock(id);
            Assert.Equal(LockResult<ITest>.Status.AlreadyLocked, refused.LockStatus);
            Assert.Equal("alice", refused.LockingUser);
            // Switching back to the default user, who holds the lock, is needed before UnLock. The
            // earlier `tests` instance acts for the user now in the context.
            LogIn();
            tests.UnLock(id);
            Assert.Equal(LockStatus.UNLOCKED, tests.GetLockStatus(id));

            string file = Path.Combine(_temp, "a.txt");
            File.WriteAllText(file, "alpha");
            int cancelNotices = 0;
            // The handler counts every time an upload offers a cancellable operation, which the
            // existing comment below relies on.
            tests.CancelOperationAvailable += (sender, e) => cancelNotices++;
            tests.UploadFileToStorage(id, file);
            tests.UploadFileToStorage(id, file);
            // Each upload offers its request for cancelling once.
            Assert.Equal(2, cancelNotices);
            // DownloadFile answers the number of bytes written: 5, for the five characters of
            // "alpha".
            Assert.Equal(5, tests.DownloadFile(id, "a.txt", Path.Combine(_temp, "a.out")));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(_temp, "a.out")));
            tests.DeleteFile(id, "a.txt");
            // DeleteFile empties the Storage list on the test's server record, where the two
            // uploads had placed the file.
            Assert.Empty(_alm.Store.FindProject("DEFAULT", "PC").Collection("tests").Entities[id].Storage);

            // UploadAttachment answers the stored attachment's name.
            Assert.Equal("notes.txt", tests.UploadAttachment(id, new Attachment { Name = "notes.txt", Data = new MemoryStream(new byte[] { 1, 2, 3 }) }));
            // Single also asserts that exactly one attachment is listed. Its server-assigned ID is
            // what the download needs.
            IXVEVO.PC.BL.IAttachment listed = tests.GetListAttachments(id).Single();
            MemoryStream copy = new MemoryStream();
            // DownloadAttachment writes into a stream the caller supplies instead of returning the
            // bytes.
            tests.DownloadAttachment(id, listed.ID, copy);
            Assert.Equal(new byte[] { 1, 2, 3 }, copy.ToArray());
        }

        [Fact]
        public void MetadataEventLogPagesAndServerSettingsTimeAndSiteParameters()
        {
            LogIn();
            // The extension comes from the ":PCPROJECT" suffix on the project in the Store
            // configuration.
            Assert.Contains(BLRegistry.Resolve<IMetadataBL>().GetExtensions(), e => e.Name == "PCPROJECT");

            IEventLogBL eventLog = BLRegistry.Resolve<IEventLogBL>();
            // Three logs share one context string and a fourth uses another, so the paged query
            // can be checked against a filter.
            foreach (string template in new[] { "first", "second", "third" })
            {
                eventLog.Write(new EventLogData { TemplateName = template, ContextParams = { "RunId: 7;" } });
            }
            eventLog.Write(new EventLogData { TemplateName = "other", ContextParams = { "RunId: 8;" } });
            int total;
            // The arguments are page size, page number, context and total. A page size of 2 puts
            // the two newest matching logs on page 1. `total` counts all 3 matches of the context,
            // not just the page.
            Assert.Equal(new[] { "third", "second" }, eventLog.Get(2, 1, "RunId: 7;", out total).Select(e => e.Name));
            Assert.Equal(3, total);
            // With 3 matches and a page size of 2, page 2 holds only the oldest log.
            Assert.Equal(new[] { "first" }, eventLog.Get(2, 2, "RunId: 7;", out total).Select(e => e.Name));
            // A window within today finds today's logs.
            Assert.Equal(new[] { "other" }, eventLog.GetAll("RunId: 8;", DateTime.Now, TimeSpan.FromMinutes(5)).Select(e => e.Name));

            IServerBL server = BLRegistry.Resolve<IServerBL>();
            // The server clock is read over the wire, so it is compared with a five-minute
            // tolerance.
            Assert.True(Math.Abs((server.GetTime().Time - DateTime.Now).TotalMinutes) < 5);
            Assert.Equal("GERMAN", server.GetSiteParam("SERVER_LANGUAGE"));
            // The GERMAN language site parameter yields the culture named "de".
            Assert.Equal("de", ServerCulture.GetCulture().Name);
            // ChangeServerLogLevel answers the previous level, INFO. The Store then holds the new
            // one.
            Assert.Equal("INFO", server.ChangeServerLogLevel("DEBUG"));
            Assert.Equal("DEBUG", _alm.Store.LogLevel);
            server.SetMockStatus(true);
            Assert.True(_alm.Store.MockStatus);
            // In this setup the server settings come back with an empty UniqueId.
            Assert.Equal(Guid.Empty, server.GetServerSettings().UniqueId);
        }

        [Fact]
        public void NamedCommandsCarryTheirPayloadsAndFolderPathsBothWays()
        {
            LogIn();
            ITestFolderBL folders = BLRegistry.Resolve<ITestFolderBL>();
            int root = folders.Create(Named(BLRegistry.Resolve<ITestFolder>(), "Subject")).ID;
            // The child's Parent is the root's ID, which gives it the full path /Subject/perf.
            int child = folders.Create(Named(BLRegistry.Resolve<ITestFolder>(), "perf", f => f.Parent = root)).ID;
            Assert.Equal("/Subject/perf", folders.GetFullPath(child).Data);
            // The path is joined with the platform separator, and "PERF" still finds "perf", so
            // the lookup accepts that separator and ignores case.
            Assert.Equal(child, folders.GetIdByFullPath(Path.Combine("Subject", "PERF")));
            Assert.Equal(new[] { "perf" }, folders.GetChildFolders(root).Select(f => f.Name));
            ITestSetFolderBL setFolders = BLRegistry.Resolve<ITestSetFolderBL>();
            int setRoot = setFolders.Create(Named(BLRegistry.Resolve<ITestSetFolder>(), "Root")).ID;
            setFolders.Create(Named(BLRegistry.Resolve<ITestSetFolder>(), "nightly", f => f.Parent = setRoot));
            // GetAllChildFolders on the set root lists the single child created under it.
            Assert.Equal(new[] { "nightly" }, setFolders.GetAllChildFolders(setRoot).Select(f => f.Name));

            // A named command sends one entity as its payload and fills a second entity from the
            // answer. The optional last argument is the entity the command runs against;
            // replacehosts below is sent without one.
            IStop stop = BLRegistry.Resolve<IStop>();
            stop.PostRunTimeSlotAction = PostRunTimeSlotActionsEnum.Split;
            stop.PreserveAutostart = true;
            IStop stopAnswer = BLRegistry.Resolve<IStop>();
            // The answer entity starts with default values. After Execute it holds what the server
            // returned, which proves the payload went out and came back.
            folders.Execute("stop", stop, stopAnswer, child);
            Assert.Equal(PostRunTimeSlotActionsEnum.Split, stopAnswer.PostRunTimeSlotAction);
            Assert.True(stopAnswer.PreserveAutostart);

            // The host IDs travel as semicolon-joined text, not as a list.
            IReplaceHost replace = BLRegistry.Resolve<IReplaceHost>();
            replace.FailedHostIds = "1;2";
            replace.OkHostIds = "3";
            replace.ChangeHostStatus = true;
            IReplaceHost replaced = BLRegistry.Resolve<IReplaceHost>();
            folders.Execute("replacehosts", replace, replaced);
            // The three values are compared as one array, so a mismatch shows all of them
            // together.
            Assert.Equal(new object[] { "1;2", "3", true }, new object[] { replaced.FailedHostIds, replaced.OkHostIds, replaced.ChangeHostStatus });

            IDiagnosticsInfo diagnostics = BLRegistry.Resolve<IDiagnosticsInfo>();
            diagnostics.NeedsServerValidation = true;
            diagnostics.NeedsMediatorValidation = false;
            IDiagnosticsInfo checkedInfo = BLRegistry.Resolve<IDiagnosticsInfo>();
            // Both flags are set to different values, so the answer shows that each one came back
            // on its own rather than copied from the other.
            folders.Execute("getLoadTestLabValidity", diagnostics, checkedInfo, child);
            Assert.True(checkedInfo.NeedsServerValidation && !checkedInfo.NeedsMediatorValidation);
        }

        [Fact]
        public void SystemNotificationsAreStoredAndReportItemsKeepTheirOrderAtTheTop()
        {
            LogIn();
            // The first argument is stored as the collaboration's name and the second as its
            // description, as the record read next shows.
            BLRegistry.Resolve<ICollaborationBL>().CreateNotification("7", "run finished", CollaborationType.PAL_PUBLISH_STATE);
            EntityRecord notification = _alm.Store.FindProject("DEFAULT", "PC").Collection("collaborations").Entities.Values.Single();
            Assert.Equal(new[] { "7", "run finished" }, new[] { notification.Get("name"), notification.Get("description") });

            IPALReport report = BLRegistry.Resolve<IPALReport>();
            // The report is never saved; both calls change only the in-memory object.
            // ReportItemIdsOrder joins the item IDs, each one followed by a semicolon.
            report.AddReportItems(new List<int> { 4, 5 });
            // Item 4 is already first, so moving it leaves the order at "4;5;".
            report.MoveReportItemOrder(4, true);
            Assert.Equal("4;5;", report.ReportItemIdsOrder);
        }

        [Fact]
        public void FilterBuildsTheAlmQueryFieldsAndOrder()
        {
            // BuildOrQuery starts the query collection with an id clause that ORs the two values.
            NameValueCollection query = Filter.BuildOrQuery("id", new List<int> { 1, 2 });
            // An empty value list adds no clause; the expected string has no name term.
            Filter.AddMultiQuery(query, "name", new List<string>());
            // A range with only a start becomes a single >= condition, with the time written as
            // 'yyyy-MM-dd HH:mm:ss'. The null end adds no upper bound.
            Filter.AddDateRange(query, "last-modified", new DateTime(2020, 1, 2, 13, 5, 0), null);
            // A range with both ends null adds nothing to the query.
            Filter.AddDateRange(query, "end-date", null, null);
            Filter filter = new Filter
            {
                AlmQueryString = "{owner[alice]}",
                Query = query,
                KeepHierarchical = true,
                Fields = new List<string> { "id", "name" },
                Sorting = new List<Filter.Sort> { new Filter.Sort { Field = "id", Order = Filter.Sort.Direction.DESC }, new Filter.Sort { Field = "name" } }
            };
            // The ALM query string's contents come first, then the built clauses in insertion
            // order, all inside one pair of braces. keep-hierarchical is written as y, fields are
            // comma-joined, and each sort carries its direction, with ASC where none was set.
            Assert.Equal("&query={owner[alice];id[1 or 2];last-modified[>='2020-01-02 13:05:00']}&keep-hierarchical=y&fields=id,name&order-by={id[DESC];name[ASC]}", filter.ToString());
            // Without Query, Fields or Sorting, only the query part is written. KeepHierarchical
            // on its own adds nothing to the string.
            Assert.Equal("&query={owner[alice]}", new Filter { AlmQueryString = "{owner[alice]}", KeepHierarchical = true }.ToString());
            // Create(null) still gives a non-null Query collection, so callers can add clauses to
            // it directly.
            Assert.NotNull(Filter.Create(null).Query);
        }

        /// <summary>
        /// Each row pairs an enum value with its description text. LogType.Warning is described as
        /// "1", and the same text is what the task-logs record stores in the other test file.
        /// </summary>
        [Theory]
        [InlineData(HostState.NonOperational, "Non Operational")]
        [InlineData(HostRunTimeState.CollatingResults, "Collating Results")]
        [InlineData(PostRunTimeSlotActionsEnum.Automatic, "Automatic")]
        [InlineData(LogType.Warning, "1")]
        [InlineData(LockStatus.LOCKED_BY_ME, "LOCKED_BY_ME")]
        public void EnumDescriptionsFollowTheRepresentationBothWays(Enum value, string description)
        {
            Assert.Equal(description, value.GetDescription());
            // GetEnumByDescription needs the enum type and answers the matching value as a boxed
            // object. Assert.Equal then compares it with the original by Equals.
            Assert.Equal(value, EnumHelper.GetEnumByDescription(value.GetType(), description));
        }

        [Fact]
        public void EnumLookupToleratesSpacingAndAnswersNullForUnknownText()
        {
            // Runs of spaces between words still match the single-spaced description.
            Assert.Equal(HostState.NonOperational, EnumHelper.GetEnumByDescription(typeof(HostState), "Non   Operational"));
            Assert.Equal(LogType.Error, EnumHelper.GetEnumByDescription(typeof(LogType), "Error"));
            // Text matching no description answers null instead of throwing.
            Assert.Null(EnumHelper.GetEnumByDescription(typeof(HostState), "Operational now"));
            // Parse<T> is a string extension that reads the text into the enum type given.
            Assert.Equal(LockStatus.UNLOCKED, "UNLOCKED".Parse<LockStatus>());
        }

        [Fact]
        public void SettingsPersonalizationAndProjectRulesOnTopOfRest()
        {
            LogIn();
            IGeneralSettingBL settings = BLRegistry.Resolve<IGeneralSettingBL>();
            // Both settings are created in one call with the list overload, and their values are
            // checked below.
            settings.Create(new List<IGeneralSetting> { Named(BLRegistry.Resolve<IGeneralSetting>(), "A", g => g.Value = "1"),
                                                        Named(BLRegistry.Resolve<IGeneralSetting>(), "B", g => g.Value = "2") });
            // Only the named setting is changed; B keeps its created value, as the next assertion
            // shows.
            settings.UpdatePCSettings(new Dictionary<string, string> { { "A", "10" } });
            Assert.Equal(new Dictionary<string, string> { { "A", "10" }, { "B", "2" } }, settings.GetPCSettings(new[] { "A", "B" }));
            // Reading or updating a name that does not exist throws. Assert.Throws<Exception>
            // requires exactly the Exception type, not a subclass.
            Assert.Throws<Exception>(() => settings.GetPCSettings(new[] { "A", "C" }));
            Assert.Throws<Exception>(() => settings.UpdatePCSettings(new Dictionary<string, string> { { "C", "3" } }));
            // GetByName reads one setting, and its Value shows B was untouched by the update.
            Assert.Equal("2", settings.GetByName("B").Value);

            IPersonalizationBL personalizations = BLRegistry.Resolve<IPersonalizationBL>();
            foreach (string data in new[] { "x", "y" })
            {
                IPersonalization layout = BLRegistry.Resolve<IPersonalization>();
                layout.UserName = "alice";
                layout.Path = "Online";
                layout.Data = data;
                // Both persist calls use the same user and path. The listing after Clone shows a
                // single layout for the default user, holding the later data "y".
                personalizations.Persist(layout);
            }
            // Clone copies the layout at the source user's path to the target user's path.
            personalizations.Clone("alice", "Online", "bob", "Online");
            Assert.Equal(new[] { "alice:y", "bob:y" }, personalizations.Get().Select(l => l.UserName + ":" + l.Data).OrderBy(t => t));
            // With null, GetHeaders answers an empty sequence here.
            Assert.Empty(personalizations.GetHeaders(null));

            EntityRecord properties = _alm.Store.FindProject("DEFAULT", "PC").Collection("project-properties").Entities.Values.Single();
            // The current project's UniqueID is the project-uid field of the single
            // project-properties record in the Store.
            Assert.Equal(properties.Get("project-uid"), BLRegistry.Resolve<IProjectBL>().GetCurrent().UniqueID);
        }

        /// <summary>
        /// BLs of one test's or reservation's children take its id as a constructor argument, by
        /// name as 031 passes it (testID) or by type (TypedParameter).
        /// </summary>
        [Fact]
        public void ChildBLsTakeTheirParentIdAsAConstructorArgument()
        {
            LogIn();
            int test = BLRegistry.Resolve<ITestBL>().Create(Named(BLRegistry.Resolve<ITest>(), "lt")).ID;
            // The anonymous object's testID property is matched by name to the BL's constructor
            // argument. Demands created through this BL therefore belong to that test.
            ILoadTestDemandBL demands = BLRegistry.Resolve<ILoadTestDemandBL>(new { testID = test });
            ILoadTestDemand demand = BLRegistry.Resolve<ILoadTestDemand>();
            demand.Amount = 3;
            demand.Purpose = "Load Generator";
            int demandId = demands.Create(demand).ID;
            Assert.Equal(3, demands.Get(demandId).Amount);
            EntityRecord testRecord = _alm.Store.FindProject("DEFAULT", "PC").Collection("tests").Entities[test];
            // The demand is stored as a child record of the test's server record, with Amount
            // written as the text "3" under lg-amount.
            Assert.Equal("3", testRecord.Children("load-test-demands").Entities[demandId].Get("lg-amount"));

            ITestAssetRelationBL relations = BLRegistry.Resolve<ITestAssetRelationBL>(new { testID = test });
            // With no relations saved yet, GetRelatedTopologyIds answers null rather than an empty
            // list.
            Assert.Null(relations.GetRelatedTopologyIds());
            foreach (object[] relation in new[] { new object[] { "TOPOLOGY", 40 }, new object[] { "RESOURCE", 50 }, new object[] { "RESOURCE", 51 } })
            {
                IAssetRelation related = BLRegistry.Resolve<IAssetRelation>();
                related.RelatedType = (string)relation[0];
                related.RelatedID = (int)relation[1];
                relations.Create(related);
            }
            // The two resource relations come back in creation order.
            Assert.Equal(new[] { 50, 51 }, relations.GetRelatedResourcesIds());
            // The single topology relation is answered by the singular GetRelatedTopologyId.
            Assert.Equal(40, relations.GetRelatedTopologyId());

            // The reservation is created through a generic EntityBL built directly with its
            // collection name, not resolved from BLRegistry.
            int reservation = new IXVEVO.PC.BL.QC.Api.EntityBL<IReservation, IXVEVO.PC.BL.QC.Reservations.Reservation>("reservations").Create(BLRegistry.Resolve<IReservation>()).ID;
            // TypedParameter<int> supplies the parent ID by its type instead of by a parameter
            // name.
            IReservationDemandBL reservationDemands = BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(reservation));
            IReservationDemand reservationDemand = BLRegistry.Resolve<IReservationDemand>();
            reservationDemand.Purpose = "Controller";
            reservationDemands.Create(reservationDemand);
            // Get takes no arguments and answers only the demands of the reservation given at
            // construction.
            Assert.Equal(new[] { "Controller" }, reservationDemands.Get().Select(d => d.Purpose));
        }

        [Fact]
        public void LicencesAndTaskLogsAreQueriedByTypeDateAndTask()
        {
            LogIn();
            ILicenseBL licences = BLRegistry.Resolve<ILicenseBL>();
            foreach (object[] licence in new[] { new object[] { LicenseType.PC, 2021 }, new object[] { LicenseType.LR, 2020 }, new object[] { LicenseType.PC, 2019 } })
            {
                ILicense created = BLRegistry.Resolve<ILicense>();
                created.LicenseType = (LicenseType)licence[0];
                created.AssignedDate = new DateTime((int)licence[1], 1, 1);
                licences.Create(created);
            }
            // Get by type keeps only the two PC licences, in creation order.
            Assert.Equal(new[] { 2021, 2019 }, licences.Get(LicenseType.PC).Select(l => l.AssignedDate.Year));
            // GetSortedByDate orders all three licences by ascending assigned date, whatever their
            // type.
            Assert.Equal(new[] { 2019, 2020, 2021 }, licences.GetSortedByDate().Select(l => l.AssignedDate.Year));

            ITaskLogBL taskLogs = BLRegistry.Resolve<ITaskLogBL>();
            foreach (int task in new[] { 5, 6 })
            {
                ITaskLog log = BLRegistry.Resolve<ITaskLog>();
                log.TaskID = task;
                log.TaskLogType = LogType.Warning;
                log.Description = "disk low";
                taskLogs.Create(log);
            }
            // GetByTaskId filters on the task ID. Single also asserts that only one of the two
            // logs belongs to task 5.
            ITaskLog read = taskLogs.GetByTaskId(5).Single();
            Assert.Equal(LogType.Warning, read.TaskLogType);
            // The Warning log type is stored as "1" in the record's type field, the same text its
            // enum description gives.
            Assert.Equal("1", _alm.Store.FindProject("DEFAULT", "PC").Collection("task-logs").Entities[read.ID].Get("type"));
        }

        [Fact]
        public void ServerHostAndPatchOperationsAnswerTheTasksTheyStart()
        {
            LogIn();
            IPCServerBL servers = BLRegistry.Resolve<IPCServerBL>();
            int server = servers.Create(Named(BLRegistry.Resolve<IPCServer>(), "pcs1")).ID;
            // CheckServer answers the ID of the task it starts. ITaskBL then reads that task's
            // type back.
            int checkTask = servers.CheckServer(server);
            ITaskBL tasks = BLRegistry.Resolve<ITaskBL>();
            Assert.Equal("checkserver", tasks.Get(checkTask).TaskType);
            // The check task is the only running task at this point.
            Assert.Equal(new[] { checkTask }, tasks.GetRunningTasks().Select(t => t.ID));

            IHostBL hosts = BLRegistry.Resolve<IHostBL>();
            int host = hosts.Create(Named(BLRegistry.Resolve<IHost>(), "lg1")).ID;
            ICheckHostData ping = BLRegistry.Resolve<ICheckHostData>();
            ping.UrlToPing = "http://127.0.0.1";
            // CheckHost answers text that begins with TASK_ID:, not a bare number.
            Assert.StartsWith("TASK_ID:", hosts.CheckHost(ping, host).Data);

            IPatchBL patches = BLRegistry.Resolve<IPatchBL>();
            int patch = patches.Create(Named(BLRegistry.Resolve<IPatch>(), "fix")).ID;
            // InstallPatch accepts host IDs that have no host, such as 99, and answers one entry
            // per given ID in the given order.
            IInstallPatchResult installed = patches.InstallPatch(new List<int> { host, 99 }, patch);
            Assert.Equal(new[] { host, 99 }, installed.Entries.Select(e => e.hostId));
            // Each entry's task is among the install-patch tasks. Both sides are sorted before the
            // comparison.
            Assert.Equal(installed.Entries.Select(e => e.taskId).OrderBy(t => t), tasks.GetInstallPatchTasks().Select(t => t.ID).OrderBy(t => t));
        }
    }
}
