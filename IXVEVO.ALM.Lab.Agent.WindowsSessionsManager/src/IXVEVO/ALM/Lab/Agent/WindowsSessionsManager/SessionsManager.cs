/*
 * GetAvailableExecutionSession uses the user name and auto logon flag stored by Initialize, so
 * Initialize must run first. FindExecutionSession lists sessions through wtsapi32 and picks the
 * one that matches the user. When no session matches and auto logon is on, WindowsLoginInitiator
 * logs the user on to the console and WaitForExecutionSession polls for the new session. When no
 * session is found, the call ends in InvalidOperationException. A disconnected result is
 * reconnected only when auto logon is on. The two static values are shared by every caller and are
 * not locked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;

namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// Finds the session the agent executes in: the session of the host user (the user the
    /// agent was configured with). An active session is preferred to a disconnected one; a
    /// disconnected one is reconnected to the console when auto logon is enabled. When the host
    /// user has no session and auto logon is enabled, the user is logged on to the console.
    /// Without Terminal Services (no wtsapi32) the session of this process is the only session.
    /// </summary>
    public static class SessionsManager
    {
        /// <summary>
        /// How long to wait for the user's session to appear after an auto logon.
        /// </summary>
        private const int AutoLogonWaitMilliseconds = 120 * 1000;
        /// <summary>
        /// The limit is checked before each sleep, so a wait can run up to one poll longer, about
        /// 122 s, with about 60 checks after the first.
        /// </summary>
        private const int AutoLogonPollMilliseconds = 2 * 1000;

        /// <summary>
        /// Null until Initialize runs; a null or empty name lets FindExecutionSession accept any
        /// user's session.
        /// </summary>
        private static string _hostUserName;

        public static bool AutoLogonEnabled { get; private set; }

        /// <summary>
        /// Calling this again replaces both values for every later lookup.
        /// </summary>
        public static void Initialize(string hostUserName, bool autoLogonEnabled)
        {
            _hostUserName = hostUserName;
            AutoLogonEnabled = autoLogonEnabled;
            Trace.TraceInformation("Sessions manager: host user '{0}', auto logon {1}", hostUserName, autoLogonEnabled);
        }

        public static ExecutionSession GetAvailableExecutionSession()
        {
            ExecutionSession session = FindExecutionSession(_hostUserName);

            if (session == null && AutoLogonEnabled)
            {
                // Login wraps every failure in InvalidOperationException, so the wait below runs
                // only after Login returned normally.
                WindowsLoginInitiator.Login(ConfigurationFileCredentialsProvider.GetCredentials());
                session = WaitForExecutionSession(_hostUserName);
            }

            if (session == null)
            {
                Trace.TraceError(AgentMessages.FailedToObtainExecutionSession);
                throw new InvalidOperationException(AgentMessages.FailedToObtainExecutionSession);
            }

            // When auto logon is off, a disconnected session is still returned with IsDisconnected
            // set.
            if (session.IsDisconnected && AutoLogonEnabled)
            {
                SessionReconnectWorker.Reconnect(session.SessionId);
            }
            return session;
        }

        internal static ExecutionSession WaitForExecutionSession(string userName)
        {
            var stopwatch = Stopwatch.StartNew();
            ExecutionSession session = FindExecutionSession(userName);
            while (session == null && stopwatch.ElapsedMilliseconds < AutoLogonWaitMilliseconds)
            {
                Thread.Sleep(AutoLogonPollMilliseconds);
                session = FindExecutionSession(userName);
            }
            return session;
        }

        /// <summary>
        /// The session of the given user (any user when none is given), or null.
        /// </summary>
        internal static ExecutionSession FindExecutionSession(string userName)
        {
            List<ExecutionSession> sessions;
            try
            {
                sessions = EnumerateUserSessions();
            }
            catch (Exception e)
            {
                // Only a missing wtsapi32 or a missing entry point counts as no Terminal Services;
                // any other failure, such as the Win32Exception from enumeration, is rethrown.
                if (!(e is DllNotFoundException) && !(e is EntryPointNotFoundException))
                {
                    throw;
                }
                Trace.TraceWarning("Terminal Services are not available ({0}); the session of this process is used", e.Message);
                // The fallback is never marked disconnected, and its user is the process's
                // Environment.UserName.
                var current = new ExecutionSession(Process.GetCurrentProcess().SessionId, Environment.UserName, false, true);
                return IsUser(current.UserName, userName) ? current : null;
            }

            ExecutionSession found = null;
            foreach (var session in sessions)
            {
                // The first matching session is kept unless it is disconnected and a later one is
                // active; for the same user, sessions 1 (disconnected), 2 (active) and 3 (active)
                // give 2.
                if (IsUser(session.UserName, userName) && (found == null || (found.IsDisconnected && !session.IsDisconnected)))
                {
                    found = session;
                }
            }
            return found;
        }

        internal static string GetSessionUserName(int sessionId)
        {
            return QuerySessionString(sessionId, NativeMethods.WTS_INFO_CLASS.WTSUserName);
        }

        internal static bool IsSessionDisconnected(int sessionId)
        {
            IntPtr buffer;
            int bytes;
            if (!NativeMethods.WTSQuerySessionInformation(NativeMethods.WTS_CURRENT_SERVER_HANDLE, sessionId, NativeMethods.WTS_INFO_CLASS.WTSConnectState, out buffer, out bytes))
            {
                // A failed query reads as connected, so an unknown state is not treated as
                // disconnected.
                return false;
            }
            try
            {
                return (NativeMethods.WTS_CONNECTSTATE_CLASS)Marshal.ReadInt32(buffer) == NativeMethods.WTS_CONNECTSTATE_CLASS.WTSDisconnected;
            }
            finally
            {
                // Freed in finally, so the WTS buffer is released even when reading it throws.
                NativeMethods.WTSFreeMemory(buffer);
            }
        }

        /// <summary>
        /// "DOMAIN\user" and "user" name the same user; the names are compared without case.
        /// </summary>
        private static bool IsUser(string sessionUserName, string userName)
        {
            if (string.IsNullOrEmpty(sessionUserName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(userName))
            {
                return true;
            }
            int separator = userName.LastIndexOf('\\');
            string name = separator >= 0 ? userName.Substring(separator + 1) : userName;
            return string.Equals(sessionUserName, name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The active and disconnected sessions that have a logged-on user.
        /// </summary>
        private static List<ExecutionSession> EnumerateUserSessions()
        {
            var result = new List<ExecutionSession>();
            IntPtr sessionInfo;
            int count;
            // 0 and 1 are the reserved value and the version that WTSEnumerateSessions requires.
            if (!NativeMethods.WTSEnumerateSessions(NativeMethods.WTS_CURRENT_SERVER_HANDLE, 0, 1, out sessionInfo, out count))
            {
                throw new System.ComponentModel.Win32Exception();
            }
            try
            {
                int size = Marshal.SizeOf(typeof(NativeMethods.WTS_SESSION_INFO));
                for (int i = 0; i < count; i++)
                {
                    // The entries lie back to back, so entry i starts at the base address plus i
                    // times the struct size; ToInt64 keeps the sum correct for 64-bit addresses.
                    var info = (NativeMethods.WTS_SESSION_INFO)Marshal.PtrToStructure(new IntPtr(sessionInfo.ToInt64() + i * size), typeof(NativeMethods.WTS_SESSION_INFO));
                    if (info.State != NativeMethods.WTS_CONNECTSTATE_CLASS.WTSActive && info.State != NativeMethods.WTS_CONNECTSTATE_CLASS.WTSDisconnected)
                    {
                        continue;
                    }
                    // A session with no user name is dropped; Login also relies on an empty
                    // console user name to decide that the console is free.
                    string user = GetSessionUserName(info.SessionId);
                    if (!string.IsNullOrEmpty(user))
                    {
                        // The last argument is true only for the session this process runs in.
                        result.Add(new ExecutionSession(info.SessionId, user, info.State == NativeMethods.WTS_CONNECTSTATE_CLASS.WTSDisconnected,
                            info.SessionId == Process.GetCurrentProcess().SessionId));
                    }
                }
            }
            finally
            {
                // Freed in finally, even when a query for one session throws.
                NativeMethods.WTSFreeMemory(sessionInfo);
            }
            return result;
        }

        private static string QuerySessionString(int sessionId, NativeMethods.WTS_INFO_CLASS infoClass)
        {
            IntPtr buffer;
            int bytes;
            if (!NativeMethods.WTSQuerySessionInformation(NativeMethods.WTS_CURRENT_SERVER_HANDLE, sessionId, infoClass, out buffer, out bytes))
            {
                // Null when the query fails; callers treat null like an empty name.
                return null;
            }
            try
            {
                // The buffer holds a null-terminated UTF-16 string.
                return Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                NativeMethods.WTSFreeMemory(buffer);
            }
        }
    }
}
