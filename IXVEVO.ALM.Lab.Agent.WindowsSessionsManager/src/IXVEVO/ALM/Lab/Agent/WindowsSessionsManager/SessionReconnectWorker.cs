using System;
using System.Diagnostics;
using System.Threading;

namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// Reconnects a disconnected execution session to the console (as "tscon &lt;id&gt; /dest:console"
    /// does), so that its desktop stays usable for tests after a remote desktop connection is
    /// closed. Connecting without the user's password needs the agent to run as LocalSystem.
    /// </summary>
    public static class SessionReconnectWorker
    {
        /// <summary>
        /// Time given to the disconnection to complete before the session is reconnected.
        /// </summary>
        private const int ReconnectDelayMilliseconds = 5 * 1000;

        /// <summary>
        /// Reconnects the session on a background thread after a short wait; a session that was
        /// connected again in the meantime is left as it is.
        /// </summary>
        public static void WaitAndReconnect(int sessionId)
        {
            var worker = new Thread(() =>
            {
                Thread.Sleep(ReconnectDelayMilliseconds);
                try
                {
                    if (SessionsManager.IsSessionDisconnected(sessionId))
                    {
                        Reconnect(sessionId);
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError("Failed to reconnect session {0}: {1}", sessionId, e);
                }
            });
            worker.IsBackground = true;
            worker.Name = "Session Reconnect";
            worker.Start();
        }

        /// <summary>
        /// Connects the session to the console; false (with the Windows error traced) when it
        /// cannot be connected.
        /// </summary>
        public static bool Reconnect(int sessionId)
        {
            int consoleSessionId = (int)NativeMethods.WTSGetActiveConsoleSessionId();
            if (consoleSessionId == sessionId)
            {
                return true;
            }
            Trace.TraceInformation("Reconnecting session {0} to the console session {1}", sessionId, consoleSessionId);
            if (!NativeMethods.WTSConnectSession(sessionId, consoleSessionId, string.Empty, true))
            {
                Trace.TraceError("Failed to reconnect session {0}: Windows error {1}", sessionId, System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                return false;
            }
            return true;
        }
    }
}
