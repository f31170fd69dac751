using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using AlmServer;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.Common.VersionValidator;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.ExecutionConsoleView;
using IXVEVO.ALM.Lab.Agent.SSEHostTray;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The lab service's tray (018) against the ALM stand-in (stubs/AlmServer): the installer's
    /// switches written into the agent's configuration file and the silent registration, the
    /// registration's version gate, and the settings dialog's server URL rule; and the execution
    /// console's (015) automatic start. The tray and the console keep their
    /// configuration, REST context and logger in per-process statics (010 HostUtilities), so each
    /// test runs the tray's code in a fresh AppDomain with its own copy of the service's
    /// configuration; the settings dialog gets a virtual display (Xvfb) when there is none.
    /// </summary>
    public class AgentWindowsTests : IDisposable
    {
        static readonly AlmServerHost Alm = StartAlm();
        readonly List<string> _folders = new List<string>();

        public void Dispose() => _folders.ForEach(folder => Directory.Delete(folder, true));

        /// <summary>
        /// A tray in its own AppDomain (on the program's own .config when given), on a copy of the
        /// service's configuration pointed at the stand-in.
        /// </summary>
        Tray NewTray(out string configFile, string programConfig = null)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // A tray's AppDomain logs to this process's LTLogger file, and the first domain to open
            // it keeps it: this domain opens it first, so the logging tests' lines still reach it.
            IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(AgentWindowsTests));
            string folder = Path.Combine(Path.GetTempPath(), "tray-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            _folders.Add(folder);
            configFile = Path.Combine(folder, "IXVEVO.ALM.Lab.Agent.RemoteService.exe.config");
            File.WriteAllText(configFile, File.ReadAllText(Path.Combine(bin, "IXVEVO.ALM.Lab.Agent.RemoteService.exe.config"))
                .Replace("http://127.0.0.1:8080/qcbin", Alm.UriPrefix));
            var domain = AppDomain.CreateDomain(folder, null, new AppDomainSetup
            {
                ApplicationBase = bin,
                ConfigurationFile = programConfig ?? AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            });
            var tray = (Tray)domain.CreateInstanceAndUnwrap(typeof(Tray).Assembly.FullName, typeof(Tray).FullName);
            tray.Use(folder, bin);
            return tray;
        }

        static AlmServerHost StartAlm()
        {
            var store = new Store();
            store.Configure("admin:admin", "DEFAULT/LAB_PROJECT", null);
            var alm = new AlmServerHost(store, AlmServerHost.FreePort());
            alm.Start();
            return alm;
        }

        /// <summary>Runs the tray's (and the console's) code in its own AppDomain, on its own configuration file.</summary>
        public class Tray : MarshalByRefObject
        {
            public void Use(string configFolder, string bin)
            {
                HostUtilities.LocalPathLocation = configFolder;
                VersionValidator.LocalPathLocation = bin;      // the service's exe gives the host version
            }

            // What the tray's Main does first: the command line.
            public void DoCommandLineTasks(string[] args)
            {
                Type type = typeof(MainForm).Assembly.GetType("IXVEVO.ALM.Lab.Agent.SSEHostTray.CommandLineTasks");
                object tasks = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { args }, null);
                type.GetMethod("DoCommandLineTasks").Invoke(tasks, null);
            }

            public string Register(string hostName)
            {
                string error;
                try
                {
                    new HostRegistrator(new RegistrationConfiguration("", hostName, true)).Register(out error);
                }
                catch (Exception e)
                {
                    return e.GetType().Name;
                }
                return error;
            }

            // The settings dialog: its URL rule, and the tray icon's balloon.
            public string[] VerifyServerUrls(string display, string[] urls, out string balloon)
            {
                if (display != null)
                {
                    Environment.SetEnvironmentVariable("DISPLAY", display);
                }
                using (var form = new MainForm())
                {
                    Func<string, object> field = name => typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    balloon = ((NotifyIcon)field("m_notifyicon")).BalloonTipText;
                    MethodInfo verify = typeof(MainForm).GetMethod("VerifyServerUrl", BindingFlags.Instance | BindingFlags.NonPublic);
                    return urls.Select(url =>
                    {
                        ((TextBox)field("_almServerUrl")).Text = url;
                        object[] parameters = { null };
                        return (bool)verify.Invoke(form, parameters) ? "ok" : (string)parameters[0];
                    }).ToArray();
                }
            }

            // The execution console started with "start" (its Main's argument), shown on the server
            // URL given: the host name it polls as, its host name box, and its log box.
            public string[] StartConsole(string display, string url, string bin)
            {
                if (display != null)
                {
                    Environment.SetEnvironmentVariable("DISPLAY", display);
                }
                string previous = Environment.CurrentDirectory;
                Environment.CurrentDirectory = bin;     // the agent's registry reads ./ExecutionManager.xml
                try
                {
                    using (var form = new ExecutionConsoleForm(true))
                    {
                        Func<string, Control> control = name => (Control)typeof(ExecutionConsoleForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                        control("_textBoxURL").Text = url;
                        form.Show();
                        var hostConfig = (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");
                        string[] seen = { hostConfig.HostName, control("_hostName").Text, control("_richTextBoxLog").Text };
                        ((Button)control("_buttonStart")).PerformClick();      // Stop Polling
                        return seen;
                    }
                }
                finally
                {
                    Environment.CurrentDirectory = previous;
                }
            }
        }

        static XElement Section(string configFile, string name) => XDocument.Load(configFile).Root.Element(name);

        // The host's calls the stand-in received, in order.
        static string[] Commands(string hostName)
        {
            lock (Alm.Store)
            {
                return Alm.Store.HostEvents.Where(e => e.Inputs.TryGetValue("host-name", out string name) && string.Equals(name, hostName, StringComparison.OrdinalIgnoreCase))
                    .Select(e => e.Command).ToArray();
            }
        }

        static string Message(string key) =>
            new System.Resources.ResourceManager("IXVEVO.ALM.Lab.Agent.SSEHostTray.Messages", typeof(MainForm).Assembly).GetString(key);

        // The switches go into the agent's configuration, the host registers silently with them
        // (switch names in any case; a password may hold '=') and the service start ends in the
        // code's own error handling.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InstallerSwitchesWriteTheConfigurationAndRegisterTheHost(bool lowerCaseNames)
        {
            string configFile;
            string logs = Path.Combine(Path.GetTempPath(), "tray-logs");
            string host = lowerCaseNames ? "Win-Lower-7" : "Win-Upper-7";
            string[] switches =
            {
                "ServerName=" + Alm.UriPrefix, "HostUserName=tester", "HostUserPassword=se=cret", "HostUserDomain=LAB",
                "HostName=" + host, "LogLocation=" + logs, "LogLevel=verbose", "Register=1", "UILevel=3", "Message=from the installer"
            };
            NewTray(out configFile).DoCommandLineTasks(switches.Select(a => lowerCaseNames ? a.Substring(0, a.IndexOf('=')).ToLower() + a.Substring(a.IndexOf('=')) : a).ToArray());

            XElement hostConfig = Section(configFile, "HostConfig"), logConfig = Section(configFile, "LogConfig");
            Assert.Equal(Alm.UriPrefix, (string)hostConfig.Attribute("AlmUri"));
            Assert.Equal(new[] { "tester", "LAB", host }, new[] { "HostUserName", "HostDomain", "HostName" }.Select(a => (string)hostConfig.Attribute(a)));
            Assert.Equal("se=cret", DPAPIUtilities.UnprotectString((string)hostConfig.Attribute("HostPassword"), "Random"));
            Assert.Equal(new[] { logs, "verbose" }, new[] { (string)logConfig.Attribute("LogFilesLocation"), (string)logConfig.Attribute("LogLevel") });

            HostEventRecord registration;
            lock (Alm.Store)
            {
                registration = Alm.Store.HostEvents.Last(e => e.Command == "registerHost");
            }
            Assert.Equal(host.ToLower(), registration.Inputs["host-name"]);
            Assert.Matches("^[A-Za-z0-9+/=]+-[A-Za-z0-9+/=]+$", registration.Inputs["host-public-key"]);
            Assert.EndsWith("from the installer", registration.Inputs["host-request-details"]);
            Assert.Equal(new[] { "validateHostVersion", "registerHost", "validateHostVersion" }, Commands(host));
        }

        // A switch that does not split into one name and one value, or an unknown log level,
        // leaves the default in the configuration.
        [Theory]
        [InlineData("LogLocation=/tmp/a=b", "LogFilesLocation")]
        [InlineData("LogLevel=Loud", "LogLevel")]
        public void MalformedSwitchesAreRefused(string argument, string attribute)
        {
            string configFile;
            NewTray(out configFile).DoCommandLineTasks(new[] { argument });

            string expected = attribute == "LogLevel" ? LoggerConfiguration.DefaultLogLevel : LoggerConfiguration.DefaultLogFilesLocation;
            Assert.Equal(expected, (string)Section(configFile, "LogConfig").Attribute(attribute));
        }

        // The tray started at logon (no switches) leaves the agent's configuration as it is.
        [Fact]
        public void StartWithoutSwitchesLeavesTheConfigurationAsItIs()
        {
            string configFile;
            Tray tray = NewTray(out configFile);
            string shipped = File.ReadAllText(configFile);
            tray.DoCommandLineTasks(new string[0]);
            Assert.Equal(shipped, File.ReadAllText(configFile));
        }

        // The console's automatic start polls as this host, and its own start lines show in the window.
        [Fact]
        public void ConsoleStartedWithStartPollsAsThisHostAndShowsItsStart()
        {
            string configFile, bin = AppDomain.CurrentDomain.BaseDirectory;
            string[] seen = NewTray(out configFile, Path.Combine(bin, "IXVEVO.ALM.Lab.Agent.ExecutionConsoleView.exe.config")).StartConsole(Display.Get(), Alm.UriPrefix, bin);

            Assert.NotEqual("", seen[1]);
            Assert.Equal(seen[1], seen[0]);
            Assert.Contains("Starting polling on " + Alm.UriPrefix, seen[2]);
        }

        // A server older than the host's lowest supported version refuses it before registration.
        [Fact]
        public void RegistrationStopsAtTheVersionCheck()
        {
            string configFile, previous = Alm.Store.ServerVersion;
            Tray tray = NewTray(out configFile);
            Alm.Store.ServerVersion = "0.1";
            try
            {
                Assert.Equal(nameof(VersionNotValidException), tray.Register("old-server-host"));
            }
            finally
            {
                Alm.Store.ServerVersion = previous;
            }
            Assert.DoesNotContain("registerHost", Commands("old-server-host"));
            Assert.Equal("", tray.Register("new-server-host"));
            Assert.Contains("registerHost", Commands("new-server-host"));
        }

        // The server URL must be http(s)://host[:port]/qcbin; the balloon shows the service status
        // (not available where there is no service control, as under Mono).
        [Fact]
        public void SettingsDialogValidatesTheServerUrl()
        {
            string configFile, balloon;
            Tray tray = NewTray(out configFile);
            string[] urls = { "http://alm-1.example:8080/qcbin", "HTTPS://alm/QCBIN", "http://alm:8080/qcbin/", "ftp://alm/qcbin", "http://alm:port/qcbin", "http://alm/qcbin?x=1" };

            string[] results = tray.VerifyServerUrls(Display.Get(), urls, out balloon);

            string invalid = Message("ServerUrlNotValid");
            Assert.Equal(new[] { "ok", "ok", invalid, invalid, invalid, invalid }, results);
            Assert.Equal(Message("ServiceStatusIsNotAvailable"), balloon);
        }

        /// <summary>The display windows need: the test run's own, else a virtual one (Xvfb).</summary>
        static class Display
        {
            static string _display;

            public static string Get()
            {
                if (_display == null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                {
                    for (int number = 90; number < 110 && _display == null; number++)
                    {
                        if (File.Exists("/tmp/.X11-unix/X" + number) || File.Exists("/tmp/.X" + number + "-lock"))
                        {
                            continue;
                        }
                        // Xvfb prints its display number (-displayfd) once it takes connections, and is
                        // ended by a watcher once this test run is gone.
                        string script = "Xvfb :" + number + " -displayfd 1 -nolisten tcp & x=$!; while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null && kill -0 $x 2>/dev/null; do sleep 1; done; kill $x";
                        Process xvfb = Process.Start(new ProcessStartInfo("sh", "-c \"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                        string ready = xvfb.StandardOutput.ReadLine();
                        _display = string.IsNullOrEmpty(ready) ? null : ":" + ready.Trim();
                    }
                }
                return _display;
            }
        }
    }
}
