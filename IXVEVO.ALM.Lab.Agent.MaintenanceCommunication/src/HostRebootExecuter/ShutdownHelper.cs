/*
 * Each public method makes one Windows call and, when it fails, stores the Win32 error in
 * _lastError and traces it, so callers check the bool and then ask GetLastErrors. The privilege
 * must be taken before starting or aborting a reboot, since both of those Windows calls need the
 * shutdown privilege enabled on the process token.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.HostRebootExecuter
{
    /// <summary>
    /// Reboots the host through Windows (advapi32): takes the shutdown privilege for this process,
    /// starts a reboot that waits REBOOT_DELAY_SECONDS (so it can still be aborted), or aborts it.
    /// GetLastErrors gives the Windows error of the last call that failed.
    /// </summary>
    public class ShutdownHelper : IShutdownHelper
    {
        private const int REBOOT_DELAY_SECONDS = 30;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        private const uint TOKEN_ADJUST_PRIVILEGES = 0x0020;
        private const uint TOKEN_QUERY = 0x0008;
        private const uint SE_PRIVILEGE_ENABLED = 0x00000002;
        // Planned, application maintenance.
        private const uint SHTDN_REASON = 0x80000000 | 0x00040000;

        /// <summary>
        /// Stays 0 until a call fails and keeps the latest failure afterwards. A later success does
        /// not reset it, so GetLastErrors can report an older error.
        /// </summary>
        private uint _lastError;

        public void GetPrivilegeForShutdown()
        {
            IntPtr token;
            // On failure there is no handle to close, so the method returns before the try block.
            // Either way, nothing is returned to the caller, who learns of a failure only through
            // GetLastErrors.
            if (!OpenProcessToken(Process.GetCurrentProcess().Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token))
            {
                SaveLastError("OpenProcessToken");
                return;
            }

            try
            {
                TOKEN_PRIVILEGES privileges = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = SE_PRIVILEGE_ENABLED };
                // Short-circuit: if the privilege name cannot be looked up, AdjustTokenPrivileges
                // is not called, and the error is traced under the one name.
                if (!LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, out privileges.Luid) ||
                    !AdjustTokenPrivileges(token, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero))
                {
                    SaveLastError("AdjustTokenPrivileges");
                }
            }
            finally
            {
                // Reached only with a token that OpenProcessToken returned, so the handle is
                // closed whether the adjustment succeeded or not.
                CloseHandle(token);
            }
        }

        public bool InitiateSystemShutdown()
        {
            // A null machine name targets the local computer. Open applications are forced closed,
            // and the last argument makes it a restart rather than a power-off. The delay leaves a
            // window in which AbortSystemShutdown can cancel it.
            bool success = InitiateSystemShutdownEx(null, "ALM Lab Service: reboot host", REBOOT_DELAY_SECONDS, true, true, SHTDN_REASON);
            if (!success)
            {
                SaveLastError("InitiateSystemShutdownEx");
            }
            return success;
        }

        public bool AbortSystemShutdown()
        {
            // Calls the one-string extern overload below, not this method; null again means the
            // local computer.
            bool success = AbortSystemShutdown(null);
            if (!success)
            {
                SaveLastError("AbortSystemShutdown");
            }
            return success;
        }

        public uint GetLastErrors()
        {
            return _lastError;
        }

        private void SaveLastError(string call)
        {
            // Read right after the failing call, before the Trace call can run other code. This
            // works because each import declares SetLastError = true.
            _lastError = (uint)Marshal.GetLastWin32Error();
            Trace.TraceError("{0} failed, Windows error {1}", call, _lastError);
        }

        #region advapi32

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct LUID
        {
            public uint LowPart;
            public int HighPart;
        }

        /// <summary>
        /// Holds exactly one privilege inline, so PrivilegeCount must stay 1. The fields are in the
        /// sequential order the token call reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            public LUID Luid;
            public uint Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string systemName, string name, out LUID luid);

        /// <summary>
        /// With a zero buffer length and null pointers, the previous privilege state is not
        /// returned.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState,
                                                         uint bufferLength, IntPtr previousState, IntPtr returnLength);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool InitiateSystemShutdownEx(string machineName, string message, uint timeout,
                                                            bool forceAppsClosed, bool rebootAfterShutdown, uint reason);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool AbortSystemShutdown(string machineName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        #endregion
    }
}
