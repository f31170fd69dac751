using System;
using System.Security.Principal;

namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// A Windows session in which the agent executes: its id, the user logged on to it and
    /// whether it is disconnected (its desktop has no console or remote connection).
    /// </summary>
    public class ExecutionSession
    {
        private readonly bool _isCurrentProcessSession;

        internal ExecutionSession(int sessionId, string userName, bool isDisconnected, bool isCurrentProcessSession)
        {
            SessionId = sessionId;
            UserName = userName;
            IsDisconnected = isDisconnected;
            _isCurrentProcessSession = isCurrentProcessSession;
        }

        public int SessionId { get; private set; }

        public string UserName { get; private set; }

        public bool IsDisconnected { get; private set; }

        /// <summary>
        /// Impersonates the user of the session on the calling thread until the returned context
        /// is disposed. The session's user token is taken from Terminal Services (this needs the
        /// agent to run as LocalSystem); the session of this process impersonates this process's
        /// own identity.
        /// </summary>
        public WindowsImpersonationContext Impersonate()
        {
            if (_isCurrentProcessSession)
            {
                return WindowsIdentity.GetCurrent().Impersonate();
            }

            IntPtr token;
            if (!NativeMethods.WTSQueryUserToken(SessionId, out token))
            {
                throw new System.ComponentModel.Win32Exception();
            }
            try
            {
                using (var identity = new WindowsIdentity(token))
                {
                    return identity.Impersonate();
                }
            }
            finally
            {
                NativeMethods.CloseHandle(token);
            }
        }
    }
}
