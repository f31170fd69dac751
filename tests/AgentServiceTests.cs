/*
 * Runs the lab agent, as a service or as an ExecutionManager, against an AlmServerHost started
 * once in this process and checks what it reports. The static initializer starts that server,
 * loads the service registry, writes a service configuration aimed at it and registers this host's
 * public key. Each test then queues execution-item XML through Command, and WaitFor polls the
 * server's hostReports until the expected commands appear for an item id. The constructor resets
 * the shared static state of FakeTool and FakeHostOperations and installs a fresh container, and
 * Dispose stops every agent a test started. FakeTool stands in the container for the WCF executor,
 * and FakeHostOperations takes the place of SSEHostOperations for the test of report retries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Threading;
using System.Xml.Linq;
using AlmServer;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.Common.VersionValidator;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost;
using IXVEVO.ALM.Lab.Agent.RemoteService;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.Common.Exceptions;
using Xunit;
using AgentManager = IXVEVO.ALM.Lab.Agent.ExecutionManager.ExecutionManager.ExecutionManager;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The lab agent service (RemoteService, 016, 017, 011, 010) against the ALM stand-in
    /// (stubs/AlmServer): items are queued and reports read back over HTTP. The agent caches its
    /// server address and configuration per process, so one stand-in serves the whole class; each
    /// test gets a fresh container from the shipped ExecutionManager.xml (with the mock shutdown
    /// helper and a fake WCF testing tool). The stand-in keeps every report, so no two tests use
    /// the same item id.
    /// </summary>
    public class AgentServiceTests : IDisposable
    {
        /// <summary>
        /// Host name written into the service configuration and registered with the server; every
        /// queued item is addressed to it.
        /// </summary>
        const string Host = "svc-host";
        /// <summary>
        /// Upper bound in milliseconds for WaitFor, the report loop and the FakeTool.Running waits.
        /// </summary>
        const int Wait = 30000;
        /// <summary>
        /// GUID put into TestRun items; tests expect executors to be created with ComAdapterGuid
        /// rather than this one.
        /// </summary>
        static readonly Guid ToolGuid = new Guid("0D7E2A53-1B7C-4A64-9E36-4C3B1F0A9D11");
        /// <summary>
        /// Built once by the static initializer and shared by every test; the constructor asserts
        /// it exists before each test.
        /// </summary>
        static readonly AlmServerHost Alm = StartAlm();

        /// <summary>
        /// Every agent a test starts, so that Dispose can stop and dispose it even after a failed
        /// assertion.
        /// </summary>
        readonly List<AgentManager> _managers = new List<AgentManager>();

        public AgentServiceTests()
        {
            Assert.NotNull(Alm);
            // Static call lists and events would otherwise carry calls from the previous test.
            FakeTool.Reset();
            FakeHostOperations.Failures.Clear();
            // Reinstalls the unedited container, undoing the swap made by
            // FailedReportIsKeptOnlyOnCommunicationErrors.
            UseContainer(xml => xml);
        }

        public void Dispose()
        {
            _managers.ForEach(Stop);
            // Clears the security context so that the next test starts without one.
            AppContext.Current = null;
        }

        static AlmServerHost StartAlm()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;           // ServicesRegistry first loads ./ExecutionManager.xml
            LoadRegistry();
            // Restores the directory once the registry has read its file; later tests rely on the
            // prior directory.
            Environment.CurrentDirectory = previous;

            var store = new Store();
            // The credentials and DEFAULT/LAB_PROJECT set here are the domain and project used in
            // every command URL.
            store.Configure("admin:admin", "DEFAULT/LAB_PROJECT", null);
            var alm = new AlmServerHost(store, AlmServerHost.FreePort()) { PollHoldMilliseconds = 500 };
            alm.Start();

            // The shipped service configuration, pointed at the stand-in.
            string config = Path.Combine(Path.GetTempPath(), "svc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(config);
            // The configuration folder is shared by all tests, so it is deleted only when the
            // process exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(config, true);
            // Replaces the default server URL with this server's prefix and fills the empty
            // HostName with Host; if either string is not found in the shipped file, that setting
            // keeps its shipped value.
            string text = File.ReadAllText(Path.Combine(folder, "IXVEVO.ALM.Lab.Agent.RemoteService.exe.config"))
                .Replace("http://127.0.0.1:8080/qcbin", alm.UriPrefix).Replace("HostName=\"\"", "HostName=\"" + Host + "\"");
            File.WriteAllText(Path.Combine(config, "IXVEVO.ALM.Lab.Agent.RemoteService.exe.config"), text);
            // The service reads its configuration from this folder rather than the output folder.
            HostUtilities.LocalPathLocation = config;
            VersionValidator.LocalPathLocation = folder;    // the test runner may run a shadow copy of 010
            ActivityExtensionsMethods.AlmConnectionDetails = new ConnectionDetails { AlmUri = alm.UriPrefix, DomainName = "DEFAULT" };

            // The host registers its public key, as the tray does.
            RSAParameters key = CryptoUtilities.CryptoServiceProvider.ExportParameters(false);
            // The key is sent as base64 modulus, a dash, then base64 exponent;
            // RefusedVersionOrForeignKeyHoldsPollingBack writes another key in the same form.
            Command(alm, "registerHost", "host-name", Host, "host-public-key", Convert.ToBase64String(key.Modulus) + "-" + Convert.ToBase64String(key.Exponent));
            return alm;
        }

        static void LoadRegistry()
        {
            LoggerProvider.StartListener();
            // Forces the static constructor of ServicesRegistry to run now, while the current
            // directory is still the output folder.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ServicesRegistry).TypeHandle);
        }

        #region Stand-in and agent helpers

        /// <summary>
        /// Gives the type name in the form Namespace.Type, AssemblyName without version, the form
        /// the container XML uses.
        /// </summary>
        static string TypeName(Type type) => type.FullName + ", " + type.Assembly.GetName().Name;

        // The shipped container with the mock shutdown helper and the fake WCF testing tool.
        static void UseContainer(Func<string, string> edit)
        {
            // The caller's edit is applied first, to the shipped text, then the shutdown helper
            // and the WCF executor are swapped; the temp file is deleted right after
            // SetNewConfigFile, which must read it before returning.
            string xml = edit(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExecutionManager.xml")))
                .Replace("HostRebootExecuter.ShutdownHelper,", "HostRebootExecuter.MockShutDownHelper,")
                .Replace("IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.WcfClient.WCFTestingToolExecutor, IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor", TypeName(typeof(FakeTool)));
            string path = Path.Combine(Path.GetTempPath(), "em-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            ServicesRegistry.SetNewConfigFile(path);
            File.Delete(path);
        }

        /// <summary>
        /// nameValues holds pairs, names at even and values at odd indexes; an odd count throws.
        /// Posts an Entity of Type command and returns the response body.
        /// </summary>
        static string Command(AlmServerHost alm, string command, params string[] nameValues)
        {
            var fields = new XElement("Fields");
            for (int i = 0; i < nameValues.Length; i += 2)
                fields.Add(new XElement("Field", new XAttribute("Name", nameValues[i]), new XElement("Value", nameValues[i + 1])));
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/xml";
                return client.UploadString(alm.UriPrefix + "/rest/alt-auth/domains/DEFAULT/projects/LAB_PROJECT/ssehostoperations/" + command,
                    new XElement("Entity", new XAttribute("Type", "command"), fields).ToString());
            }
        }

        /// <summary>
        /// All items go in one Tasks element, so several items reach the agent in a single answer.
        /// </summary>
        static void Queue(params string[] items) =>
            Command(Alm, "queueExecutionItem", "host-name", Host, "execution-item", "<Tasks>" + string.Concat(items) + "</Tasks>");

        class Report
        {
            public string Command;
            public Dictionary<string, string> Inputs;
            /// <summary>
            /// Parsed again on each access; null when the report has no progress XML.
            /// </summary>
            public XElement Progress => Inputs.ContainsKey("execution_item_progress_xml") ? XElement.Parse(Inputs["execution_item_progress_xml"]) : null;
            /// <summary>
            /// Throws if there is no progress or the element is missing.
            /// </summary>
            public string Text(string name) => Progress.Element(name).Value;
        }

        /// <summary>
        /// Fetches every report the server holds and keeps only those whose execution_item_id
        /// equals id, in the server's order; tests rely on that order when they index reports.
        /// </summary>
        static List<Report> Reports(int id) =>
            XElement.Parse(Command(Alm, "hostReports")).Elements("Report")
                .Select(r => new Report { Command = (string)r.Attribute("Command"), Inputs = r.Elements("Input").ToDictionary(i => (string)i.Attribute("Name"), i => i.Value) })
                .Where(r => r.Inputs.ContainsKey("execution_item_id") && r.Inputs["execution_item_id"] == id.ToString()).ToList();

        /// <summary>
        /// Polls every 200 ms until done holds or Wait has passed, then asserts done with a message
        /// listing each report's command and progress description.
        /// </summary>
        static List<Report> WaitFor(int id, Func<List<Report>, bool> done)
        {
            var watch = Stopwatch.StartNew();
            List<Report> reports;
            while (!done(reports = Reports(id)) && watch.ElapsedMilliseconds < Wait) Thread.Sleep(200);
            Assert.True(done(reports), "reports of " + id + ": " + string.Join(", ", reports.Select(r => r.Command + (r.Progress != null ? " " + r.Text("ProgressDescription") : ""))));
            return reports;
        }

        static bool Has(List<Report> reports, string command) => reports.Any(r => r.Command == command);

        // The execution-item polls the stand-in has answered (they go to the project path itself).
        static int Polls() { lock (Alm.Store) return Alm.Store.RequestLog.Count(l => l.TrimEnd('/').EndsWith("/LAB_PROJECT")); }

        AgentManager StartAgent()
        {
            var manager = new AgentManager(new ConnectionDetails { AlmUri = Alm.UriPrefix, DomainName = "DEFAULT" }, "", false);
            _managers.Add(manager);
            manager.Start();
            return manager;
        }

        static void Stop(AgentManager manager) { manager.Stop(); manager.Dispose(); }

        /// <summary>
        /// For example Maintenance("reboot", 301, "VAPI-XP") gives Type hp.alm.reboot, one
        /// operation with TaskId 301 and one HostPurpose; task id and item id are always equal.
        /// </summary>
        static string Maintenance(string type, int id, params string[] purposes) =>
            $"<ExecutionItem Type=\"hp.alm.{type}\"><MaintenanceOperations><MaintenanceOperation><TaskId>{id}</TaskId><HostPurposes>" +
            string.Concat(purposes.Select(p => $"<HostPurpose>{p}</HostPurpose>")) +
            $"</HostPurposes></MaintenanceOperation></MaintenanceOperations><ExecutionItemId>{id}</ExecutionItemId></ExecutionItem>";

        /// <summary>
        /// A test-execution item carrying ToolGuid and fixed connection, test set, test, instance,
        /// run and configuration values.
        /// </summary>
        static string TestRun(int id) =>
            $"<ExecutionItem Type=\"hp.alm.test-execution\"><TestExecutionItemStart><Core><ServiceInfo><TestType>VAPI-XP-TEST</TestType><TestingToolGuid>{ToolGuid}</TestingToolGuid></ServiceInfo>" +
            "<TestingToolCommonInfo><ConnectionInfo><DomainName>DEFAULT</DomainName><ProjectName>P</ProjectName><UserName>sa</UserName><Password>pw</Password></ConnectionInfo>" +
            "<TestSetInfo><TestSetId>1</TestSetId></TestSetInfo><TestInfo><TestId>2</TestId><TestName>t</TestName></TestInfo><TestInstanceInfo><TestInstanceId>3</TestInstanceId></TestInstanceInfo>" +
            $"<RunInfo><RunName>r</RunName></RunInfo><TestConfigurationInfo><TestConfigurationId>4</TestConfigurationId></TestConfigurationInfo></TestingToolCommonInfo></Core></TestExecutionItemStart><ExecutionItemId>{id}</ExecutionItemId></ExecutionItem>";

        /// <summary>
        /// A state operation, such as StopRequested or AbortRequested, for an item queued earlier.
        /// </summary>
        static string Operation(int id, string operation) =>
            $"<ExecutionItem Type=\"hp.alm.test-execution\"><TestExecutionItemOperation><StateOperation>{operation}</StateOperation></TestExecutionItemOperation><ExecutionItemId>{id}</ExecutionItemId></ExecutionItem>";

        #endregion

        #region Fakes: a WCF testing tool (executor and its service) and the server link for the retry rules

        /// <summary>
        /// Serves as executor and as its own WCF service, since Proxy returns this; static lists
        /// are shared by all instances and guarded by the lock on Created.
        /// </summary>
        public class FakeTool : BaseTaskExecutor, IWCFTaskExecuter, IWCFTestingToolService
        {
            public static readonly List<FakeTool> Created = new List<FakeTool>();
            public static readonly List<string> Calls = new List<string>();
            public static readonly ManualResetEvent Running = new ManualResetEvent(false);
            public static ContextInfo Context;
            public static bool Crash;
            public readonly Guid TestingToolGuid;

            /// <summary>
            /// Running is reset so that a later WaitOne waits for a new run.
            /// </summary>
            public static void Reset() { lock (Created) { Created.Clear(); Calls.Clear(); } Running.Reset(); Context = null; Crash = false; }

            public FakeTool(Guid testingToolGuid, IExecutionModeEventLocker executionModeLocker) : base(executionModeLocker)
            {
                TestingToolGuid = testingToolGuid;
                // Records each instance with the GUID the factory passed, which tests compare with
                // ComAdapterGuid.
                lock (Created) Created.Add(this);
            }

            static void Log(string call) { lock (Created) Calls.Add(call); }
            protected override bool Reserve(out string message) { message = ""; return true; }
            protected override void SendAdditionalInformation() { }
            protected override void Release() { }
            /// <summary>
            /// Abort only logs, while Stop also ends the run.
            /// </summary>
            protected override void Abort() => Log("Abort");

            /// <summary>
            /// Without Crash, reports started and progress with run id 55, which
            /// TestItemRunsAndAStopOrAbortReachesItsExecutor expects as run_id, and signals
            /// Running; the run stays open until Stop.
            /// </summary>
            protected override void Run()
            {
                if (Crash)
                {
                    // Ends the run on a pool thread, so the end can fire after Run returns, with a
                    // failed result carrying TestingToolNotResponsiveException.
                    ThreadPool.QueueUserWorkItem(_ => RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(
                        new RunResult("crashed", 55, Results.Failed, new IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions.TestingToolNotResponsiveException("tool hangs")))));
                    return;
                }
                RaiseTaskStartedInBaseTaskExecutor(this, new AgentProgressEventArgs(null, new AgentTaskProgress(55, Progresses.LogicalRunning)));
                RaiseTaskProgressInBaseExecutor(this, new AgentProgressEventArgs(new TestExecutionItemProgressInfo(ProgressStatus.Running, "running"), new AgentTaskProgress(55, Progresses.Executing)));
                Running.Set();
            }

            protected override void Stop()
            {
                Log("Stop");
                // Ends the run as Stopped on a pool thread after logging the call.
                ThreadPool.QueueUserWorkItem(_ => RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult("stopped", 55, Results.Stopped))));
            }

            public IWCFTestingToolService Proxy => this;
            public bool TryConnectToService(out string message, string almPath, bool resrveTestingTool = true, string wcfInstallerXsdPath = null) { message = ""; return true; }
            public void ConnectToService(string almPath, bool resrveTestingTool = true, string wcfInstallerXsdPath = null) { }
            public bool TryDisconnectFromService(bool closeTetingToolProcess, out string message, bool releaseTestingTool = true) { message = ""; return true; }
            public void DisconnectFromService(bool closeTetingToolProcess, bool releaseTestingTool = true) { }
            public void SetContextInformation(ContextInfo contextInfo) => Context = contextInfo;
            /// <summary>
            /// Waits 500 ms, then returns a ready result with one passed check named disk, which
            /// MaintenanceItemReportsEachHostPurpose looks for.
            /// </summary>
            public Result CheckHost(string almServerUrl, string serverVersion)
            {
                Thread.Sleep(500);
                return new CheckHostResult(true, "host ready", new Checks { Check = new[] { new Check { Description = "disk", Result = "Passed" } } });
            }
            void IWCFTestingToolService.Run(ITestTaskInformation testingToolnfo) { }
            void IWCFTestingToolService.Stop() { }
            Result IBaseTestingTool.ReleaseTestingTool(bool isLastTestInProcess, string key) => new Result(true);
            Result IBaseTestingTool.ReserveTestingTool(string key) => new Result(true);
        }

        /// <summary>
        /// Each report call throws the next queued failure if there is one, else records a verb and
        /// the item id, such as finished 361, in Delivered.
        /// </summary>
        public class FakeHostOperations : ISSEHostOperations
        {
            public static readonly Queue<Exception> Failures = new Queue<Exception>();
            public static readonly List<string> Delivered = new List<string>();

            public FakeHostOperations(string hostUniqueId) { }

            void Report(string what)
            {
                lock (Failures)
                {
                    if (Failures.Count > 0) throw Failures.Dequeue();
                    Delivered.Add(what);
                }
            }

            public void ExecutionItemStarted(int executionItemId, int runId) => Report("started " + executionItemId);
            public void ExecutionItemFinished(int executionItemId) => Report("finished " + executionItemId);
            public void ExecutionItemStopped(int executionItemId, StoppedState abortReason) => Report("stopped " + executionItemId);
            public void ExecutionItemAborted(int executionItemId) => Report("aborted " + executionItemId);
            public void ExecutionItemRunProgress(int executionItemId, string progressXml) => Report("progress " + executionItemId);
            public void HostFailed(string hostname, int cause, string details, int executionItemId) => Report("failed " + executionItemId);
            public string GetExecutionItem(string requestType, string hostName, string hostVersion, string hostCompatibilityVersion) => "";
        }

        /// <summary>
        /// Exposes the protected OnStart and OnStop of RemoteService.
        /// </summary>
        class Service : RemoteService
        {
            public void Begin() => OnStart(null);
            public void End() => OnStop();
        }

        #endregion

        // The service starts the agent, which polls, decrypts and runs a reboot item:
        // saved, shut down through the helper, reported started and in progress but not ended;
        // the next start reports it finished.
        [Fact]
        public void RebootItemIsReportedFinishedOnTheNextStart()
        {
            // The service changes the current directory, so it is saved here and restored after
            // the second run.
            string folder = Environment.CurrentDirectory;   // a service works in its own folder
            var service = new Service();
            service.Begin();
            Queue(Maintenance("reboot", 301, "VAPI-XP"));
            var reports = WaitFor(301, r => Has(r, "executionItemRunProgress"));
            Assert.Equal("executionItemStarted", reports[0].Command);
            Assert.Equal("Reboot Command is executed", reports[1].Text("ProgressDescription"));
            // Waits a second after the progress report so that a premature finished report would
            // show up before the service stops.
            Thread.Sleep(1000);
            service.End();
            Assert.False(Has(Reports(301), "executionItemFinished"));

            // A new service instance on the same configuration finds the saved reboot and reports
            // it finished.
            service = new Service();
            service.Begin();
            reports = WaitFor(301, r => Has(r, "executionItemFinished"));
            service.End();
            Environment.CurrentDirectory = folder;
            Assert.Equal("Reboot is completed", reports.Last(r => r.Progress != null).Text("ProgressDescription"));
        }

        // Check and recover report each host purpose's status (the tool's own check, asked
        // through the COM adapter with the tool's GUID in the context; check host also sends the
        // tool's checks) and a final message; a purpose the host does not know is skipped.
        // Recover first aborts the running test.
        [Theory]
        [InlineData("check-host", 311)]
        [InlineData("recover-host", 312)]
        public void MaintenanceItemReportsEachHostPurpose(string type, int id)
        {
            // A test item id+5 runs first, so recover has a running test to abort; check-host
            // leaves it running, so it is stopped explicitly.
            StartAgent();
            Queue(TestRun(id + 5));
            Assert.True(FakeTool.Running.WaitOne(Wait));
            Queue(Maintenance(type, id, "Quick Test Professional", "No Such Purpose"));
            var reports = WaitFor(id, r => Has(r, "executionItemFinished"));
            if (type == "check-host") Queue(Operation(id + 5, "StopRequested"));
            WaitFor(id + 5, r => Has(r, type == "check-host" ? "executionItemStopped" : "executionItemAborted"));

            Assert.Equal("executionItemStarted", reports[0].Command);
            XElement final = reports.Last(r => r.Progress != null).Progress;
            Assert.Equal("100", final.Element("ProgressPercent").Value);
            Assert.Equal("Info", final.Element("ProgressStatus").Value);
            // Single holds only because the unknown purpose produces no HostPurposeInfo.
            XElement purpose = final.Elements("HostPurposeInfo").Single();
            Assert.Equal("Quick Test Professional", purpose.Element("Purpose").Value);
            Assert.Equal("Succeeded", purpose.Element("HostPurposeStatus").Value);
            // Every executor created, the one for the check included, has ComAdapterGuid.
            Assert.All(FakeTool.Created, tool => Assert.Equal(new Guid(Constants.ComAdapterGuid), tool.TestingToolGuid));
            // The context the executor got through SetContextInformation must be a
            // CheckHostContextInfo; the cast throws otherwise.
            Assert.Equal(new Guid(Constants.QTP_GUID), ((CheckHostContextInfo)FakeTool.Context).RemoteAgentguid);
            Assert.Equal(type == "check-host", reports.Any(r => r.Progress != null && r.Progress.Descendants("Description").Any(d => d.Value == "disk")));
        }

        // A purpose listed twice fails the check or recovery, which still reports its own
        // end: 100% with that purpose Failed, once.
        [Theory]
        [InlineData("check-host", 371)]
        [InlineData("recover-host", 372)]
        public void MaintenanceItemWithARepeatedPurposeReportsItFailed(string type, int id)
        {
            StartAgent();
            Queue(Maintenance(type, id, "Quick Test Professional", "Quick Test Professional"));
            var reports = WaitFor(id, r => Has(r, "executionItemFinished"));
            // Exactly three reports for a repeated purpose, in this order.
            Assert.Equal(new[] { "executionItemStarted", "executionItemRunProgress", "executionItemFinished" }, reports.Select(r => r.Command));
            XElement final = reports[1].Progress;
            Assert.Equal("100", final.Element("ProgressPercent").Value);
            XElement purpose = final.Elements("HostPurposeInfo").Single();
            Assert.Equal("Quick Test Professional", purpose.Element("Purpose").Value);
            Assert.Equal("Failed", purpose.Element("HostPurposeStatus").Value);
        }

        // A test item runs on the executor CommunicationFactory picks (a tool that is not a
        // WCF tool goes to the COM adapter), reports its start and progress, and a stop or abort
        // the server sends for it reaches the executor and is reported.
        [Theory]
        [InlineData("StopRequested", 321, "Stop", "executionItemStopped")]
        [InlineData("AbortRequested", 322, "Abort", "executionItemAborted")]
        public void TestItemRunsAndAStopOrAbortReachesItsExecutor(string operation, int id, string call, string report)
        {
            StartAgent();
            Queue(TestRun(id));
            Assert.True(FakeTool.Running.WaitOne(Wait));
            var reports = WaitFor(id, r => Has(r, "executionItemStarted"));
            Assert.Equal("55", reports.Single(r => r.Command == "executionItemStarted").Inputs["run_id"]);
            Assert.Equal(new Guid(Constants.ComAdapterGuid), FakeTool.Created.Single().TestingToolGuid);

            Queue(Operation(id, operation));
            reports = WaitFor(id, r => Has(r, report));
            Assert.Contains(call, FakeTool.Calls);
            Assert.False(Has(reports, "executionItemFinished"));
        }

        // A session change of the session a test runs in is reported on that test.
        [Theory]
        [InlineData(SessionChangeReason.ConsoleDisconnect, 331, "The execution session was disconnected.")]
        [InlineData(SessionChangeReason.RemoteConnect, 332, "Connected to the execution session.")]
        public void SessionChangeOfTheRunningTestIsReported(SessionChangeReason reason, int id, string text)
        {
            AgentManager manager = StartAgent();
            Queue(TestRun(id));
            Assert.True(FakeTool.Running.WaitOne(Wait));
            // SessionChangeDescription has no public constructor, so it is built by reflection
            // with the reason and this process's session id.
            var change = (SessionChangeDescription)Activator.CreateInstance(typeof(SessionChangeDescription),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { reason, Process.GetCurrentProcess().SessionId }, null);
            manager.OnSessionChange(change);
            WaitFor(id, r => r.Any(p => p.Progress != null && p.Text("ProgressDescription").Contains(text)));
            // Stops the test so that its executor does not outlive the test.
            Queue(Operation(id, "StopRequested"));
            WaitFor(id, r => Has(r, "executionItemStopped"));
        }

        // Failure handlers by item type: a second item of a type already running is refused; a
        // maintenance item is reported started, failed and finished, a test item as failed on the host.
        [Theory]
        [InlineData("check-host", 341, new[] { "executionItemStarted", "executionItemRunProgress", "executionItemFinished" }, "Error")]
        [InlineData("test-execution", 343, new[] { "executionItemRunProgress", "hostFailed" }, "Run Failure")]
        public void ASecondItemOfARunningTypeIsReportedByItsFailureHandler(string type, int id, string[] commands, string status)
        {
            StartAgent();
            // The first item, id-1, occupies its type; the second, id, is the one refused.
            string first = type == "check-host" ? Maintenance(type, id - 1, "Quick Test Professional") : TestRun(id - 1);
            string second = type == "check-host" ? Maintenance(type, id, "Quick Test Professional") : TestRun(id);
            Queue(first, second);

            var reports = WaitFor(id, r => commands.All(c => Has(r, c)));
            Assert.Equal(commands, reports.Select(r => r.Command).Take(commands.Length));
            // The status of the first progress report of the refused item: Error for a maintenance
            // item, Run Failure for a test item.
            Assert.Equal(status, reports.First(r => r.Progress != null).Text("ProgressStatus"));
            if (type == "test-execution")
            {
                // Only a test item keeps running, so it is stopped before the test ends.
                Queue(Operation(id - 1, "StopRequested"));
                WaitFor(id - 1, r => Has(r, "executionItemStopped"));
            }
        }

        // A test whose run fails is reported by its failure handler as a host failure with the
        // failure's cause, and gets no end message.
        [Fact]
        public void FailedTestRunIsReportedAsAHostFailureWithoutAnEnd()
        {
            // Set before the agent starts, so the first run ends with the failure.
            FakeTool.Crash = true;
            StartAgent();
            Queue(TestRun(345));
            var reports = WaitFor(345, r => Has(r, "hostFailed"));
            // fail_cause carries the integer value of TestingToolNotResponsive.
            Assert.Equal(((int)IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions.ExecutionFailureCause.FailureCauses.TestingToolNotResponsive).ToString(),
                reports.Single(r => r.Command == "hostFailed").Inputs["fail_cause"]);
            // Waits a second so that a late finished report would be seen.
            Thread.Sleep(1000);
            Assert.False(Has(Reports(345), "executionItemFinished"));
        }

        // A version the server forbids stops polling for 15 minutes; an item the host cannot
        // decrypt (the server used another key) is taken as "host not registered": nothing is
        // reported and polling waits 30 seconds.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RefusedVersionOrForeignKeyHoldsPollingBack(bool forbidden)
        {
            var log = new List<string>();
            EventHandler<LogEventArgs> onLog = (s, e) => { lock (log) log.Add(e.LogMessage); };
            LoggerProvider.Logger.LogEvent += onLog;
            TraceLevel level = LoggerProvider.Logger.LogLevel;
            // Info level is needed for the message checked below; the prior level is restored in
            // finally.
            LoggerProvider.Logger.LogLevel = TraceLevel.Info;
            string realKey;
            lock (Alm.Store)
            {
                // The single host record; its real key is kept to be restored.
                EntityRecord host = Alm.Store.FindProject("DEFAULT", "LAB_PROJECT").Collection("hosts").Entities.Values.Single();
                realKey = host.Get("public-key");
                // Either the server reports version 0.9, or the host's key is replaced by a new
                // 2048-bit key, so items are encrypted for a key this host does not hold.
                if (forbidden) Alm.Store.ServerVersion = "0.9";
                else using (var other = new RSACryptoServiceProvider(2048))
                    {
                        RSAParameters key = other.ExportParameters(false);
                        host.Set("public-key", Convert.ToBase64String(key.Modulus) + "-" + Convert.ToBase64String(key.Exponent));
                    }
            }
            try
            {
                // Only with the foreign key is there an item to poll for.
                if (!forbidden) Queue(Maintenance("check-host", 351, "Quick Test Professional"));
                int before = Polls();
                StartAgent();
                Thread.Sleep(4000);
                // Exactly one poll within four seconds shows that polling was held back after the
                // first answer.
                Assert.Equal(1, Polls() - before);
                Assert.Empty(Reports(351));
                if (!forbidden) lock (log) Assert.Contains(log, l => l.Contains("Host was not registered"));
            }
            finally
            {
                LoggerProvider.Logger.LogEvent -= onLog;
                LoggerProvider.Logger.LogLevel = level;
                lock (Alm.Store)
                {
                    // Restores version 1.0 and the real key so that later tests can poll and
                    // decrypt.
                    Alm.Store.ServerVersion = "1.0";
                    Alm.Store.FindProject("DEFAULT", "LAB_PROJECT").Collection("hosts").Entities.Values.Single().Set("public-key", realKey);
                }
            }
        }

        // A report that fails on 503, 504 or an unreachable server stays queued and goes
        // out, in order, with the next one; one that fails otherwise is dropped.
        [Theory]
        [InlineData(HttpStatusCode.ServiceUnavailable, true)]
        [InlineData(HttpStatusCode.GatewayTimeout, true)]
        [InlineData((HttpStatusCode)0, true)]
        [InlineData(HttpStatusCode.InternalServerError, false)]
        public void FailedReportIsKeptOnlyOnCommunicationErrors(HttpStatusCode status, bool kept)
        {
            // Only this test swaps SSEHostOperations, and the constructor restores the container
            // for the next one.
            UseContainer(xml => xml.Replace("IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations.SSEHostOperations, IXVEVO.ALM.Lab.Agent.ExecutionManager", TypeName(typeof(FakeHostOperations))));
            lock (FakeHostOperations.Failures)
            {
                FakeHostOperations.Delivered.Clear();
                // Status 0 selects ServerUnavailableException; any other status becomes a
                // PCRemoteException carrying that status.
                FakeHostOperations.Failures.Enqueue(status == 0 ? new ServerUnavailableException("down") : (Exception)new PCRemoteException("failed") { StatusCode = status });
            }
            using (var sender = new MessageSender())
            {
                // The queued failure makes this first report fail; the finished report is sent a
                // second later.
                sender.Send(new ExecutionItemStartedMessage(361, 361));
                Thread.Sleep(1000);
                sender.Send(new ExecutionItemFinishedMessage(361));
                var watch = Stopwatch.StartNew();
                while (!FakeHostOperations.Delivered.Contains("finished 361") && watch.ElapsedMilliseconds < Wait) Thread.Sleep(100);
            }
            // When kept, started is delivered again before finished; when dropped, only finished
            // arrives.
            Assert.Equal(kept ? new[] { "started 361", "finished 361" } : new[] { "finished 361" }, FakeHostOperations.Delivered);
        }
    }
}
