/*
 * Logs the given Windows user on through LogonUser, then impersonates the resulting token on the
 * current thread until Dispose undoes it. Callers wrap code that must run as that user in a using
 * block; the constructor throws before any impersonation starts if the logon fails.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace IXVEVO.PC.Common.Security
{
    /// <summary>
    /// Runs the code in the scope as the given Windows user.
    /// </summary>
    public class ImpersonationScope : IDisposable
    {
        /// <summary>
        /// Interactive logon with the default provider, both passed to LogonUser.
        /// </summary>
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        private WindowsImpersonationContext _context;

        public ImpersonationScope(string domain, string user, string password)
        {
            IntPtr token;
            if (!LogonUser(user, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out token))
            {
                // The Windows error code from LogonUser becomes a Win32Exception, so no scope
                // object is created.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            try
            {
                _context = WindowsIdentity.Impersonate(token);
            }
            finally
            {
                // The finally block closes the logon token even when Impersonate throws, so the
                // handle is released on every path.
                CloseHandle(token);
            }
        }

        public void Dispose()
        {
            // Null after the first Dispose, so later calls do nothing.
            if (_context != null)
            {
                // Undo returns the thread to the identity it had before the constructor ran.
                _context.Undo();
                _context = null;
            }
        }
    }
}
