/*
 * Finds where a testing tool is installed and builds helpers around that lookup. The lookup locks
 * the installed-tools file, reads it, unlocks it and maps the tool guid and server to a path; any
 * failure along the way yields null. The public path search tries user scope first, impersonating
 * an available execution session when the process is not interactive, and falls back to all-users
 * scope. Named global semaphores open to everyone and an exe-name parser let separate processes
 * coordinate on a tool's readiness.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.ALM.Agent.WCF.TestingToolInstallationManager;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agnet.WCF.TestingToolInstallationManager;
using Semaphore = System.Threading.Semaphore;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities
{
    public static class Utilities
    {
        #region private methods

        /// <summary>
        /// Returns null in four cases: the lock cannot be taken, the file yields no data, the tool
        /// has no non-empty path, or any step throws; the exception is traced, not rethrown.
        /// </summary>
        private static string GetTestingToolExePath(Guid testingToolGuid, string almServer, string wcfInstallerXsdPath, bool searchInUserScope)
        {
            try
            {
               // A failed lock skips the read entirely and falls through to return null.
               bool lockedFile = InstalledTestingToolFileManager.Instance.LockFileManager(searchInUserScope);
                if (lockedFile)
                {
                    // The file is unlocked right after reading so that other callers in the agent
                    // can get at it again. If FetchDataFromFile throws, the file is still unlocked
                    // before the catch below returns null.
                    InstalledTestingTools installedTestingTools;
                    try
                    {
                        installedTestingTools = InstalledTestingToolFileManager.Instance.FetchDataFromFile(
                            searchInUserScope, wcfInstallerXsdPath);
                    }
                    finally
                    {
                  //--Unlock the file for the next reference access in the agent
                        InstalledTestingToolFileManager.Instance.UnLockFileManager(searchInUserScope);
                    }
                    // A read that produced no data is treated the same as a tool that is not
                    // listed.
                    if (installedTestingTools != null)
                    {
                        string testingToolPath = InstalledTestingToolManager.GetInstallationPath(testingToolGuid.ToString(), almServer, installedTestingTools);
                        if (!string.IsNullOrEmpty(testingToolPath))
                        {
                            return testingToolPath;
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Trace.TraceError("An error occurred while searching for testing tool executable path {0}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Both branches search user scope; the only difference is which identity runs the search.
        /// </summary>
        private static string GetTestingToolExePathInCorrectUserScope(Guid testingToolGuid,
                                                                        string almServer, string wcfInstallerXsdPath)
        {
            string testingToolExePath;
            // A non-interactive process, such as a service, impersonates an available execution
            // session, so the user-scope lookup runs under that session's identity; disposing the
            // impersonation context restores the caller's identity after the read.
            if (!SystemInformation.UserInteractive)
            {
                using (SessionsManager.GetAvailableExecutionSession().Impersonate())
                {
                    testingToolExePath = GetTestingToolExePath(testingToolGuid, almServer,
                                                                   wcfInstallerXsdPath, true);
                }
            }
            else
            {
                return GetTestingToolExePath(testingToolGuid, almServer,
                                                wcfInstallerXsdPath, true);
            }
            return testingToolExePath;
        }

        #endregion private methods

        #region public methods

        /// <summary>
        /// User scope wins over all-users scope; each outcome is logged, and null means neither
        /// scope lists the tool.
        /// </summary>
        public static string GetTestingToolExePath(Guid testingToolGuid, string almServer, string wcfInstallerXsdPath)
        {
            string exePath = GetTestingToolExePathInCorrectUserScope(testingToolGuid,
                                                                        almServer, wcfInstallerXsdPath);

            if (!string.IsNullOrEmpty(exePath))
            {
                LoggerProvider.Logger.WriteLine("Testing tool is installed in user scope");
                return exePath;
            }

            exePath = GetTestingToolExePath(testingToolGuid, almServer, wcfInstallerXsdPath, false);

            if (!string.IsNullOrEmpty(exePath))
            {
                LoggerProvider.Logger.WriteLine("Testing tool is installed in all users scope");
                return exePath;
            }

            LoggerProvider.Logger.WriteLine("Testing tool exe path was not found");
            return null;
        }

        public static bool IsTestingToolInstalled(ITaskInformation taskInformation)
        {
            return IsTestingToolInstalled(taskInformation.RemoteAgentGuid, taskInformation.ALMServerURL);
        }

        /// <summary>
        /// The remote agent guid is passed as the testing-tool guid, with no xsd path.
        /// </summary>
        public static bool IsTestingToolInstalled(Guid remoteAgentGuid, string almServer)
        {
            string exePath = GetTestingToolExePath(remoteAgentGuid, almServer, null);

            if (!string.IsNullOrEmpty(exePath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the name "Global\Semaphore_&lt;exe&gt;" when no id is given (-1), else
        /// "Global\Semaphore_&lt;exe&gt;_&lt;id&gt;"; e.g. exe "Tool" and id 42 give
        /// "Global\Semaphore_Tool_42". Callers may pass a process id or a session id as this id.
        /// </summary>
        public static Semaphore CreateProcessSemaphore(string serviceExeName, string invokerName, int serviceProcessId = -1)
        {
            bool result;
            // The Global\ prefix puts the name in the machine-wide kernel namespace, so processes
            // in other sessions open the same object.
            string semaphoreName = serviceProcessId == -1 ? string.Format("Global\\Semaphore_{0}", serviceExeName) : string.Format("Global\\Semaphore_{0}_{1}", serviceExeName, serviceProcessId);
            try
            {
                SemaphoreSecurity semaphoreSecurity = new SemaphoreSecurity();
                // Everyone gets full control so processes under other accounts can open and
                // release it.
                semaphoreSecurity.AddAccessRule(new SemaphoreAccessRule(CryptoHelpers.GetEveryoneAccount(), SemaphoreRights.FullControl, AccessControlType.Allow));
                // Initial count 0 and maximum 1, so a waiter blocks until another process releases
                // it once. If the semaphore already exists, result is false and the count and
                // security arguments are ignored.
                Semaphore semaphore = new Semaphore(0, 1, semaphoreName, out result, semaphoreSecurity);

                if (result)
                {
                    LoggerProvider.Logger.WriteLine(invokerName, string.Format("A semaphore with the name {0} was created", semaphoreName));
                }
                else
                {
                    LoggerProvider.Logger.WriteLine(invokerName, string.Format("A semaphore with the name {0} was opened", semaphoreName));
                }
                return semaphore;
            }
            catch (Exception e)
            {
                Trace.TraceError("Can't create a Semaphore with the name {0} because {1}", semaphoreName, e);
                // Failures are traced and rethrown, unlike the path lookups, which swallow them.
                throw;
            }
        }

        /// <summary>
        /// Return the testing tool name without ".exe"
        /// </summary>
        public static string GetTestingToolExeName(string exePath)
        {
            // Example: "C:\Tools\Runner.exe" splits into "C:", "Tools", "Runner.exe"; the first
            // segment containing ".exe" is "Runner.exe", which becomes "Runner". A null path
            // returns null without tracing.
            try
            {
                if (exePath != null)
                {
                    var splitPath = exePath.Split('\\');
                    // Lower case is checked first; a mixed-case extension such as ".Exe" matches
                    // neither check and yields null.
                    var testingToolExe = splitPath.DefaultIfEmpty().FirstOrDefault(s => s.Contains(".exe"));
                    if (!string.IsNullOrEmpty(testingToolExe))
                    {
                        // Replace drops every occurrence of the extension text in that segment,
                        // not only the final one.
                        return testingToolExe.Replace(".exe", "");
                    }
                    testingToolExe = splitPath.DefaultIfEmpty().FirstOrDefault(s => s.Contains(".EXE"));
                    if (!string.IsNullOrEmpty(testingToolExe))
                    {
                        return testingToolExe.Replace(".EXE", "");
                    }
                    Trace.TraceError(string.Format("The path {0} doesn't contain an exe file", exePath));
                }
                return null;
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while trying to get the testing tool exe name because {0}", ex);
                return null;
            }
        }

        #endregion
    }
}
