using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;
using Microsoft.Win32;

namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// Logs the host user on to the console (auto logon): the Winlogon auto-logon values are set
    /// for the user, the idle console session is logged off so that Winlogon starts a new logon
    /// with them, and after the user's session appears (or the wait ends) the values are taken
    /// back. The console must not hold another user's session.
    /// While a logon is in progress PerformingAutoLogin is true, so session changes it causes
    /// can be ignored.
    /// </summary>
    public static class WindowsLoginInitiator
    {
        private const string WinlogonKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private static readonly object _loginLock = new object();
        private static volatile bool _performingAutoLogin;

        public static bool PerformingAutoLogin
        {
            get { return _performingAutoLogin; }
        }

        public static void Login(SSEInteractiveSessionCredentials credentials)
        {
            lock (_loginLock)
            {
                _performingAutoLogin = true;
                try
                {
                    uint consoleSessionId = NativeMethods.WTSGetActiveConsoleSessionId();
                    if (consoleSessionId == NativeMethods.INVALID_SESSION_ID ||
                        !string.IsNullOrEmpty(SessionsManager.GetSessionUserName((int)consoleSessionId)))
                    {
                        throw new InvalidOperationException(AgentMessages.ConsoleIsNotAvailableForAutoLogon);
                    }

                    Trace.TraceInformation("Auto logon of user {0} to the console session {1}", credentials.UserName, consoleSessionId);
                    SetAutoLogon(credentials);
                    try
                    {
                        if (!NativeMethods.WTSLogoffSession(NativeMethods.WTS_CURRENT_SERVER_HANDLE, (int)consoleSessionId, true))
                        {
                            throw new System.ComponentModel.Win32Exception();
                        }
                        if (SessionsManager.WaitForExecutionSession(credentials.UserName) == null)
                        {
                            throw new InvalidOperationException(AgentMessages.AutoLogonFailedGeneral);
                        }
                    }
                    finally
                    {
                        ClearAutoLogon();
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError("Auto logon failed: {0}", e);
                    throw new InvalidOperationException(string.Format(AgentMessages.AutoLogonFailedDetailed, e.Message), e);
                }
                finally
                {
                    _performingAutoLogin = false;
                }
            }
        }

        private static void SetAutoLogon(SSEInteractiveSessionCredentials credentials)
        {
            using (RegistryKey winlogon = Registry.LocalMachine.OpenSubKey(WinlogonKey, true))
            {
                winlogon.SetValue("DefaultUserName", credentials.UserName ?? string.Empty);
                winlogon.SetValue("DefaultDomainName", credentials.Domain ?? string.Empty);
                winlogon.SetValue("DefaultPassword", credentials.Password ?? string.Empty);
                winlogon.SetValue("AutoAdminLogon", "1");
            }
        }

        private static void ClearAutoLogon()
        {
            try
            {
                using (RegistryKey winlogon = Registry.LocalMachine.OpenSubKey(WinlogonKey, true))
                {
                    winlogon.SetValue("AutoAdminLogon", "0");
                    winlogon.DeleteValue("DefaultPassword", false);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to clear the auto logon values: {0}", e);
            }
        }
    }
}
