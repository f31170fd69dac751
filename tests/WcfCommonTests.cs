using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.ALM.Lab.Agent.WCF.Common.ProcessLauncher;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;
using Xunit;

namespace IXVEVO.Tests
{
    public class WcfCommonTests
    {
        /// <summary>
        /// Folder of the test assembly, where the installer executable is expected.
        /// </summary>
        static readonly string OutputFolder = AppDomain.CurrentDomain.BaseDirectory;

        public WcfCommonTests() { LoggerProvider.StartListener(); }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AsyncExecuterRunsTheActionOnAWorkerAndReportsItsEnd(bool fails)
        {
            var id = Guid.NewGuid();
            // worker starts equal to caller, so if the action never ran, the NotEqual assertion
            // fails.
            int caller = Thread.CurrentThread.ManagedThreadId, worker = caller;
            ActionEventArgs ended = null;
            var done = new ManualResetEvent(false);
            // The executer is disposed only after the end was signalled, and the assertions run
            // after disposal.
            using (var executer = new AsyncExecuter(id, () => { worker = Thread.CurrentThread.ManagedThreadId; if (fails) throw new InvalidOperationException("x"); }, "test action"))
            {
                executer.ActionEnded += (s, e) => { ended = e; done.Set(); };
                executer.ExecuteAsynch();
                Assert.True(done.WaitOne(10000));
            }
            Assert.Equal(id, ended.ActionId);
            Assert.NotEqual(caller, worker);
            // Error is an InvalidOperationException exactly when the action threw, and the id
            // passed in is echoed back in either case.
            Assert.Equal(fails, ended.Error is InvalidOperationException);
        }

        [Fact]
        public void TestingToolAddressesAndBindingAreNetPipe()
        {
            string unique = ConfigurationUtilities.CreateUniqueAddress("tool.exe", 42);

            Assert.Equal("tool.exe_42", unique);
            Assert.Equal("tool.exe", ConfigurationUtilities.CreateUniqueAddress("tool.exe"));
            Assert.Equal("net.pipe://localhost/tool.exe_42/IBaseWCFService/3", ConfigurationUtilities.GetServiceAddress<IBaseWCFService>(unique, 3));
            Assert.Equal("net.pipe://localhost/tool.exe_42/IMetadataExchange-IBaseWCFService/3",
                ConfigurationUtilities.GetMetadataExchangeServiceAddress(unique, typeof(IBaseWCFService), 3));
            var binding = Assert.IsType<NetNamedPipeBinding>(ConfigurationUtilities.TestingToolBinding);
            Assert.Equal(int.MaxValue, binding.ReaderQuotas.MaxStringContentLength);
            // Of the base addresses, the net.pipe one is chosen for the named-pipe binding, and
            // its trailing slash is dropped.
            Assert.Equal("net.pipe://localhost/a", BindingsHelper.GetBindingBaseAddress(Bindings.NetNamedPipeBinding,
                new[] { new Uri("http://localhost/b"), new Uri("net.pipe://localhost/a/") }));
        }

        /// <summary>
        /// Runs the installer under mono with every argument wrapped in double quotes, and waits
        /// for it to exit. XDG_DATA_HOME points its per-user data at the given folder.
        /// MONO_IOMAP=all makes Mono match paths without regard to case.
        /// </summary>
        static int RunInstaller(string dataHome, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(OutputFolder, "IXVEVO.ALM.Agent.WCF.Installer.exe") + "\" " +
                string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false };
            start.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process installer = Process.Start(start))
            {
                installer.WaitForExit();
                return installer.ExitCode;
            }
        }

        [Fact]
        public void FindsATestingToolTheInstallerRegistered()
        {
            string dataHome = AgentProgramsTests.DataHome();
            var toolGuid = Guid.NewGuid();
            string tool = Path.GetTempFileName();
            string workingDirectory = "WorkingDirectory=" + OutputFolder;

            // "U" registers the tool GUID in upper case with the temp file as its executable, for
            // the user only and for the given server URL; exit code 0 is required.
            Assert.Equal(0, RunInstaller(dataHome, "U", toolGuid.ToString().ToUpper(), tool, "UserOnly", "-ALMServer:http://alm", workingDirectory));
            try
            {
                // Lookup by GUID and server URL must return the registered path, and a GUID that
                // was never registered counts as not installed.
                Assert.Equal(tool, Utilities.GetTestingToolExePath(toolGuid, "http://alm", OutputFolder));
                Assert.True(Utilities.IsTestingToolInstalled(toolGuid, "http://alm"));
                Assert.False(Utilities.IsTestingToolInstalled(Guid.NewGuid(), "http://alm"));
            }
            finally
            {
                // Unregistration with "-U" runs in finally, and its exit code is ignored during
                // cleanup.
                RunInstaller(dataHome, "-U", toolGuid.ToString().ToUpper(), tool, "UserOnly", "-ALMServer:http://alm", workingDirectory);
                File.Delete(tool);
            }
            // Checked after cleanup: once unregistered, the tool no longer counts as installed.
            Assert.False(Utilities.IsTestingToolInstalled(toolGuid, "http://alm"));
        }

        // Stands in for the session process creator: starts a long-running process and, as the
        // testing tool's service does once it is up, releases the readiness semaphore of its id.
        class SignallingCreator : IServiceProcessCreator
        {
            /// <summary>
            /// The semaphore's name is derived from the executable name in processPath, the text
            /// "tool" and the new process id, so it matches what the launcher waits on for this
            /// process.
            /// </summary>
            public bool CreateServiceProcess(string processPath, string arguments, out int processId, out int sessionId)
            {
                var process = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
                processId = process.Id;
                sessionId = 0;
                // The id is copied into a local because a lambda cannot capture an out parameter.
                int id = processId;
                string exe = Utilities.GetTestingToolExeName(processPath);
                ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(500); Utilities.CreateProcessSemaphore(exe, "tool", id).Release(); });
                return true;
            }
        }

        [Fact]
        public void LaunchesATestingToolServiceOnItsReadinessSignalAndKillsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // A fresh empty file with a GUID in its name gives a unique executable name, and with
            // it a semaphore name no other run shares.
            string exe = Path.Combine(folder, "Tool" + Guid.NewGuid().ToString("N") + ".exe");
            File.WriteAllText(exe, "");
            var launcher = new ServiceProcessLauncher(exe);

            // Returns once the creator has released the semaphore, after which the launcher holds
            // the tool's process id.
            launcher.LauncheServiceHost<IBaseWCFService>(new SignallingCreator());

            Assert.False(launcher.IsProcessSingelton);
            Assert.True(launcher.IsProcessCreator);
            Process tool = Process.GetProcessById(launcher.TestingToolProcessId);
            launcher.KillTestingServiceHost();
            Assert.True(tool.WaitForExit(10000));
            // A path with no file behind it must throw FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => new ServiceProcessLauncher(exe + ".missing").LauncheServiceHost<IBaseWCFService>(new SignallingCreator()));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CreatesAProcessInTheExecutionSessionOfTheHostUser()
        {
            try
            {
                // The current user's name selects the execution session the creator uses.
                SessionsManager.Initialize(Environment.UserName, false);
                int processId, sessionId;

                // The child must be created in this process's own session.
                Assert.True(new ServiceProcessCreator("test").CreateServiceProcess("/bin/sleep", "30", out processId, out sessionId));

                Assert.Equal(Process.GetCurrentProcess().SessionId, sessionId);
                // until the child has run exec, it still bears this process's name (which Mono's
                // Process keeps once read)
                for (int i = 0; i < 50 && Process.GetProcessById(processId).ProcessName != "sleep"; i++)
                {
                    Thread.Sleep(100);
                }
                using (Process process = Process.GetProcessById(processId))
                {
                    // Path.GetFileName keeps only the name, in case ProcessName reports a full
                    // path.
                    Assert.Equal("sleep", Path.GetFileName(process.ProcessName));
                    process.Kill();
                }
                Assert.Equal(Environment.UserName, SessionsManager.GetAvailableExecutionSession().UserName);

                // A domain user with a random name has no session, so the session lookup throws
                // and the creator returns false.
                SessionsManager.Initialize(@"DOMAIN\nobody-" + Guid.NewGuid().ToString("N"), false);
                Assert.Throws<InvalidOperationException>(() => SessionsManager.GetAvailableExecutionSession());
                Assert.False(new ServiceProcessCreator("test").CreateServiceProcess("/bin/sleep", "30", out processId, out sessionId));
            }
            finally
            {
                // Clears the configured user even when an assertion failed.
                SessionsManager.Initialize(null, false);
            }
        }

        [Fact]
        public void PublishesTheSessionCredentialsInSharedMemory()
        {
            var credentials = new SSEInteractiveSessionCredentials("tester", "secret", "LAB");
            // The bytes are taken before publishing, to compare against what the map holds.
            byte[] expected = credentials.ToByteArray();
            using (var publisher = new MemoryMappedFileCredentialsPublisher(credentials))
            {
                publisher.Save();

                // The map is opened while the publisher is still alive, and only the first
                // expected.Length bytes of the view are compared.
                using (var map = MemoryMappedFile.OpenExisting(@"Global\ProtectDataTest"))
                using (var reader = new BinaryReader(map.CreateViewStream()))
                {
                    Assert.Equal(expected, reader.ReadBytes(expected.Length));
                }
            }
            // Reading the bytes back as three BinaryReader strings shows they are the user,
            // password and domain, each length-prefixed, in that order.
            using (var reader = new BinaryReader(new MemoryStream(expected)))
                Assert.Equal(new[] { "tester", "secret", "LAB" }, new[] { reader.ReadString(), reader.ReadString(), reader.ReadString() });
        }
    }
}
