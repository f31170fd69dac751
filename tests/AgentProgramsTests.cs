/*
 * Tests three agent programs from the test output folder: the WCF installer, the desktop checker
 * and the execution agent logger. The installer runs as a separate mono process and is given the
 * same per-user data folder that the InstalledTestingToolFileManager singleton in this process
 * already resolved, so registrations it writes can be read back through that singleton. The
 * desktop checker runs inside this app domain, so the named events it sets are seen here. The
 * logger test sends a trace and reads the newest HTML log file. Parallel test runs are turned off
 * for the whole assembly, so tests that change process-wide environment variables, singletons and
 * named events do not overlap.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using IXVEVO.ALM.Agent.WCF.Installer;
using IXVEVO.ALM.Agent.WCF.TestingToolInstallationManager;
using Constants = IXVEVO.ALM.Lab.Agent.DesktopChecker.Constants;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agnet.WCF.TestingToolInstallationManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.Tests
{
    public class AgentProgramsTests
    {
        /// <summary>
        /// Base directory of the test app domain; the installer, the checker and their files are
        /// looked up next to the test assembly.
        /// </summary>
        private static readonly string OutputFolder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Starts the installer under mono with the path and each argument wrapped in double
        /// quotes, waits with no timeout for it to exit and returns its exit code; UseShellExecute
        /// is false so that EnvironmentVariables are applied to the child.
        /// </summary>
        private static int RunInstaller(string dataHome, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(OutputFolder, "IXVEVO.ALM.Agent.WCF.Installer.exe") + "\" " +
                string.Join(" ", args.Select(a => "\"" + a + "\"")))
            { UseShellExecute = false };
            // The child keeps its per-user data under XDG_DATA_HOME, so giving it the folder this
            // process resolved makes both sides use one repository file.
            start.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
            // MONO_IOMAP=all lets mono in the child resolve paths case-insensitively and accept
            // backslash separators.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process installer = Process.Start(start))
            {
                installer.WaitForExit();
                return installer.ExitCode;
            }
        }

        // The installation file manager keeps the user folder it saw first (an earlier test of the
        // agent may have fixed it already): the installer is given that folder.
        internal static string DataHome()
        {
            // A fresh temp folder is set only when the variable is still unset, so a value chosen
            // earlier in the process is kept.
            if (Environment.GetEnvironmentVariable("XDG_DATA_HOME") == null)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            // Reads the non-public CurrentUserRepositryPath instance property by reflection; if
            // the property is not found, GetProperty returns null and the call throws.
            string file = (string)typeof(InstalledTestingToolFileManager).GetProperty("CurrentUserRepositryPath", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(InstalledTestingToolFileManager.Instance);
            // The repository file lies three folders below the data home, so three
            // GetDirectoryName calls walk back up; for example a path of the form D/a/b/file.xml
            // gives D.
            return Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(file)));
        }

        [Fact]
        public void InstallerRegistersAndRemovesATestingTool()
        {
            // Registers a temp file as the install path of tool-1, reads it back, removes it, then
            // checks two argument lists the installer rejects.
            string dataHome = DataHome();
            string tool = Path.GetTempFileName();
            string workingDirectory = "WorkingDirectory=" + OutputFolder;

            // The path is URI-escaped, the server URL is upper case and WorkingDirectory comes
            // last; the lookup below uses an upper-case id and a lower-case server, so the match
            // ignores case and the path comes back unescaped.
            Assert.Equal(0, RunInstaller(dataHome, "U", "tool-1", Uri.EscapeDataString(tool), "UserOnly", "-ALMServer:HTTP://Alm", workingDirectory));
            var installed = InstalledTestingToolFileManager.Instance.FetchDataFromFile(true, OutputFolder);
            Assert.Equal(tool, InstalledTestingToolManager.GetInstallationPath("TOOL-1", "http://alm", installed));

            // The -U form with WorkingDirectory first and the raw path; afterwards the lookup
            // gives null or empty, so this call removed the entry.
            Assert.Equal(0, RunInstaller(dataHome, workingDirectory, "-U", "tool-1", tool, "UserOnly", "-ALMServer:http://alm"));
            Assert.True(string.IsNullOrEmpty(InstalledTestingToolManager.GetInstallationPath("TOOL-1", "http://alm", InstalledTestingToolFileManager.Instance.FetchDataFromFile(true, OutputFolder))));

            // An entry an older WCF version wrote with an empty server serves any server.
            var older = new InstalledTestingTools { TestingTool = new[] { new TestingTool { TestingToolId = "tool-1",
                TestingToolInstallationParams = new[] { new TestingToolInstallationParams { InstallationPath = tool, AlmServer = "", WCFVersion = 0 } } } } };
            Assert.Equal(tool, InstalledTestingToolManager.GetInstallationPath("TOOL-1", "http://alm", older));

            // The exit code is cast to sbyte so that a status of 255 reads as -1; the installer
            // returns it both for a call without path and mode and for one that passes the data
            // folder as the path.
            Assert.Equal(-1, (sbyte)RunInstaller(dataHome, "U", "tool-1"));
            Assert.Equal(-1, (sbyte)RunInstaller(dataHome, "U", "tool-1", dataHome, "UserOnly"));
        }

        [Fact]
        public void DesktopCheckerSetsOnlyTheErrorEventWithoutUser32()
        {
            // The three named events are created unsignalled and auto-reset before the checker
            // runs, so it opens the same objects; their order matches the expected array below.
            var events = new[] { Constants.EventNameDesktopDefault, Constants.EventNameDesktopOther, Constants.EventNameDesktopError }
                .Select(name => new EventWaitHandle(false, EventResetMode.AutoReset, name)).ToArray();

            // ExecuteAssembly runs the checker's entry point synchronously in this app domain and
            // returns when it ends.
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(OutputFolder, "IXVEVO.ALM.Lab.Agent.DesktopChecker.exe"));

            // WaitOne(0) polls without blocking; only the error event is expected to be signalled.
            Assert.Equal(new[] { false, false, true }, events.Select(e => e.WaitOne(0)));
        }

        [Fact]
        public void LoggerWritesTracesIntoTheHtmlLog()
        {
            // The listener must be running before the trace is written; the GUID makes the marker
            // unique and its angle brackets test HTML escaping.
            LoggerProvider.StartListener();
            string marker = "marker <" + Guid.NewGuid() + ">";
            Trace.TraceError(marker);

            // Backslashes in the default location become slashes before the process name is
            // appended; the newest *.html file is taken, and First throws if there is none.
            string folder = Path.Combine(LoggerConfiguration.DefaultLogFilesLocation.Replace('\\', '/'), Process.GetCurrentProcess().ProcessName);
            string log = new DirectoryInfo(folder).GetFiles("*.html").OrderByDescending(f => f.LastWriteTime).First().FullName;
            string html = File.ReadAllText(log);
            Assert.StartsWith("<html>", html.TrimStart());
            // The marker must appear escaped as &lt; and &gt; inside a cell of class errorLog.
            Assert.Contains("class=\"errorLog\">" + marker.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>", html);
        }
    }
}
