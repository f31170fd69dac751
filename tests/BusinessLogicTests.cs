/*
 * Drives the PC business logic through its facades and BLs against an in-process ALM server. For
 * the whole test, the REST client's static authentication provider is swapped for an SSO provider.
 * Tests seed data in two ways: through BLs (Add, New, Host, Reservation, SaveSampleLoadTest), or
 * by writing raw records into the Store under its lock (Put). They then check both what the logic
 * answers and what it stored. The regions cover load tests saved as relations, blobs and demands;
 * reservation host allocation and failure reasons; host profiles, maintenance and check results;
 * folder trees; and session and impersonation scopes. LogIn must run before any BL that calls the
 * server is resolved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Web;
using AlmServer;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.HostCheckResults;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.LabTasks;
using IXVEVO.PC.BL.MaintenanceTasks;
using IXVEVO.PC.BL.MaintenanceTasks.Model;
using IXVEVO.PC.BL.LegacyApi;
using IXVEVO.PC.BL.ReservationDemands;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.BL.Reservations.Exceptions;
using IXVEVO.PC.BL.LoadTests;
using IXVEVO.PC.BL.LoadTests.Wrappers.Collections;
using IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers;
using IXVEVO.PC.BL.MIListeners;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.NetworkProfiles;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.Host.Management.Core.Model;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.LTOM.Model.Enums;
using IXVEVO.PC.QC.Common.MaintenanceTaskManagement;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.Authentication;
using IXVEVO.PC.Security.SSO;
using Xunit;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using BLHostRunTimeState = IXVEVO.PC.BL.Hosts.HostRunTimeState;
using BLHostState = IXVEVO.PC.BL.Hosts.HostState;
using LtomHostState = IXVEVO.PC.LTOM.Model.Enums.HostState;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The PC business logic of 031 (load tests, reservations, hosts and maintenance, host checks,
    /// trees, sessions) as its callers use it: every service comes from BLRegistry and talks to the
    /// ALM stand-in (stubs/AlmServer), which each test starts on a free port.
    /// </summary>
    public class BusinessLogicTests : IDisposable
    {
        /// <summary>
        /// Reflection handle to a private static field of AuthenticatedProxy. Because the field is
        /// static, whatever the constructor stores there is used by every caller until Dispose
        /// restores the saved value.
        /// </summary>
        private static readonly FieldInfo Provider = typeof(AuthenticatedProxy).GetField("_authenticationProvider", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly AlmServerHost _alm;
        /// <summary>
        /// The provider that was in the field when the test started; Dispose writes it back.
        /// </summary>
        private readonly object _provider;

        /// <summary>
        /// The business logic runs as on the PC server, whose REST client signs each call with an
        /// LWSSO token of the acting user (RestSettings authenticationProvider="SSO"), as acting
        /// as the system user needs; the test run's own provider is put back afterwards.
        /// </summary>
        public BusinessLogicTests()
        {
            Store store = new Store();
            // Only one domain/project pair is configured. FRENCH is the language the culture test
            // below expects to see as fr-FR.
            store.Configure("alice:secret;bob:pw", "DEFAULT/PC", "SERVER_LANGUAGE=FRENCH");
            _alm = new AlmServerHost(store, AlmServerHost.FreePort());
            _alm.Start();
            // The current provider is saved before the replacement, so Dispose can restore it even
            // though the field is shared.
            _provider = Provider.GetValue(null);
            Provider.SetValue(null, new SSOAuthenticationProvider());
        }

        public void Dispose()
        {
            // The provider is restored first, then the context is cleared and the server stopped.
            // Other tests in the run therefore get their own provider back.
            Provider.SetValue(null, _provider);
            AppContext.Current = null;
            _alm.Dispose();
        }

        /// <summary>
        /// Logs in through the server's UriPrefix and connects to DEFAULT/PC. It differs from the
        /// other test file's helper in that it answers nothing, since no test here needs the
        /// authentication BL afterwards.
        /// </summary>
        private void LogIn(string user = "alice", string password = "secret")
        {
            IAuthenticationBL authentication = BLRegistry.Resolve<IAuthenticationBL>(new { uriPrefix = _alm.UriPrefix });
            Assert.Equal(LoginResult.Success, authentication.LogIn(user, password));
            authentication.ConnectToProject("DEFAULT", "PC");
        }

        /// <summary>
        /// Looked up again on each access, so tests always see the Store's current project object.
        /// </summary>
        private ProjectStore Project
        {
            get { return _alm.Store.FindProject("DEFAULT", "PC"); }
        }

        /// <summary>
        /// Resolves a new entity of type T from BLRegistry and lets the caller fill it; nothing is
        /// sent to the server.
        /// </summary>
        private static T New<T>(Action<T> fill)
        {
            T entity = BLRegistry.Resolve<T>();
            fill(entity);
            return entity;
        }

        /// <summary>
        /// Creates the filled entity through the given BL and answers the ID the server assigned to
        /// it.
        /// </summary>
        private static int Add<T>(IEntityBL<T> bl, Action<T> fill) where T : IEntity
        {
            return bl.Create(New(fill)).ID;
        }

        #region Load tests

        /// <summary>
        /// Serializes a monitor profile holding one monitor into the resource data text saved on a
        /// monitor-profile resource. Loading a test with profile data reads the monitor's name back
        /// from this text.
        /// </summary>
        private static string MonitorData(string name, string server)
        {
            return MonitorProfileHelper.Object2Resource(new MonitorProfile { Monitors = new Collection<Monitor> { new Monitor { Name = name, ServerName = server } } }).ResourceData;
        }

        /// <summary>
        /// The server IDs of the sample assets, so tests can look up or delete each one.
        /// </summary>
        private class Assets
        {
            public int Login, Search, Cpu, Disk, Ofw, Topology, Test;
        }

        /// <summary>
        /// Two scripts, two monitor profiles, a monitor over firewall behind an MI listener, a
        /// topology and a load test using them all, saved once.
        /// </summary>
        private Assets SaveSampleLoadTest(out LoadTest loadTest)
        {
            ITestBL tests = BLRegistry.Resolve<ITestBL>();
            IMonitorProfileBL profiles = BLRegistry.Resolve<IMonitorProfileBL>();
            // The two scripts are tests of different types, so the load test later shows different
            // script and protocol texts for them.
            Assets a = new Assets
            {
                Login = Add(tests, t => { t.Name = "login"; t.ResourceType = "DB-TEST"; t.ProtocolType = "HTTP/HTML"; }),
                Search = Add(tests, t => { t.Name = "search"; t.ResourceType = "SERVICE-TEST"; }),
                Cpu = Add(profiles, m => { m.Name = "cpu"; m.ResourceType = "Monitor Profile"; m.ResourceData = MonitorData("CPU", "srv1"); }),
                Disk = Add(profiles, m => { m.Name = "disk"; m.ResourceType = "Monitor Profile"; m.ResourceData = MonitorData("Disk", "srv2"); }),
                Topology = Add(BLRegistry.Resolve<ITopologyBL>(), t => { t.Name = "web tier"; t.Description = "three nodes"; }),
                Test = Add(tests, t => { t.Name = "lt"; t.ResourceType = "PERFORMANCE-TEST"; })
            };
            // The listener is created first because the monitor over firewall refers to it through
            // MIListenerId.
            int listener = Add(BLRegistry.Resolve<IMIListenerBL>(), l => { l.Name = "mil1"; l.Ip = "10.0.0.9"; });
            a.Ofw = Add(BLRegistry.Resolve<IMonitorOverFirewallBL>(), o => { o.Name = "ofw"; o.ResourceType = "Monitor Over Firewall"; o.MIListenerId = listener; o.Key = "key1"; });

            // The LoadTest's ID is the performance test's ID, so Update saves onto that test's
            // record.
            loadTest = new LoadTest { ID = a.Test, Name = "lt" };
            // The controller carries a manual demand. In the stored demands it appears as amount 1
            // with its own name as context and filter.
            loadTest.Controller = new ActualHost { ID = 1, Name = "ctl", Demand = new Demand { Purposes = new HostPurposes("Controller"), AllocationType = HostAllocationType.Manual } };
            // Two virtual load generators with IDs 11 and 12; each name is "lg" plus the ID minus
            // 10, giving lg1 and lg2.
            HostBase[] lgs = new[] { 11, 12 }.Select(h => new VirtualHost { ID = h, Name = "lg" + (h - 10), Demand = new Demand { Purposes = new HostPurposes("Load Generator") } }).ToArray();
            // Group 1 uses both generators, a two-line run-time setting and an internal
            // invalidity. The save keeps the invalidity in pc-errors, out of pc-blob.
            loadTest.Groups.Add(new Group { ID = 1, Name = "g1", Script = new Script { ID = a.Login, Name = "login" }, VUsersNumber = 10, RunTimeSettings = "a\r\nb",
                                            Hosts = new Collection<HostBase>(lgs),
                                            GroupInvalidity = new Collection<Invalidity> { new Invalidity { Source = InvaliditySource.Internal, Reason = "bad rts" } } });
            // Group 2 reuses the second generator. The aggregated load-generator demand still
            // counts two hosts, lg1 and lg2.
            loadTest.Groups.Add(new Group { ID = 2, Name = "g2", Script = new Script { ID = a.Search, Name = "search" }, VUsersNumber = 5, Hosts = new Collection<HostBase> { lgs[1] } });
            loadTest.MonitorProfiles.Add(new MonitorProfile { ID = a.Cpu, Name = "cpu" });
            loadTest.MonitorProfiles.Add(new MonitorProfile { ID = a.Disk, Name = "disk" });
            loadTest.MonitorsOverFirewall.Add(new MonitorOverFirewall { ID = a.Ofw, Name = "ofw" });
            // Only the topology's ID and existence are given; its name is filled in when the load
            // test is loaded.
            loadTest.Topology = new Topology { ID = a.Topology, Exists = true };
            // A single Update writes the relations, the test's blob fields and the demands. It
            // also sets the unique IDs and VerStamp on the object passed in.
            BLRegistry.Resolve<ILoadTestBL>().Update(loadTest);
            return a;
        }

        /// <summary>
        /// Loads monitor profiles with their data and the topology without its data, which is
        /// enough for the names and monitors checked below.
        /// </summary>
        private const LtomRetrieveOptions Everything = LtomRetrieveOptions.MonitorProfilesWithData | LtomRetrieveOptions.TopologyWithoutData;

        [Fact]
        public void LoadTestIsSavedWithRelationsClobsAndDemandsAndLoadedBackFromThem()
        {
            LogIn();
            LoadTest saved;
            Assets a = SaveSampleLoadTest(out saved);

            // The relations are numbered 1 to 6 in a fixed order: scripts, then monitor profiles,
            // then the monitor over firewall, then the topology.
            List<EntityRecord> relations = Project.Collection("assets-relations").Entities.Values.ToList();
            Assert.Equal(new[] { "1:TEST:" + a.Login, "2:TEST:" + a.Search, "3:RESOURCE:" + a.Cpu, "4:RESOURCE:" + a.Disk, "5:RESOURCE:" + a.Ofw, "6:TOPOLOGY:" + a.Topology },
                relations.Select(r => r.Get("order") + ":" + r.Get("to-endpoint-type") + ":" + r.Get("to-endpoint-id")));
            // After the save, each group's ScriptUniqueID is the order number of its relation, and
            // the same holds for the profiles and the topology.
            Assert.Equal(new[] { 1, 2 }, saved.Groups.Select(g => g.ScriptUniqueID));
            Assert.Equal(new[] { 3, 4 }, saved.MonitorProfileUniqueIDs);
            Assert.Equal(6, saved.TopologyUniqueID);
            EntityRecord test = Project.Collection("tests").Entities[a.Test];
            // The blob holds this separator text, and the invalidity is written to pc-errors
            // rather than into pc-blob.
            Assert.Contains("!@##@!", test.Get("pc-blob"));
            Assert.DoesNotContain("bad rts", test.Get("pc-blob"));
            Assert.Contains("bad rts", test.Get("pc-errors"));
            // The CR LF inside the run-time settings survives the save unchanged on the saved
            // object.
            Assert.Equal("a\r\nb", saved.Groups[0].RunTimeSettings);
            // a demand by name filters on the host's name
            Assert.Equal(new[] { "1:ctl:Controller:ctl:1", "2:lg1;lg2:Load Generator::0" },
                test.Children("load-test-demands").Entities.Values.Select(d => string.Join(":", new[] { "lg-amount", "lg-context", "purpose", "lg-filterstring", "alloc-type" }.Select(d.Get))).OrderBy(d => d));
            // 6 relations and 2 demands at +2 each, and +1 for the test row
            Assert.Equal(17, saved.VerStamp);

            // Loading rebuilds the test from its relations and blob, and fills names and types
            // from the related entities.
            LoadTest loaded = BLRegistry.Resolve<ILoadTestBL>().Get(a.Test, Everything);
            // A DB-TEST script keeps its stored protocol, while a SERVICE-TEST script is shown as
            // Service Test, matching the conversion test below.
            Assert.Equal(new[] { "login:DB-TEST:HTTP/HTML", "search:SERVICE-TEST:Service Test" },
                loaded.Groups.Select(g => g.Script.Name + ":" + g.Script.ScriptType + ":" + g.Script.ProtocolType));
            Assert.True(loaded.Groups.All(g => g.IsScriptExists));
            Assert.Equal("a\r\nb", loaded.Groups[0].RunTimeSettings);
            // The invalidity kept in pc-errors is attached to its group again on load.
            Assert.Equal("bad rts", loaded.Groups[0].GroupInvalidity.Single().Reason);
            Assert.Equal(new[] { "cpu:CPU", "disk:Disk" }, loaded.MonitorProfiles.Select(m => m.Name + ":" + m.Monitors.Single().Name));
            MonitorOverFirewall ofw = loaded.MonitorsOverFirewall.Single();
            // The monitor over firewall gets its listener's name and address, and a network
            // profile named after the listener.
            Assert.Equal(new object[] { "ofw", "mil1", "10.0.0.9", "local_mil1_n_noProxy_network_profile" }, new object[] { ofw.Name, ofw.MilName, ofw.MilMachineNameIp, ofw.NetworkProfile.Name });
            Assert.Equal(new object[] { "web tier", true }, new object[] { loaded.Topology.Name, loaded.Topology.Exists });
            // The stamp read back equals the one the save answered, 17.
            Assert.Equal(17, loaded.VerStamp);
        }

        [Fact]
        public void DeletedAssetsAreMarkedInTheLatestAndInAGivenVersion()
        {
            LogIn();
            LoadTest saved;
            Assets a = SaveSampleLoadTest(out saved);
            ITestBL tests = BLRegistry.Resolve<ITestBL>();
            // A checkout and check-in create version 1, which the second Get in the loop reads.
            tests.CheckOut(a.Test, "v1", null);
            tests.CheckIn(a.Test, "v1");
            // A profile, a script and the topology are deleted after the version was made, so they
            // are gone from both the latest and the versioned load test.
            BLRegistry.Resolve<IMonitorProfileBL>().Delete(a.Disk);
            tests.Delete(a.Search);
            BLRegistry.Resolve<ITopologyBL>().Delete(a.Topology);

            ILoadTestBL loadTests = BLRegistry.Resolve<ILoadTestBL>();
            // The same checks hold for the latest load test and for version 1.
            foreach (LoadTest loaded in new[] { loadTests.Get(a.Test, Everything), loadTests.Get(a.Test, 1, Everything) })
            {
                Assert.Equal(new[] { true, false }, loaded.Groups.Select(g => g.IsScriptExists));
                // A missing script keeps its ID, so the group still names the deleted test.
                Assert.Equal(a.Search, loaded.Groups[1].Script.ID);
                MonitorProfile disk = loaded.MonitorProfiles.Single(m => !m.Exists);
                // The deleted profile keeps its server ID and its relation order, 4.
                Assert.Equal(new[] { a.Disk, 4 }, new[] { disk.ID, disk.UniqueOrderID });
                // A missing topology's name is replaced by Id='<its id>', and Exists becomes
                // false.
                Assert.Equal(new object[] { "Id='" + a.Topology + "'", false }, new object[] { loaded.Topology.Name, loaded.Topology.Exists });
            }
            // A load test read by version number reports that number as VcVersionNumber.
            Assert.Equal(1, loadTests.Get(a.Test, 1).VcVersionNumber);
        }

        [Fact]
        public void SavingAgainDeletesDroppedRelationsAndPrunesTheirGraphsFromOnlineLayouts()
        {
            LogIn();
            LoadTest saved;
            Assets a = SaveSampleLoadTest(out saved);
            // An Online layout whose visible graphs refer to both monitors. It is HTML-encoded
            // inside the Value element, as the personalization data is stored.
            string layout = "<Layout><Value>" + HttpUtility.HtmlEncode("<Root><VisibleGraphs VisibleGraphsNum=\"2\" SelectedGraphName=\"Disk (srv2)\">"
                + "<GraphPos GraphName=\"Disk (srv2)\" Index=\"0\" /><GraphPos GraphName=\"CPU (srv1)\" Index=\"1\" /></VisibleGraphs></Root>") + "</Value></Layout>";
            IPersonalizationBL layouts = BLRegistry.Resolve<IPersonalizationBL>();
            // The layout is tied to the load test through EntityID, and is read back later by path
            // and entity.
            layouts.Create(New<IPersonalization>(p => { p.UserName = "alice"; p.Path = "Online"; p.EntityID = a.Test; p.Data = layout; }));

            // Dropping the disk profile leaves only the cpu profile, whose relation keeps order 3.
            saved.MonitorProfiles.RemoveAt(1);
            // A group without a script is saved along with the others.
            saved.Groups.Add(new Group { ID = 3, Name = "g3" });
            // The same object is saved again, so its unique IDs and VerStamp are updated in place.
            BLRegistry.Resolve<ILoadTestBL>().Update(saved);

            // The dropped profile's relation is deleted from the server, not just left unused.
            Assert.DoesNotContain(Project.Collection("assets-relations").Entities.Values, r => r.Get("to-endpoint-id") == a.Disk.ToString() && r.Get("to-endpoint-type") == "RESOURCE");
            Assert.Equal(new[] { 3 }, saved.MonitorProfileUniqueIDs);
            // The script-less group is saved with ScriptUniqueID 0, after the two existing groups.
            Assert.Equal(new[] { 1, 2, 0 }, saved.Groups.Select(g => g.ScriptUniqueID));
            // The stamp keeps counting from the first save's 17 instead of starting again.
            Assert.Equal(17 + 2 + 1, saved.VerStamp);
            string pruned = HttpUtility.HtmlDecode(layouts.Get("Online", a.Test).Single().Data);
            // The graph count drops from 2 to 1, the selected graph moves to the remaining CPU
            // graph, and every Disk entry is removed from the layout.
            Assert.Contains("VisibleGraphsNum=\"1\" SelectedGraphName=\"CPU (srv1)\"", pruned);
            Assert.DoesNotContain("Disk", pruned);
        }

        [Fact]
        public void ProfilesKeptInTheClobWithoutARelationAreAddedBackAsMissing()
        {
            LogIn();
            LoadTest saved;
            Assets a = SaveSampleLoadTest(out saved);
            // The Store's dictionary is changed under its lock, as Put does, so no request handler
            // sees it half changed.
            lock (_alm.Store)
            {
                CollectionStore relations = Project.Collection("assets-relations");
                relations.Entities.Remove(relations.Entities.Values.Single(r => r.Get("to-endpoint-id") == a.Ofw.ToString() && r.Get("to-endpoint-type") == "RESOURCE").Id);
            }
            // Profiles are loaded without their data, so none of them carries monitors.
            LoadTest loaded = BLRegistry.Resolve<ILoadTestBL>().Get(a.Test, LtomRetrieveOptions.MonitorProfilesWithoutData);
            MonitorOverFirewall ofw = loaded.MonitorsOverFirewall.Single();
            // The monitor over firewall named in the blob but without a relation comes back marked
            // as missing. It has ID -1, Exists false, and its saved name and order 5.
            Assert.Equal(new object[] { -1, false, "ofw", 5 }, new object[] { ofw.ID, ofw.Exists, ofw.Name, ofw.UniqueOrderID });
            Assert.Empty(loaded.MonitorProfiles.Where(m => m.Monitors.Count > 0));
        }

        [Fact]
        public void DemandsAggregateByPurposeAndFilterInAFixedHostOrder()
        {
            // GetAggregatedDemands works on the in-memory load test only; nothing here touches the
            // server.
            LoadTest lt = new LoadTest { ID = 9 };
            lt.Controller = new ActualHost { ID = 1, Name = "ctl", Demand = new Demand { Purposes = new HostPurposes("Controller"), AllocationType = HostAllocationType.Manual } };
            Demand lgDemand = new Demand { Purposes = new HostPurposes("Load Generator") };
            Demand filtered = new Demand { Purposes = new HostPurposes("Load Generator") };
            // A host property makes this demand filtered. Its Filter text becomes the custom
            // filter in the aggregated row.
            filtered.HostProperties.Add("location", "east");
            Demand named = new Demand { Purposes = new HostPurposes("Load Generator"), AllocationType = HostAllocationType.Manual };
            // A manual demand that names a host. It aggregates under that host's name, like the
            // controller.
            named.HostProperties.Add("host", "a1");
            HostBase[] hosts =
            {
                new VirtualHost { ID = 11, Name = "v1", Demand = lgDemand },
                new ActualHost { ID = 12, Name = "a1", Demand = named },
                new VirtualHost { ID = 13, Name = "v2", Demand = new Demand { Purposes = new HostPurposes("Load Generator") } },
                new VirtualHost { ID = 14, Name = "v3", Demand = filtered },
                new VirtualHost { ID = 15, Name = "none" },
            };
            lt.Groups.Add(new Group { Hosts = new Collection<HostBase>(hosts) });
            // v1 appears in both groups but is counted once, which gives the automatic demand an
            // amount of 2.
            lt.Groups.Add(new Group { Hosts = new Collection<HostBase> { hosts[0] } });

            // The rows are ordered controller, then manual hosts, then filtered, then the
            // automatic load generators combined by count. The host without a demand is left out.
            Assert.Equal(new[] { "ctl:1:Manual:ctl", "a1:1:Manual:a1", "v3:1:Filtered:" + filtered.Filter, "v1;v2:2:Auto:" },
                lt.GetAggregatedDemands().Select(d => d.Context + ":" + d.Amount + ":" + d.AllocationType + ":" + d.CustomFilter));
        }

        /// <summary>
        /// Each row holds percentage mode, the requested total, per-group percentages, per-group
        /// numbers and the expected name:vusers:percent strings.
        /// </summary>
        public static IEnumerable<object[]> VuserModes()
        {
            // by number: 10 + 5 of login, 5 of search, out of 20
            yield return new object[] { false, 20, new double[] { 0, 0, 0 }, new[] { 10, 5, 5 }, new[] { "login:15:75", "search:5:25" } };
            // by percentage: 55% and 45% of 10 truncate to 5 and 4; the missing vuser goes round-robin to the first script
            yield return new object[] { true, 10, new double[] { 30, 25, 45 }, new[] { 0, 0, 0 }, new[] { "login:6:55", "search:4:45" } };
            // by percentage: the fractions sum a hair under 7, so the missing vuser goes round-robin to the first script
            yield return new object[] { true, 7, new double[] { 1.1, 11.2, 87.7 }, new[] { 0, 0, 0 }, new[] { "login:1:12.3", "search:6:87.7" } };
        }

        [Theory]
        [MemberData(nameof(VuserModes))]
        public void VusersAggregatePerScriptByNumberOrPercentage(bool percentage, int requested, double[] percents, int[] numbers, string[] expected)
        {
            LoadTest lt = new LoadTest { IsPercentageMode = percentage, RequestedNumOfVusers = requested };
            // Two of the three groups run the login script, so aggregation merges them by script
            // name.
            string[] scripts = { "login", "login", "search" };
            for (int i = 0; i < 3; i++)
            {
                lt.Groups.Add(new Group { Script = new Script { Name = scripts[i] }, VUsersNumber = numbers[i], VUserPercentage = percents[i], IsScriptExists = true });
            }
            // Percentages are rounded to two places before comparing, so the expected 12.3 stands
            // for the rounded share, not an exact value.
            Assert.Equal(expected, lt.GetAggregatedScripts().Select(d => d.Name + ":" + d.Vusers + ":" + Math.Round(d.VusersPercentage, 2)));
        }

        /// <summary>
        /// An explicit protocol is kept as given. Otherwise QUICKTEST_TEST and SERVICE-TEST get
        /// fixed names, even when the protocol is empty, and JMETER-TEST gets an empty string.
        /// </summary>
        [Theory]
        [InlineData("DB-TEST", "Web - HTTP/HTML", "Web - HTTP/HTML")]
        [InlineData("QUICKTEST_TEST", null, "QuickTest Professional")]
        [InlineData("SERVICE-TEST", "", "Service Test")]
        [InlineData("JMETER-TEST", null, "")]
        public void TestsBecomeScriptsWithTheirProtocol(string type, string protocol, string expected)
        {
            // The ID, name and script type are copied unchanged from the test; only the protocol
            // text is worked out.
            Script script = New<ITest>(t => { t.ID = 4; t.Name = "s"; t.ResourceType = type; t.ProtocolType = protocol; }).ConvertTestToLTScript();
            Assert.Equal(new object[] { 4, "s", type, expected }, new object[] { script.ID, script.Name, script.ScriptType, script.ProtocolType });
        }

        #endregion

        #region Reservations

        /// <summary>
        /// Creates an operational, idle, locally sourced host with the given purposes and answers
        /// its ID. `fill` runs last, so a test can override any of these defaults.
        /// </summary>
        private int Host(string name, string purposes, Action<IHost> fill = null)
        {
            return Add(BLRegistry.Resolve<IHostBL>(), h =>
            {
                h.Name = name;
                h.Purposes = new HostPurposes(purposes);
                h.State = BLHostState.Operational;
                h.RunTimeState = BLHostRunTimeState.Idle;
                h.Source = "Local";
                if (fill != null)
                {
                    fill(h);
                }
            });
        }

        /// <summary>A reservation of the next hour, its controller demanded.</summary>
        private int Reservation()
        {
            // The reservation runs from now until one hour later. The controller demand of one is
            // then added under it through a TypedParameter.
            int id = Add(BLRegistry.Resolve<IReservationBL>(), r => { r.Name = "r"; r.ReservationStartTime = DateTime.Now; r.ReservationEndTime = DateTime.Now.AddHours(1); });
            BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(id)).Create(New<IReservationDemand>(d => { d.Purpose = "Controller"; d.Amount = 1; }));
            return id;
        }

        [Fact]
        public void ReservationHostsAreAllocatedReadReplacedProlongedAndStopped()
        {
            LogIn();
            foreach (string name in new[] { "ctl1", "ctl2" })
            {
                Host(name, "Controller");
            }
            foreach (string name in new[] { "lg1", "lg2", "lg3", "lg4", "lg5" })
            {
                Host(name, "Load Generator");
            }
            IReservationFacadeBL facade = BLRegistry.Resolve<IReservationFacadeBL>();
            int r = Reservation();
            // A second demand, for two load generators, carries the context "login". That context
            // later shows up on the first listed host.
            BLRegistry.Resolve<IReservationDemandBL>(new TypedParameter<int>(r)).Create(New<IReservationDemand>(d => { d.Purpose = "Load Generator"; d.Amount = 2; d.Context = "login"; }));

            // Two hosts are allocated by count. lg1 and lg2 also appear in the reservation data
            // read below, alongside these two.
            Assert.Equal(new[] { "lg3", "lg4" }, facade.AllocateHosts(r, 2, null).Select(h => h.Name));
            // A host can also be allocated by name.
            facade.AllocateSpecificHosts(r, new List<string> { "lg5" });
            ActualHost controller;
            IList<ActualHost> hosts;
            PostRunActionEnum postRun;
            facade.GetReservationData(r, out controller, out hosts, out postRun);
            Assert.Equal("ctl1", controller.Name);
            // The controller comes back operational, as a controller and not on cloud, with its
            // state mapped onto the LTOM enum.
            Assert.True(controller.IsController && !controller.IsOnCloud && controller.Condition == LtomHostState.Operational);
            // the demand's contexts go to its hosts by position
            Assert.Equal(new[] { "lg1:login", "lg2:", "lg3:", "lg4:", "lg5:" }, hosts.Select(h => h.Name + ":" + h.Context));
            // No post-run action was set, so DoNothing is answered.
            Assert.Equal(PostRunActionEnum.DoNothing, postRun);

            ActualHost newController;
            // InvalidController swaps in the other controller and answers the refreshed host list
            // through the out parameter.
            facade.InvalidController(r, controller, out newController, out hosts);
            Assert.Equal("ctl2", newController.Name);
            Host("lg6", "Load Generator");
            // The first array holds the hosts to replace and the second the hosts to keep. lg2 is
            // replaced by lg6, the only free generator.
            Assert.Equal(new[] { "lg6" }, facade.InvalidHostsInReservation(r, new[] { hosts[1] }, new[] { hosts[0] }).Select(h => h.Name));
            // With no hosts to replace, the call answers null.
            Assert.Null(facade.InvalidHostsInReservation(r, new ActualHost[0], hosts));
            facade.GetReservationData(r, out controller, out hosts, out postRun);
            // The replacement takes the replaced host's position in the list.
            Assert.Equal(new[] { "lg1", "lg6", "lg3", "lg4", "lg5" }, hosts.Select(h => h.Name));

            // Each call answers the number of vusers added.
            Assert.Equal(5, facade.AddVusers(r, 5, true));
            Assert.Equal(3, facade.AddVusers(r, 3, false));
            // Both calls add to the additional count (5 + 3 = 8). Only the call with true counts
            // toward the VUD number, which is therefore 5.
            Assert.Equal(new[] { 8, 5 }, new[] { facade.GetReservationAdditionalVusersNum(r), facade.GetReservationVudsNum(r) });
            DateTime end = facade.GetReservationEndTime(r);
            Assert.True(facade.ProlongReservation(r, TimeSpan.FromMinutes(90)));
            Assert.True(facade.ShortenReservation(r, TimeSpan.FromMinutes(30)));
            // Prolonging by 90 minutes and shortening by 30 leaves the end one hour later than
            // before.
            Assert.Equal(end.AddHours(1), facade.GetReservationEndTime(r));

            // Stopping with Split stores the post-stop action as its text and moves the end time
            // before the previous end.
            facade.StopReservation(r, PostRunTimeSlotActionsEnum.Split, true);
            EntityRecord stopped = Project.Collection("reservations").Entities[r];
            Assert.Equal("Split", stopped.Get("post-stop-action"));
            Assert.True(facade.GetReservationEndTime(r) < end);
        }

        [Fact]
        public void ReservationFailReasonsAndMissingHostsRaiseTheirExceptions()
        {
            LogIn();
            int controller = Host("ctl1", "Controller");
            int lg = Host("lg1", "Load Generator");
            IReservationFacadeBL facade = BLRegistry.Resolve<IReservationFacadeBL>();
            int first = Reservation();
            // The first reservation takes lg1, together with the only controller its demand needs.
            facade.AllocateSpecificHosts(first, new List<string> { "lg1" });

            int second = Reservation();
            facade.AllocateSpecificHosts(second, new List<string> { "lg1" });
            ActualHost ctl;
            IList<ActualHost> hosts;
            PostRunActionEnum postRun;
            // The second reservation asks for the same host and controller, so reading its data
            // throws, with one reason per line in the message.
            InvalidReservationException invalid = Assert.Throws<InvalidReservationException>(() => facade.GetReservationData(second, out ctl, out hosts, out postRun));
            // lg1 is held by the first reservation, and so is the only controller
            Assert.Equal(new[] { "Host is in use by another process/timeslot: lg1", "Machines reason exceeds pool total:<br><br>1 - Requested<br>0 - Maximum<br>" },
                invalid.Message.Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));

            RuntimeOperationFailedException failure = new RuntimeOperationFailedException("start failed");
            // The server's stored fail-reason for the second reservation is the text the exception
            // splits into reasons.
            failure.Data["fail_reason"] = Project.Collection("reservations").Entities[second].Get("fail-reason");
            failure.Data["reservation_id"] = second.ToString();
            failure.Data["run_id"] = "7";
            // The parsed reasons equal the lines of the earlier exception's message.
            Assert.Equal(invalid.Message.Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None), failure.FailParsedReasons);
            // The reservation and run IDs are parsed from the string values in Data.
            Assert.Equal(new int?[] { second, 7 }, new[] { failure.ReservationId, failure.RunId });

            BLRegistry.Resolve<IHostBL>().Delete(lg);
            // With lg1 deleted, reading the first reservation throws
            // MissingLGSInReservationException, listing that host's ID.
            Assert.Equal(new[] { lg }, Assert.Throws<MissingLGSInReservationException>(() => facade.GetReservationData(first, out ctl, out hosts, out postRun)).HostIds);
            BLRegistry.Resolve<IHostBL>().Delete(controller);
            // Once the controller is deleted too, the same call throws
            // MissingControllerInReservationException, naming the controller's ID instead.
            Assert.Equal(controller, Assert.Throws<MissingControllerInReservationException>(() => facade.GetReservationData(first, out ctl, out hosts, out postRun)).HostID);
        }

        [Fact]
        public void DataProcessorReservationsAreMadeWhileDataProcessorsAreFree()
        {
            LogIn();
            Host("dp1", "Data Processor");
            IReservationFacadeBL facade = BLRegistry.Resolve<IReservationFacadeBL>();
            int reservation;
            string reason;
            // The call succeeds while the one data processor is free. It answers the new
            // reservation's ID and an empty reason through the out parameters.
            Assert.True(facade.CreateReservationForDP(7, "collate", 30, 1, "alice", "Idle", out reservation, out reason));
            Assert.Equal(string.Empty, reason);
            IList<ActualHost> hosts;
            facade.GetDpReservationData(reservation, out hosts);
            Assert.Equal(new[] { "dp1" }, hosts.Select(h => h.Name));
            // The reserved host is flagged as a data processor.
            Assert.True(hosts[0].IsDP);

            // A second request while dp1 is still held fails, answering -1 as the ID and a reason
            // that contains ExceedPoolTotal.
            Assert.False(facade.CreateReservationForDP(8, "analyze", 30, 1, "alice", "Idle", out reservation, out reason));
            Assert.Equal(-1, reservation);
            Assert.Contains("ExceedPoolTotal", reason);
        }

        #endregion

        #region Hosts, maintenance and host checks

        /// <summary>
        /// Writes a raw record straight into a collection under the Store's lock, bypassing the
        /// BLs. The ID is taken from the collection's counter and also written to the id field.
        /// Each field is "name=value", split at the first '=' only, so a value may itself contain
        /// '=' and "name=" stores an empty value. Answers the new record's ID.
        /// </summary>
        private int Put(string collection, params string[] fields)
        {
            lock (_alm.Store)
            {
                CollectionStore records = Project.Collection(collection);
                // The record points back to its collection, as the records the server creates do.
                EntityRecord record = new EntityRecord { Id = records.NextId++, Type = collection, Collection = records };
                record.Set("id", record.Id.ToString());
                foreach (string[] field in fields.Select(f => f.Split(new[] { '=' }, 2)))
                {
                    record.Set(field[0], field[1]);
                }
                records.Entities.Add(record.Id, record);
                return record.Id;
            }
        }

        [Fact]
        public void HostsAreFilledWithTheNetworkProfileTheirPlaceNeeds()
        {
            LogIn();
            IGeneralSettingBL settings = BLRegistry.Resolve<IGeneralSettingBL>();
            // These settings turn on the proxy for load generators, set its URL and user name, and
            // turn on SSL for cloud hosts.
            foreach (string[] setting in new[] { new[] { "USE_PROXY_SERVER_FOR_LGS", "y" }, new[] { "CLOUD_PROXY_SERVER", "http://proxy.lab:8080" },
                                                 new[] { "CLOUD_PROXY_SERVER_USERNAME", "pu" }, new[] { "CLOUD_USE_SSL_FOR_LG_HOSTS", "Y" } })
            {
                settings.Create(New<IGeneralSetting>(g => { g.Name = setting[0]; g.Value = setting[1]; }));
            }
            Host("lg1", "Load Generator");
            Host("cloud1", "Load Generator", h => h.Source = "Cloud");
            // A Unix installation with login details, to show the platform and Unix login fields
            // being filled.
            Host("unix1", "Load Generator", h => { h.Installation = "Unix Load Generator"; h.UserName = "root"; h.Password = "pw"; h.SSLEnabled = true; });
            // A running host, which GetAvailableHostsList leaves out.
            Host("busy", "Load Generator", h => h.RunTimeState = BLHostRunTimeState.Running);
            Host("ctl", "Controller");

            IHostFacadeBL facade = BLRegistry.Resolve<IHostFacadeBL>();
            // "LG1" finds lg1, so names are matched without regard to case, and the dictionary is
            // keyed by the stored name. The busy host is not asked for.
            Dictionary<string, ActualHost> info = facade.GetHostsInfo(new List<string> { "LG1", "cloud1", "unix1", "ctl" });
            Assert.Equal(new[] { "cloud1", "ctl", "lg1", "unix1" }, info.Keys.OrderBy(k => k));
            // A local Windows load generator and a controller get no network profile.
            Assert.Null(info["lg1"].NetworkProfile);
            Assert.Null(info["ctl"].NetworkProfile);
            NetworkProfile cloud = info["cloud1"].NetworkProfile;
            Assert.True(info["cloud1"].IsOnCloud);
            // The cloud host's profile takes the proxy host and port split out of the configured
            // URL, and SSL and the user name from the settings.
            Assert.Equal(new object[] { "cloud_none_y_proxy_network_profile", true, "proxy.lab", 8080, true, "pu" },
                new object[] { cloud.Name, cloud.UseProxyServer, cloud.ProxyServerURL, cloud.ProxyServerPort, cloud.EnableSSL, cloud.ProxyServerUsername });
            ActualHost unix = info["unix1"];
            // The Unix host gets its platform and login, and a local profile without a proxy,
            // whose port is 0.
            Assert.Equal(new object[] { HostPlatform.UNIX, "root", "pw", "local_none_y_noProxy_network_profile", false, 0 },
                new object[] { unix.Platform, unix.UnixLoginName, unix.UnixLoginPassword, unix.NetworkProfile.Name, unix.NetworkProfile.UseProxyServer, unix.NetworkProfile.ProxyServerPort });
            // A host without a Unix installation is answered as Windows.
            Assert.Equal(HostPlatform.Windows, info["lg1"].Platform);

            // The available hosts leave out the running host and the controller.
            Assert.Equal(new[] { "cloud1", "lg1", "unix1" }, facade.GetAvailableHostsList().Select(h => h.Name).OrderBy(n => n));
        }

        [Fact]
        public void MaintenanceListsHostsSetsTheirStateAndGroupsRunsToClean()
        {
            LogIn();
            int lg = Host("lg1", "Load Generator");
            Host("ofw1", "Load Generator", h => { h.MIListnerID = "3"; h.IsOFW = true; });
            Host("lg2", "Load Generator", h => h.ActiveReservation = "5");
            Host("qtp", "QTP");
            IMaintenanceTaskFacadeBL maintenance = BLRegistry.Resolve<IMaintenanceTaskFacadeBL>();
            // GetHosts answers names of plain load generators only, leaving out the firewall host
            // and the QTP host.
            Assert.Equal(new[] { "lg1", "lg2" }, maintenance.GetHosts().OrderBy(n => n));
            // The host marked IsOFW with a listener ID is the only one listed as over firewall.
            Assert.Equal(new[] { "ofw1" }, maintenance.GetOFWHostsList().Select(h => h.Name));
            // lg2 has an active reservation and is left out of the resource-failure list.
            Assert.Equal(new[] { "lg1" }, maintenance.GetResourceFailureHosts().Select(h => h.Name));
            // The PC server list holds the local machine's name.
            Assert.Equal(new[] { Environment.MachineName }, maintenance.GetPCServers());

            EntityRecord stored = Project.Collection("hosts").Entities[lg];
            maintenance.UpdateHostRecoveryAttempt(lg, 2);
            // Setting a recovery attempt also marks the host Non Operational and Idle, with the
            // attempt stored as text.
            Assert.Equal(new[] { "Non Operational", "Idle", "2" }, new[] { stored.Get("state"), stored.Get("runtime-state"), stored.Get("recovery-attempt") });
            maintenance.UpdateHostState(lg, LtomHostState.Unavailable);
            // Setting a state resets recovery-attempt to 0.
            Assert.Equal(new[] { "Unavailable", "0" }, new[] { stored.Get("state"), stored.Get("recovery-attempt") });

            ILabTask task = New<ILabTask>(t => t.TaskParameters = new Dictionary<string, TaskParameterValue>
            {
                { "CHECK_LG_TIMEOUT", new TaskParameterValue { Value = "5" } }, { "MAX_RETRIES", new TaskParameterValue { Value = "3" } },
                { "MIN_APPLICATION_DIR_DISK_SPACE", new TaskParameterValue { Value = "200" } }
            });
            ResourceRecoveryTaskParams recovery = maintenance.GetResourceRecoveryTaskParams(task);
            // CHECK_LG_TIMEOUT is multiplied by 60 (5 becomes 300), while the other two parameters
            // are read as given.
            Assert.Equal(new[] { 300, 3, 200 }, new[] { recovery.CheckLGTimeOut, recovery.MaxRetries, recovery.MinApplicationDirDiskSpace });

            // An end date thirty days back, older than the seven-day window passed below.
            string old = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss");
            string[] run = { "type=Performance Test", "temp-results-dir-path=c:\\results", "is-temp-result-deleted=NO" };
            Put("lab-runs", run.Concat(new[] { "controller-name=ctl2", "state=Finished", "is-deleted=NO" }).ToArray());
            Put("lab-runs", run.Concat(new[] { "controller-name=ctl1", "state=Running", "is-deleted=YES", "end-date=" + old }).ToArray());
            Put("lab-runs", run.Concat(new[] { "controller-name=ctl1", "state=Running", "is-deleted=NO", "end-date=" + old }).ToArray());
            Put("lab-runs", run.Concat(new[] { "controller-name=ctl1", "state=Running", "is-deleted=NO" }).ToArray());
            Put("lab-runs", "type=Performance Test", "controller-name=ctl1", "state=Finished", "is-deleted=NO", "is-temp-result-deleted=NO", "temp-results-dir-path=");
            // The records get IDs 1 to 5 in Put order. Finished runs are picked even without an
            // end date. Running runs are picked only when their end date is older than 7 days.
            // is-deleted=YES does not exclude a run, and an empty temp results path does. The
            // result is grouped by controller name.
            Assert.Equal(new[] { "ctl1:2,3", "ctl2:1" }, maintenance.GetRunsToCleanResults(7).Select(g => g.Key + ":" + string.Join(",", g.Select(r => r.ID).OrderBy(i => i))));
        }

        /// <summary>
        /// A BaseCheck whose Check and CalculateStatus do nothing, and whose category and result
        /// are its own fields. Tests can therefore save exactly the values they set.
        /// </summary>
        private class DiskCheck : BaseCheck
        {
            public override void Check() { }
            public override void CalculateStatus() { }
            public override CheckCategory GetCategory() { return Category; }
            public override object GetResult() { return ActualResult; }
        }

        [Fact]
        public void HostCheckResultsAreSavedFromTheAgentsChecks()
        {
            LogIn();
            IHostCheckResultsFacadeBL checks = BLRegistry.Resolve<IHostCheckResultsFacadeBL>();
            // Each check becomes one record. Item goes to instance, AGENT to Host and MANAGER to
            // Server, the exception's message to error, and ChecksSetId to checks-set-id.
            checks.SaveHostBaseChecks("lg1", new List<BaseCheck>
            {
                new DiskCheck { Item = "C:", ExpectedResult = "10GB", ActualResult = "2GB", MachineType = MACHINE_TYPE.AGENT, ChecksSetId = 4, CheckError = new Exception("low") },
                new DiskCheck { Item = "D:", ExpectedResult = "10GB", ActualResult = "20GB", MachineType = MACHINE_TYPE.MANAGER, ChecksSetId = 4 }
            });
            // A null list is accepted, and the record listing below shows it saved nothing.
            checks.SaveHostBaseChecks("lg1", null);
            // SaveHostBaseCheck answers the saved result, keyed by the host name passed in.
            IHostCheckResults saved = checks.SaveHostBaseCheck("lg2", new DiskCheck { Item = "E:", MachineType = MACHINE_TYPE.AGENT });
            Assert.Equal("lg2", saved.HostID);
            // The collection is found through the record with instance "E:". An unset ChecksSetId
            // is stored as 0 and an absent error as empty text.
            Assert.Equal(new[] { "lg1:C::Host:low:4", "lg1:D::Server::4", "lg2:E::Host::0" },
                Project.Collections.Values.Single(c => c.Entities.Values.Any(e => e.Get("instance") == "E:")).Entities.Values
                    .Select(e => e.Get("host-id") + ":" + e.Get("instance") + ":" + e.Get("machine-type") + ":" + e.Get("error") + ":" + e.Get("checks-set-id")));
        }

        #endregion

        #region Trees

        public static IEnumerable<object[]> Trees()
        {
            // tree, folders, items, the items' subtype, whether folders are listed only when they hold such items
            yield return new object[] { typeof(ITestPlanTreeBL), "test-folders", "tests", "PERFORMANCE-TEST", false };
            yield return new object[] { typeof(IScriptTreeBL), "test-folders", "tests", "DB-TEST", true };
            yield return new object[] { typeof(ITestSetsTreeBL), "test-set-folders", "test-sets", "hp.pc.test-set.performance", true };
            // No subtype is written for topologies or PAL reports.
            yield return new object[] { typeof(ITopologiesTreeBL), "topology-folders", "topologies", "", false };
            yield return new object[] { typeof(IPALReportTreeBL), "pal-report-folders", "pal-reports", "", false };
            // The resource trees share the resource-folders and resources collections. They are
            // told apart by the subtype of the items seeded.
            yield return new object[] { typeof(IResourcesTreeBL), "resource-folders", "resources", "Analysis Template", false };
            yield return new object[] { typeof(IMonitorProfilesTreeBL), "resource-folders", "resources", "Monitor Profile", true };
            yield return new object[] { typeof(IMonitorsOverFirewallTreeBL), "resource-folders", "resources", "Monitor Over Firewall", true };
            yield return new object[] { typeof(IAnalysisTemplateTreeBL), "resource-folders", "resources", "Analysis Template", true };
        }

        /// <summary>
        /// Renders a node as its name, followed by its children's shapes in parentheses,
        /// comma-joined and built recursively. A childless node shows only its name, so a root with
        /// item y and folder A holding x becomes R(y,A(x)).
        /// </summary>
        private static string Shape(Node node)
        {
            return node.Name + (node.HasChildren ? "(" + string.Join(",", node.Children.Select(Shape)) + ")" : string.Empty);
        }

        /// <summary>
        /// R holds item y and folders A (item x, folder C with item z), B (empty) and D (item w): the
        /// tree is read breadth first, one level per depth step, items before folders.
        /// </summary>
        [Theory]
        [MemberData(nameof(Trees))]
        public void TreesAreReadToADepthWithOrWithoutItems(Type treeType, string folders, string items, string subtype, bool onlyHolding)
        {
            LogIn();
            // parent-id 0 marks the top folder, whose ID is passed to GetRoot.
            int root = Put(folders, "name=R", "parent-id=0");
            int a = Put(folders, "name=A", "parent-id=" + root);
            Put(folders, "name=B", "parent-id=" + root);
            int c = Put(folders, "name=C", "parent-id=" + a);
            int d = Put(folders, "name=D", "parent-id=" + root);
            foreach (string[] item in new[] { new[] { "y", root.ToString() }, new[] { "x", a.ToString() }, new[] { "z", c.ToString() }, new[] { "w", d.ToString() } })
            {
                Put(items, "name=" + item[0], "parent-id=" + item[1], "subtype-id=" + subtype);
            }
            // The test-sets tree names its root "Root", whatever the folder is called.
            string rootName = treeType == typeof(ITestSetsTreeBL) ? "Root" : "R";
            // Trees that list folders only when they hold matching items leave out the empty
            // folder B.
            string b = onlyHolding ? string.Empty : ",B";

            ITreeBL tree = (ITreeBL)BLRegistry.Resolve(treeType);
            Assert.Equal(rootName + "(y,A(x,C(z))" + b + ",D(w))", Shape(tree.GetRoot(root, TreeDepth.AllLevels)));
            // Two levels show folder C under A but not C's item z.
            Assert.Equal(rootName + "(y,A(x,C)" + b + ",D(w))", Shape(tree.GetRoot(root, TreeDepth.Two_Levels)));
            // One level shows only the root's direct items and folders, without their contents.
            Assert.Equal(rootName + "(y,A" + b + ",D)", Shape(tree.GetRoot(root, TreeDepth.One_Level)));
            tree.FoldersOnly = true;
            // FoldersOnly drops every item and keeps the folder structure at full depth.
            Assert.Equal(rootName + "(A(C)" + b + ",D)", Shape(tree.GetRoot(root, TreeDepth.AllLevels)));
        }

        /// <summary>A test plan tree as a caller that prunes empty folders sees it.</summary>
        private class PrunedTestPlanTree : TestPlanTreeBL
        {
            /// <summary>
            /// Builds the full tree and passes it to the protected pruning helper with the given
            /// status. This class is only a way to reach that helper.
            /// </summary>
            public Node Pruned(int root, Folder.Status status)
            {
                return RemoveEmptyFoldersRecursively(GetRoot(root, TreeDepth.AllLevels), status);
            }
        }

        /// <summary>
        /// DoNotDisplayEmpty drops the empty B, and DisplayEmpty keeps it. With FoldersOnly there
        /// are no items at all, so pruning removes the whole tree and answers null.
        /// </summary>
        [Theory]
        [InlineData(Folder.Status.DoNotDisplayEmpty, false, "R(y,A(x,C(z)))")]
        [InlineData(Folder.Status.DisplayEmpty, false, "R(y,A(x,C(z)),B)")]
        [InlineData(Folder.Status.DoNotDisplayEmpty, true, null)]
        public void EmptyFoldersArePrunedOnlyWhenNotDisplayed(Folder.Status status, bool foldersOnly, string expected)
        {
            LogIn();
            int root = Put("test-folders", "name=R", "parent-id=0");
            int a = Put("test-folders", "name=A", "parent-id=" + root);
            Put("test-folders", "name=B", "parent-id=" + root);
            int c = Put("test-folders", "name=C", "parent-id=" + a);
            foreach (int parent in new[] { root, a, c })
            {
                // Picks the item name by parent: y for the root, x for A, z for C.
                Put("tests", "name=" + (parent == root ? "y" : parent == a ? "x" : "z"), "parent-id=" + parent, "subtype-id=PERFORMANCE-TEST");
            }
            Node pruned = new PrunedTestPlanTree { FoldersOnly = foldersOnly }.Pruned(root, status);
            Assert.Equal(expected, pruned == null ? null : Shape(pruned));
        }

        [Fact]
        public void AutEnvironmentAndPalDataSetTreesNestTheirOwnKinds()
        {
            LogIn();
            int root = Put("aut-environment-folders", "name=R", "parent-id=0");
            Put("aut-environment-folders", "name=empty", "parent-id=" + root);
            int environment = Put("aut-environments", "name=staging", "parent-id=" + root);
            // A configuration hangs under its environment through app-param-set-id, not parent-id,
            // and the tree nests it under staging.
            Put("aut-environment-configurations", "name=small", "app-param-set-id=" + environment);
            // The empty folder is still listed, before the environment.
            Assert.Equal("R(empty,staging(small))", Shape(BLRegistry.Resolve<IAUTEnviromentTreeBL>().GetRoot(root, TreeDepth.AllLevels)));

            // PAL data sets keep folders and leaves in one collection. is-node False marks a
            // folder and True a leaf.
            int sets = Put("pal-data-sets", "name=R", "parent-id=0", "is-node=False");
            int folder = Put("pal-data-sets", "name=prod", "parent-id=" + sets, "is-node=False");
            Put("pal-data-sets", "name=june", "parent-id=" + folder, "is-node=True");
            Assert.Equal("R(prod(june))", Shape(BLRegistry.Resolve<IPALDataSetTreeBL>().GetRoot(sets, TreeDepth.AllLevels)));
        }

        #endregion

        #region Sessions and identity

        /// <summary>
        /// Lists the user behind each open session token by validating it with the SSO wrapper;
        /// tokens that fail validation are skipped. Validate runs twice per token, once to filter
        /// and once to read the user. ToList runs inside the lock, so the Store's session list is
        /// read while no one else changes it.
        /// </summary>
        private IEnumerable<string> SessionUsers()
        {
            lock (_alm.Store)
            {
                string user = null;
                return _alm.Store.OpenSessions.Where(t => SSOWrapper.Instance.Validate(t, out user)).Select(t => { SSOWrapper.Instance.Validate(t, out user); return user; }).ToList();
            }
        }

        [Fact]
        public void SessionScopesOpenOnlyWhatTheyCloseAndImpersonationComesBack()
        {
            LogIn();
            // The scope opens a session for the logged-in user and closes it when disposed.
            using (new SessionScope())
            {
                Assert.Equal(new[] { "alice" }, SessionUsers());
            }
            Assert.Empty(SessionUsers());
            // With a session token already on the context, a new scope opens no session of its
            // own. The token is cleared again afterwards.
            AppContext.Current.SessionToken = "kept";
            using (new SessionScope())
            {
                Assert.Empty(SessionUsers());
            }
            AppContext.Current.SessionToken = null;

            SessionScopeWrapper wrapper = new SessionScopeWrapper();
            // The wrapper counts opens: after two opens, one close leaves the session open and the
            // second close ends it.
            wrapper.OpenSession();
            wrapper.OpenSession();
            wrapper.CloseSession();
            Assert.Equal(new[] { "alice" }, SessionUsers());
            wrapper.CloseSession();
            Assert.Empty(SessionUsers());
            wrapper.OpenSession();
            // Dispose closes a session the wrapper still holds open.
            wrapper.Dispose();
            Assert.Empty(SessionUsers());

            // Impersonating the second user switches the context user and opens a session for
            // them. Both scopes restore the previous user on exit, and that session is closed.
            using (new UserImpersonationScope("bob"))
            {
                Assert.Equal("bob", AppContext.Current.UserName);
                Assert.Equal(new[] { "bob" }, SessionUsers());
                using (new SystemImpersonationScope())
                {
                    Assert.True(AppContext.Current.IsSystemUser());
                    // The ?? only keeps Assert.NotEmpty from receiving null; the call itself must
                    // succeed as the system user.
                    Assert.NotEmpty(BLRegistry.Resolve<INetworkProfileBL>().GetNetworkProfile().Name ?? "profile");
                }
                Assert.Equal("bob", AppContext.Current.UserName);
            }
            Assert.Equal("alice", AppContext.Current.UserName);
            Assert.Empty(SessionUsers());

            AppContext.Current.ShouldImpersonateAsSystem = true;
            // The scope clears the system flag for its span and opens a session for the real user.
            // On exit it restores the flag and closes the session.
            using (new PreventSystemUserImpersonationScope())
            {
                Assert.False(AppContext.Current.ShouldImpersonateAsSystem);
                Assert.Equal(new[] { "alice" }, SessionUsers());
            }
            Assert.True(AppContext.Current.ShouldImpersonateAsSystem);
            Assert.Empty(SessionUsers());
            // calls that go as the system user open no session of their own
            using (new SessionScope())
            {
                // With the flag set, SessionScope opens nothing, as the existing comment says.
                Assert.Empty(SessionUsers());
            }
            AppContext.Current.ShouldImpersonateAsSystem = false;
            bool ran = false;
            // The action runs while a user session is open, so it sees at least one session.
            UserImpersonationScope.ExecuteCodeUnderUserSession(() => ran = SessionUsers().Any());
            Assert.True(ran);
        }

        /// <summary>
        /// Each row gives VcStatus, VcUserName, VcVersionNumber, whether the project is versioned,
        /// and the expected IsCheckedIn, IsCheckedOut and IsCheckedOutByMe. Checked out follows the
        /// status alone. "Mine" also needs the user to match the logged-in user regardless of case,
        /// as the upper-cased name shows. IsCheckedIn depends on the status, the number and the
        /// project flag, case by case as listed.
        /// </summary>
        [Theory]
        [InlineData("Checked_Out", "ALICE", "3", false, false, true, true)]
        [InlineData("Checked_Out", "bob", "3", false, false, true, false)]
        [InlineData("Checked_In", null, "3", false, true, false, false)]
        [InlineData("Checked_In", null, "0", true, false, false, false)]
        [InlineData(null, null, null, true, true, false, false)]
        [InlineData(null, null, null, false, false, false, false)]
        public void VersionStatesFollowStatusUserNumberAndProject(string status, string user, string number, bool versionedProject, bool checkedIn, bool checkedOut, bool mine)
        {
            LogIn();
            // The entity is never saved; the checks read only the three version fields set here.
            IXVEVO.PC.BL.Versions.IVersionedEntity test = New<ITest>(t => { t.VcStatus = status; t.VcUserName = user; t.VcVersionNumber = number; });
            Assert.Equal(new[] { checkedIn, checkedOut, mine }, new[] { test.IsCheckedIn(versionedProject), test.IsCheckedOut(), test.IsCheckedOutByMe() });
        }

        [Fact]
        public void ServerTimeCultureAndVersioningComeFromTheServer()
        {
            LogIn();
            // ServerDateTime.Now follows the server's clock to within a minute of local time.
            Assert.True(Math.Abs((ServerDateTime.Now - DateTime.Now).TotalMinutes) < 1);
            // The FRENCH language site parameter gives the fr-FR culture.
            Assert.Equal("fr-FR", ServerCulture.GetCulture().Name);
            Assert.True(IXVEVO.PC.BL.Versions.VcHelper.IsVersioningEnabled());
            // Changing the site parameter in the Store takes effect on the next call, so the
            // versioning setting is not kept between calls.
            _alm.Store.SiteParams["VERSION_CONTROL"] = "N";
            Assert.False(IXVEVO.PC.BL.Versions.VcHelper.IsVersioningEnabled());
        }

        #endregion
    }
}
