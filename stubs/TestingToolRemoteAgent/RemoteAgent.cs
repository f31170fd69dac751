// TestingToolRemoteAgent: a stand-in for the COM "remote agent" that a legacy testing tool (a Windows
// host program) installs and through which the COM executers of part 009 drive it. It is not the
// tool: it keeps the agent's property bag, the host lock (one owner for the whole host), a run whose
// status moves from RUN_STARTED to RUN_FINISHED after RunDuration (or to AGENT_STOPPED on stop),
// readiness, and a host check that checks the ALM server address and version it is given and
// answers with a checks XML. Its members are the late-bound ones the wrapper calls.
//
// The wrapper finds a remote agent by its CLSID: it reads the ProgID from HKCR\CLSID\{clsid}\ProgID
// and creates the object from that ProgID. Register() writes that registration (what regasm does
// for a COM-visible class on Windows) and Unregister() removes it. Under Mono the object is created
// from a loaded class with that ProgId attribute, so the process must have loaded this assembly.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

namespace TestingToolRemoteAgent
{
    [ComVisible(true)]
    [ProgId(RemoteAgent.ProgIdName)]
    [Guid(RemoteAgent.ClsidString)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class RemoteAgent
    {
        public const string ProgIdName = "TestingToolRemoteAgent.RemoteAgent";
        public const string ClsidString = "6D2C1E4B-8A57-4C0E-9B21-3F5A7D9E0C18";
        public static readonly Guid Clsid = new Guid(ClsidString);

        /// <summary>
        /// How long a run takes before it finishes by itself.
        /// </summary>
        public static TimeSpan RunDuration = TimeSpan.FromSeconds(3);

        // The host is one: its lock and whether a run is in progress are shared by every agent
        // object. A run and its status belong to the object that started it.
        private static readonly object HostSync = new object();
        private static string _lockOwner;
        private static int _lastRunId;
        private static RemoteAgent _runningAgent;
        private Timer _runTimer;
        private string _status = string.Empty;
        private string _statusDescription = string.Empty;
        private int _runId = -1;

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // What this agent supports.
            { "IsSupportSSE", "Y" },
            { "SUPPORT_TEST_CONFIG", "YES" },
            { "Test_set_end_supported", "YES" },
        };

        public static void Register()
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + Clsid.ToString("B") + @"\ProgID"))
            {
                key.SetValue(string.Empty, ProgIdName);
            }
        }

        public static void Unregister()
        {
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + Clsid.ToString("B"), false);
        }

        /// <summary>
        /// Who holds the host lock, or null.
        /// </summary>
        public static string LockOwner
        {
            get { lock (HostSync) { return _lockOwner; } }
        }

        public string get_value(string name)
        {
            lock (_values)
            {
                string value;
                return _values.TryGetValue(name, out value) ? value : string.Empty;
            }
        }

        public void set_value(string name, string value)
        {
            lock (_values)
            {
                _values[name] = value;
            }
        }

        public bool HostLock(string uniqueIdentifier)
        {
            lock (HostSync)
            {
                if (_lockOwner == null || _lockOwner == uniqueIdentifier)
                {
                    _lockOwner = uniqueIdentifier;
                    return true;
                }
                return false;
            }
        }

        public void HostUnlock(string uniqueIdentifier)
        {
            lock (HostSync)
            {
                if (_lockOwner == uniqueIdentifier)
                {
                    _lockOwner = null;
                }
            }
        }

        /// <summary>
        /// 0 when no run is in progress; otherwise 1 and the reason.
        /// </summary>
        public int IsHostReady(out string status)
        {
            lock (HostSync)
            {
                if (_runningAgent != null)
                {
                    status = "A run is in progress on the host.";
                    return 1;
                }
                status = "Ready";
                return 0;
            }
        }

        /// <summary>
        /// Starts a run of the test the property bag names; it finishes after RunDuration.
        /// </summary>
        public int run()
        {
            lock (HostSync)
            {
                if (_runningAgent != null)
                {
                    return 1;
                }
                _runningAgent = this;
                _runId = ++_lastRunId;
                set_value("run_id", _runId.ToString());
                SetStatus("RUN_STARTED", string.Format("Running {0}", get_value("test_name")));
                _runTimer = new Timer(state => EndRun("RUN_FINISHED", "The run finished."), null, RunDuration, Timeout.InfiniteTimeSpan);
                return 0;
            }
        }

        public int stop()
        {
            return EndRun("AGENT_STOPPED", "The run was stopped.") ? 0 : 1;
        }

        private bool EndRun(string status, string description)
        {
            lock (HostSync)
            {
                if (_runTimer == null)
                {
                    return false;
                }
                _runTimer.Dispose();
                _runTimer = null;
                _runningAgent = null;
                SetStatus(status, description);
                return true;
            }
        }

        private void SetStatus(string status, string description)
        {
            _status = status;
            _statusDescription = description;
        }

        public void get_status(out string status, out string description, out int runId)
        {
            lock (HostSync)
            {
                status = _status;
                description = _statusDescription;
                runId = _runId;
            }
        }

        /// <summary>
        /// Checks the ALM server address and version; 1 when every check passed, else 0. status is
        /// the checks XML.
        /// </summary>
        public int CheckHost(string server, string serverVersion, out string status)
        {
            Uri uri;
            bool urlOk = Uri.TryCreate(server, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            Version version;
            bool versionOk = Version.TryParse(serverVersion ?? string.Empty, out version);
            status = new XElement("Checks",
                Check("ALM server address", urlOk, string.Format("'{0}' is not an http or https address.", server), "Configure the ALM server address."),
                Check("ALM server version", versionOk, string.Format("'{0}' is not a version.", serverVersion), "Configure the ALM server version.")).ToString();
            return urlOk && versionOk ? 1 : 0;
        }

        private static XElement Check(string description, bool passed, string error, string mitigation)
        {
            return new XElement("Check",
                new XElement("Description", description),
                new XElement("Result", passed ? "Passed" : "Failed"),
                new XElement("Error", passed ? string.Empty : error),
                new XElement("Mitigation", passed ? string.Empty : mitigation),
                new XElement("Comments", string.Empty));
        }

    }
}
