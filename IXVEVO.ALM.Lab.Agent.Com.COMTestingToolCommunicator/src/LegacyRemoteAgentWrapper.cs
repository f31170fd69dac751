using System;
using System.Reflection;
using System.Runtime.InteropServices;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    /// <summary>
    /// The testing tool's COM remote agent, reached late-bound. The GUID is the remote agent's
    /// CLSID: its ProgID is read from the COM registration (HKCR\CLSID\{guid}\ProgID) and the object
    /// is created from it. A class with no registration gives a COMException with
    /// REGDB_E_CLASSNOTREG. A failing call gives a GeneralTestingToolException whose inner
    /// exception is the one the call raised (MissingMethodException or DISP_E_UNKNOWNNAME for a
    /// member the agent lacks).
    /// </summary>
    public class LegacyRemoteAgentWrapper : ILegacyRemoteAgent
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        private object _remoteAgent;

        public LegacyRemoteAgentWrapper(string testingToolGuid)
        {
            _remoteAgent = Interaction.CreateObject(GetProgId(testingToolGuid));
        }

        private static string GetProgId(string testingToolGuid)
        {
            string clsid = new Guid(testingToolGuid).ToString("B");
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid + @"\ProgID"))
            {
                string progId = key == null ? null : key.GetValue(null) as string;
                if (string.IsNullOrEmpty(progId))
                {
                    throw new COMException(string.Format("Class not registered: {0}", clsid), REGDB_E_CLASSNOTREG);
                }
                return progId;
            }
        }

        private object Invoke(string member, params object[] args)
        {
            try
            {
                // Every argument is passed by reference, so out values come back in args.
                ParameterModifier[] modifiers = null;
                if (args.Length > 0)
                {
                    var modifier = new ParameterModifier(args.Length);
                    for (int i = 0; i < args.Length; i++)
                    {
                        modifier[i] = true;
                    }
                    modifiers = new[] { modifier };
                }
                return _remoteAgent.GetType().InvokeMember(member, BindingFlags.InvokeMethod, null, _remoteAgent, args, modifiers, null, null);
            }
            catch (Exception ex)
            {
                throw new GeneralTestingToolException(string.Format("The remote agent call {0} failed: {1}", member, ex.Message), ex);
            }
        }

        private int InvokeInt(string member, params object[] args)
        {
            return Convert.ToInt32(Invoke(member, args));
        }

        public string this[string key]
        {
            get { return (string)Invoke("get_value", key); }
            set { Invoke("set_value", key, value); }
        }

        public bool HostLock(string uniqueIdentifier)
        {
            return Convert.ToBoolean(Invoke("HostLock", uniqueIdentifier));
        }

        public void HostUnlock(string uniqueIdentifier)
        {
            Invoke("HostUnlock", uniqueIdentifier);
        }

        public int Run()
        {
            return InvokeInt("run");
        }

        public int Stop()
        {
            return InvokeInt("stop");
        }

        public int CloseTest()
        {
            return InvokeInt("close_test");
        }

        public int ConnectToServer()
        {
            return InvokeInt("connect_to_server");
        }

        public int ContinueRun()
        {
            return InvokeInt("continue_run");
        }

        /// <summary>
        /// The status code, its description and the run id; a code this agent does not know reads
        /// as UNKNOWN.
        /// </summary>
        public ComTaskProgress ExecutionStatus
        {
            get
            {
                var args = new object[] { null, null, null };
                Invoke("get_status", args);
                Progresses progress;
                if (!Enum.TryParse(args[0] as string, true, out progress) || !Enum.IsDefined(typeof(Progresses), progress))
                {
                    progress = Progresses.UNKNOWN;
                }
                return new ComTaskProgress(progress, args[1] as string, args[2] == null ? null : (object)Convert.ToInt32(args[2]));
            }
        }

        public int IsHostReady(out string status)
        {
            var args = new object[] { null };
            int result = InvokeInt("IsHostReady", args);
            status = args[0] as string;
            return result;
        }

        public int Load()
        {
            return InvokeInt("load");
        }

        public int Unload()
        {
            return InvokeInt("unload");
        }

        public int OpenTest()
        {
            return InvokeInt("open_test");
        }

        public int CheckHost(string server, string serverVersion, out string status)
        {
            var args = new object[] { server, serverVersion, null };
            int result = InvokeInt("CheckHost", args);
            status = args[2] as string;
            return result;
        }

        /// <summary>
        /// The run id the tool keeps for its last run (its "run_id" value); -1 when it has none.
        /// </summary>
        public int GetRunIdFromTestingTool()
        {
            int runId;
            return int.TryParse(this["run_id"], out runId) ? runId : -1;
        }

        public void Dispose()
        {
            if (_remoteAgent != null && Marshal.IsComObject(_remoteAgent))
            {
                Marshal.ReleaseComObject(_remoteAgent);
            }
            _remoteAgent = null;
        }
    }
}
