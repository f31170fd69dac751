/*
 * Starts a testing tool's WCF service host and waits for it to signal readiness through named
 * semaphores, then decides whether the host is a per-launch process or a shared singleton. The
 * launch records the new process id and session id from the creator's out parameters; the
 * readiness wait and the kill step later read them. The readiness wait sets IsProcessSingelton,
 * and KillTestingServiceHost uses that flag to find the process: by id, or by exe name within the
 * recorded session. Any launch failure kills the host and rethrows. A separate static check pings
 * a running service through a proxy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;
using Semaphore = System.Threading.Semaphore;
using IXVEVO.ALM.Lab.Agent.WCF.WCFClientInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using Dorvevia;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.PC.Common.Utilities;

namespace  IXVEVO.ALM.Lab.Agent.WCF.Common.ProcessLauncher
{
    public static class TestingToolServiceLauncher
    {
        /// <summary>
        /// Appends "IBaseWCFService" directly to the address text, so the base address needs its
        /// trailing separator for the suffix to form its own path segment. Any exception from the
        /// call counts as not alive, and the proxy is disposed either way.
        /// </summary>
        public static bool IsServiceAlive(Binding binding, EndpointAddress endPointAddress, string invokerName)
        {
            LoggerProvider.Logger.WriteLine(invokerName, string.Format("Checking if the service with the address {0} is alive", endPointAddress));

            using (var managedProxy = new ManagedProxy<IBaseWCFService>(binding, new EndpointAddress(endPointAddress + "IBaseWCFService"), invokerName))
            {
                try
                {
                    managedProxy.ManagedProxyChannel.IsServiceAlive();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Wraps a path containing a space in double quotes so it reads as one command-line
        /// argument; other paths pass through unchanged.
        /// </summary>
        private static string GetExePathWithSpaces(string assmeblyPath)
        {
            if (assmeblyPath.Contains(" "))
            {
                return "\"" + assmeblyPath + "\"";
            }
            return assmeblyPath;
        }
    }

    public class ServiceProcessLauncher
    {
        #region fields

        /// <summary>
        /// This single 60-second limit serves three waits: acquiring the launch lock, waiting for
        /// the readiness signal, and waiting for a killed process to exit.
        /// </summary>
        private const int MaxTimeForServiceHostReadinessMseconds = 60 * 1000;
        private readonly string _serviceHostProcessPath;
        /// <summary>
        /// Captured once when the type initializes; later changes to LoggerProvider.Logger are not
        /// picked up here.
        /// </summary>
        private static ExecutionAgentLogger.IExecutionAgentLogger _logger = LoggerProvider.Logger;
        /// <summary>
        /// Static, so launches from every instance take the same lock rather than a per-instance
        /// one.
        /// </summary>
        private static readonly object _lockObject = new object();
        private static readonly string _ownerName = "WCF Client";
        /// <summary>
        /// The session id belongs to each instance and is set by its own launch, so
        /// KillTestingServiceHost searches the session of the host this instance started.
        /// </summary>
        private int _wcfServiceSessionId;
        /// <summary>
        /// Set through the out parameter of CreateServiceProcess; stays 0 until a launch records a
        /// value.
        /// </summary>
        private int _testingToolProcessId;
        /// <summary>
        /// Starts true and becomes false only when the readiness wait times out while exactly one
        /// process of the exe is running.
        /// </summary>
        private bool _isProcessCreator = true;

        public int TestingToolProcessId
        {
            get { return _testingToolProcessId; }
        }

        public int TestingToolSessionId
        {
            get
            {
                return _wcfServiceSessionId;
            }
        }

        /// <summary>
        /// Set during the readiness wait and read by KillTestingServiceHost to choose between
        /// killing by id and killing by name and session.
        /// </summary>
        public bool IsProcessSingelton
        {
            get;
            private set;
        }

        public bool IsProcessCreator
        {
            get { return _isProcessCreator; }
            private set { _isProcessCreator = value; }
        }

        #endregion        

        #region constructor

        public ServiceProcessLauncher(string serviceHostProcessPath)
        {
            _serviceHostProcessPath = serviceHostProcessPath;
        }

        #endregion       

        #region public methods

        /// <summary>
        /// Sequence: check that the file exists, create the process, derive the exe name, wait for
        /// the readiness signal. The readiness wait runs inside the timed lock, so another launch
        /// cannot start until this one has signaled, been judged a singleton, or timed out.
        /// </summary>
        public void LauncheServiceHost<TWcfClientInterface>(IServiceProcessCreator serviceProcessCreator)
        {
            LoggerProvider.Logger.WriteLine(_ownerName,
                                            string.Format("Launching process file path {0} ", _serviceHostProcessPath));

            try
            {
                using (TimedLock tLock = TimedLock.Lock(_lockObject, MaxTimeForServiceHostReadinessMseconds))
                {
                    // A missing file throws here; the catch still attempts a kill using whatever
                    // ids were recorded earlier.
                    if (!File.Exists(_serviceHostProcessPath))
                    {
                        Trace.TraceError("The process file path {0} does not exists", _serviceHostProcessPath);
                        throw new FileNotFoundException(string.Format("The process file path {0} does not exists", _serviceHostProcessPath));
                    }

                    //launcher creates the process under her session
                    bool processStarted = serviceProcessCreator.
                        CreateServiceProcess(_serviceHostProcessPath, string.Empty,
                                                                out _testingToolProcessId, out _wcfServiceSessionId);

                    // The exe name is the key for the semaphore names; a path with no ".exe"
                    // segment yields null, which string.Format turns into empty text in those
                    // names.
                    var testingToolExeName = Utilities.GetTestingToolExeName(_serviceHostProcessPath);

                    // If it was not started, the catch below kills whatever was recorded.
                    if (!processStarted)
                    {
                        Trace.TraceError("Failed to start process {0}", _serviceHostProcessPath);
                        throw new CommunicationFaultedException(string.Format("Failed to start process {0}", _serviceHostProcessPath));
                    }

                    WaitForTestingServcieReadiness<TWcfClientInterface>(testingToolExeName);
                    LoggerProvider.Logger.TraceInformation(_ownerName, "The testing tool process launched successfully");
                }
            }
            catch (Exception)
            {
                // KillTestingServiceHost catches its own errors, so the original exception is the
                // one rethrown.
                KillTestingServiceHost();
                throw;
            }
        }

        /// <summary>
        /// Errors such as an unknown process id, which makes GetProcessById throw, are traced
        /// rather than thrown.
        /// </summary>
        public void KillTestingServiceHost()
        {
            try
            {
                Trace.TraceInformation("Searching for process {0} in session {1}", _serviceHostProcessPath,
                                       TestingToolSessionId);

                Process processToKill = null;
                //In case the testing tool is not a singleton, the process exists for only one service
                if (!IsProcessSingelton)
                {
                    processToKill = Process.GetProcessById(TestingToolProcessId);
                }
                else
                {
                    var testingToolExeName = Utilities.GetTestingToolExeName(_serviceHostProcessPath);
                    var existingTestingProcessesList = Process.GetProcessesByName(testingToolExeName);

                    // An empty list is only traced here; the loop then finds nothing and the null
                    // check below returns.
                    if (existingTestingProcessesList.Length == 0)
                    {
                        Trace.TraceError("failed to kill process {0} because the process was not found in session {1}",
                                         _serviceHostProcessPath, TestingToolSessionId);
                    }

                    foreach (Process existingTestingProcess in existingTestingProcessesList)
                    {
                        Trace.WriteLine(string.Format("Process {0} was found in session {1}", _serviceHostProcessPath,
                        existingTestingProcess.SessionId));
                       
                        int processSessionId = existingTestingProcess.SessionId;
                        // Processes with the same exe name in other sessions are left alone; if
                        // several match the recorded session, the last one found is killed.
                        if (processSessionId.Equals(TestingToolSessionId))
                        {
                            processToKill = existingTestingProcess;
                        }
                    }

                    if (processToKill == null)
                    {
                        Trace.TraceError("failed to kill process {0} because the process was not found in session {1}",
                                         _serviceHostProcessPath,
                                         TestingToolSessionId);
                        return;
                    }
                }

                // Waits up to 60 seconds for the process to exit before releasing the Process
                // handle.
                processToKill.Kill();
                processToKill.WaitForExit(MaxTimeForServiceHostReadinessMseconds);
                processToKill.Dispose();
                LoggerProvider.Logger.TraceInformation(_ownerName, "The process {0} in session {1} was killed", _serviceHostProcessPath, TestingToolSessionId);
            }
            catch (Exception e)
            {
                Trace.TraceError("failed to kill process {0} because {1}", _serviceHostProcessPath, e.Message);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Opens three semaphores named by exe plus process id, exe alone, and exe plus session id.
        /// The host releases one of them, and which one it releases decides whether it is treated
        /// as a singleton.
        /// </summary>
        private void WaitForTestingServcieReadiness<TWcfClientInterface>(string testingToolExeName)
        {
            var testingToolProcessSemaphore = Utilities.CreateProcessSemaphore(testingToolExeName, _ownerName, _testingToolProcessId);
            var agentProcessSemaphore = Utilities.CreateProcessSemaphore(testingToolExeName, _ownerName);
            var agentSessionSemaphore = Utilities.CreateProcessSemaphore(testingToolExeName, _ownerName, TestingToolSessionId);
            LoggerProvider.Logger.WriteLine(_ownerName,
                "Waiting for testing tool process to signal that the WCF service is ready");

            WaitHandle[] waitHandlers = { testingToolProcessSemaphore, agentProcessSemaphore, agentSessionSemaphore };
            // WaitAny returns the index of the signaled handle; if several are signaled, it
            // returns the lowest index.
            int i = WaitHandle.WaitAny(waitHandlers, MaxTimeForServiceHostReadinessMseconds);

            if (i == WaitHandle.WaitTimeout)
            {
                // On timeout, a single running process with this exe name is taken to be an
                // existing shared instance this launcher did not create; any other count throws.
                if (ValidateProcessSingelton<TWcfClientInterface>(testingToolExeName))
                {
                    LoggerProvider.Logger.WriteLine(_ownerName,
                        string.Format("Testing tool process {0} is a singleton", testingToolExeName));
                    IsProcessCreator = false;
                    IsProcessSingelton = true;
                    return;
                }
                throw new TimeoutException("Time out waiting for testing tool service to signal");
            }

            // Index 0 is the semaphore keyed by this launch's process id, so only the process just
            // started could have released it.
            if (i == 0)
            {
                LoggerProvider.Logger.WriteLine(_ownerName,
                    "Testing tool process is not a singleton and had signaled that the WCF service is ready");
                IsProcessSingelton = false;
            }

            // Indexes 1 and 2 are the names shared by any instance, or by any instance in the
            // session, which points to a shared host.
            if (i == 1 || i == 2)
            {
                LoggerProvider.Logger.WriteLine(_ownerName,
                    "Testing tool process is a singleton and had signaled that the WCF service is ready");
                IsProcessSingelton = true;
            }
        }

        /// <summary>
        /// Counts processes by name across all sessions: exactly one gives true; zero or several
        /// give false, and only the multiple-instance case is logged.
        /// </summary>
        private static bool ValidateProcessSingelton<TWcfClientInterface>(string serviceExe)
        {
            var existingProcesses = Process.GetProcessesByName(serviceExe);

            if (existingProcesses.Length == 1)
            {
                return true;
            }
            if (existingProcesses.Length > 1)
            {
                LoggerProvider.Logger.WriteLine(_ownerName, "The are multiple service process instances.");
                return false;
            }
            return false;
        }

        #endregion
    }
}
