/*
 * Starts an executable in the session SessionsManager reports as available for execution and
 * returns its process id and session id. In this process's own session it uses Process.Start; in
 * any other session it turns the session user's token into a primary token, builds that user's
 * environment block and calls CreateProcessAsUser on the interactive desktop. Failures do not
 * throw: they are traced and reported as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;

namespace IXVEVO.ALM.Lab.Agent.WindowsSessionsManager
{
    /// <summary>
    /// Starts a process in the execution session. In this process's own session it is started
    /// directly; in another session it is started as the session's user on its interactive
    /// desktop (winsta0\default), with the user's environment.
    /// </summary>
    public class ServiceProcessCreator : IServiceProcessCreator
    {
        private readonly string _ownerName;

        public ServiceProcessCreator(string ownerName)
        {
            _ownerName = ownerName;
        }

        public bool CreateServiceProcess(string processPath, string arguments, out int processId, out int sessionId)
        {
            // Set before anything can fail, so a false result leaves -1 and the invalid session id
            // unless the session was already found.
            processId = -1;
            sessionId = Constants.InvalidSessionId;
            try
            {
                ExecutionSession session = SessionsManager.GetAvailableExecutionSession();
                sessionId = session.SessionId;
                Trace.TraceInformation("{0}: starting {1} {2} in session {3}", _ownerName, processPath, arguments, sessionId);

                // The same session needs no token switching, so the process simply inherits this
                // process's identity.
                if (session.SessionId == Process.GetCurrentProcess().SessionId)
                {
                    // Null arguments become empty, and the working directory is the executable's
                    // folder, resolved to a full path so a relative processPath works against the
                    // current directory.
                    var startInfo = new ProcessStartInfo(processPath, arguments ?? string.Empty)
                    {
                        UseShellExecute = false,
                        WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(processPath))
                    };
                    // Disposing only releases this handle; the started process keeps running.
                    using (Process process = Process.Start(startInfo))
                    {
                        processId = process.Id;
                    }
                    return true;
                }
                return CreateProcessInSession(session.SessionId, processPath, arguments, out processId);
            }
            catch (Exception e)
            {
                // Any exception, including one from the session lookup, ends here; sessionId keeps
                // whatever value was set before it.
                Trace.TraceError("{0}: failed to start {1}: {2}", _ownerName, processPath, e);
                return false;
            }
        }

        private bool CreateProcessInSession(int sessionId, string processPath, string arguments, out int processId)
        {
            processId = -1;
            // Zero marks a handle not yet obtained, so the finally block frees only what was
            // acquired.
            IntPtr userToken = IntPtr.Zero, primaryToken = IntPtr.Zero, environment = IntPtr.Zero;
            try
            {
                // The three steps short-circuit, so the traced error code is that of the first
                // failing call; the duplicate is a primary token, as CreateProcessAsUser requires.
                if (!NativeMethods.WTSQueryUserToken(sessionId, out userToken) ||
                    !NativeMethods.DuplicateTokenEx(userToken, NativeMethods.MAXIMUM_ALLOWED, IntPtr.Zero,
                        NativeMethods.SECURITY_IMPERSONATION_LEVEL.SecurityIdentification, NativeMethods.TOKEN_TYPE.TokenPrimary, out primaryToken) ||
                    !NativeMethods.CreateEnvironmentBlock(out environment, primaryToken, false))
                {
                    Trace.TraceError("{0}: cannot get the user token of session {1}: Windows error {2}", _ownerName, sessionId, Marshal.GetLastWin32Error());
                    return false;
                }

                var startupInfo = new NativeMethods.STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(typeof(NativeMethods.STARTUPINFO));
                // Puts the process on the session's interactive desktop so its windows can be seen
                // there.
                startupInfo.lpDesktop = @"winsta0\default";
                NativeMethods.PROCESS_INFORMATION processInformation;
                // The path is quoted so spaces in it do not split it: C:\Tools\My App.exe with
                // arguments -x becomes "C:\Tools\My App.exe" -x.
                string commandLine = string.Format("\"{0}\" {1}", processPath, arguments ?? string.Empty);

                // A null application name makes Windows take the executable from the command line;
                // the Unicode flag matches the block from CreateEnvironmentBlock.
                if (!NativeMethods.CreateProcessAsUser(primaryToken, null, commandLine, IntPtr.Zero, IntPtr.Zero, false,
                        NativeMethods.CREATE_UNICODE_ENVIRONMENT | NativeMethods.CREATE_NEW_CONSOLE, environment,
                        Path.GetDirectoryName(processPath), ref startupInfo, out processInformation))
                {
                    Trace.TraceError("{0}: cannot start {1} in session {2}: Windows error {3}", _ownerName, processPath, sessionId, Marshal.GetLastWin32Error());
                    return false;
                }
                // Only the process id is kept, so both returned handles are closed; the process
                // keeps running.
                NativeMethods.CloseHandle(processInformation.hThread);
                NativeMethods.CloseHandle(processInformation.hProcess);
                processId = processInformation.dwProcessId;
                return true;
            }
            finally
            {
                // Freed in reverse order of acquisition, on success and failure alike.
                if (environment != IntPtr.Zero)
                {
                    NativeMethods.DestroyEnvironmentBlock(environment);
                }
                if (primaryToken != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(primaryToken);
                }
                if (userToken != IntPtr.Zero)
                {
                    NativeMethods.CloseHandle(userToken);
                }
            }
        }
    }
}
