/*
 * Runs one test on a testing tool through a COM remote agent wrapper. Reserve locks the host and
 * checks it is ready, SendAdditionalInformation writes the task's fields as named values, and Run
 * starts the test along with a background poller. The poller reads the agent's status every two
 * seconds and passes it to UpdateStatus. UpdateStatus merges each status into the shared
 * _currentTaskProgress under _releaseLock and raises TestProgress or RunEnded.
 * InitializeExecutorBeforeExecutingTask must come before SendAdditionalInformation and Run,
 * because both read the current task. Release sets _isReleased under the same lock, so statuses
 * that arrive after it are dropped.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using Trace = System.Diagnostics.Trace;
using System.Runtime.InteropServices;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    public class ComTestingToolExecutor
    {
        
        /// <summary>
        /// COM error code compared in IsMissingMethodException, so an unknown-name reply from the
        /// agent counts the same as a missing method.
        /// </summary>
        private const int DISP_E_UNKNOWNNAME = -2147352570;
        /// <summary>
        /// Its indexer reads and writes named string values on the agent.
        /// CleanExecutorAfterExecutingTask sets it to null, after which the poller logs a warning
        /// instead of querying.
        /// </summary>
        private LegacyRemoteAgentWrapper _remoteAgent;        
        /// <summary>
        /// A new GUID per executor, passed to both HostLock and HostUnlock so the unlock names the
        /// same lock this instance took.
        /// </summary>
        private readonly string _uniqueLockIdentifier;

        /// <summary>
        /// Set only by InitializeExecutorBeforeExecutingTask; SendAdditionalInformation,
        /// VerifySseSupport and VerifyTestConfigurationSupport dereference it.
        /// </summary>
        private ITestTaskInformation _currentTask;
        private BackgroundWorker _progressWorker;
        /// <summary>
        /// One progress object updated in place through CopyFrom; RaiseProgress and
        /// RunResultFromCurrentProgress read it. It starts as UNKNOWN with a null run ID.
        /// </summary>
        private readonly ComTaskProgress _currentTaskProgress;
        /// <summary>
        /// Shared by UpdateStatus and UnlockTestingTool, so a poll in flight cannot publish a
        /// status after the tool has been released.
        /// </summary>
        private object _releaseLock = new object();
        
        
        /// <summary>
        /// While true, UpdateStatus ignores every status. UnlockTestingTool sets it;
        /// LockTestingTool and InitializeExecutorBeforeExecutingTask clear it.
        /// </summary>
        private bool _isReleased;
        /// <summary>
        /// Limits the extra RUN_STARTED progress event to one per task.
        /// </summary>
        private bool _isRunStarted;

        public event EventHandler<ProgressEventArgs> TestProgress;
        public event EventHandler<RunResultEventArgs> RunEnded;

        /// <summary>
        /// Only the COMException with the code checked below becomes
        /// TestingToolNotInstalledException. Any other COM error propagates unchanged.
        /// </summary>
        public ComTestingToolExecutor(Guid testingToolGuid)
        {
            try
            {
                LoggerProvider.StartListener();
                _currentTaskProgress = new ComTaskProgress(null, Progresses.UNKNOWN);
                _remoteAgent = new LegacyRemoteAgentWrapper(testingToolGuid.ToString());
                _uniqueLockIdentifier = Guid.NewGuid().ToString();
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode == -2147221164) //Class not registered
                {
                    throw new TestingToolNotInstalledException("Testing tool not installed.", ex);
                }
                throw;
            }
        }
        /// <summary>
        /// Passes true, so IsInUse is reset to NO as well as the host being unlocked.
        /// </summary>
        public void Release()
        {
            UnlockTestingTool(true);
        }

        /// <summary>
        /// Returns true only when locking and readiness both succeed, and only then marks
        /// IsInUse=YES. If the lock succeeds but the host is not ready, the lock is released with
        /// false, leaving IsInUse untouched, and message holds the agent's readiness text. If
        /// locking fails, nothing is unlocked and message is HostAlreadyLocked.
        /// </summary>
        public bool Reserve(out string message)
        {
            if (LockTestingTool(out message))
            {
                if (IsHostReady(out message))
                {
                    _remoteAgent["IsInUse"] = "YES";
                    return true;
                }
                UnlockTestingTool(false);
            }
            return false;
        }
        /// <summary>
        /// A non-zero return code from the agent gives true. When the inner exception shows a
        /// missing method or a wrong argument count, it is rethrown as MissingMethodException so
        /// callers can treat the call as unsupported. The finally block disposes the wrapper on
        /// every path.
        /// </summary>
        public bool CheckHost(string server, string serverVersion, out string message)
        {
            try
            {                
                int returnCode = _remoteAgent.CheckHost(server, serverVersion, out message);
                return returnCode != 0;
            }
            catch (GeneralTestingToolException ex)
            {
                if (IsMissingMethodException(ex.InnerException) || IsWrongParameters(ex.InnerException))
                {
                    Trace.TraceWarning("Check Host is not supported");
                    throw new MissingMethodException("Check Host is not supported");                    
                }
                throw;
            }
            finally
            {
                _remoteAgent?.Dispose();
            }
        }
        
        /// <summary>
        /// Reads IsSupportSSE without regard to case, so "y" also passes. Any exception during the
        /// read counts as no support. In that case an EXE_ERROR status is pushed through
        /// UpdateStatus so subscribers learn why the run did not start.
        /// </summary>
        private bool VerifySseSupport()
        {
            try
            {
                if (string.Compare(_remoteAgent["IsSupportSSE"], "Y", true) == 0)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }

            string progDesc = string.Format(Messages.TestingToolDoesNotSupportFunctionalTestSet, _currentTask.TestType);  
            UpdateStatus(new ComTaskProgress(Progresses.EXE_ERROR, progDesc));
            return false;
        }

        /// <summary>
        /// Needs a prior InitializeExecutorBeforeExecutingTask, since every value written comes
        /// from _currentTask.
        /// </summary>
        public void SendAdditionalInformation()
        {
            Trace.TraceInformation("Sending the test information...");
            SetTestingToolValues();
        }
        
        public void Stop()
        {
            Trace.TraceInformation("Sending stop to testing tool...");
            _remoteAgent.Stop();
        }

        /// <summary>
        /// Either failed check has already reported its reason through UpdateStatus, and the method
        /// returns without starting the poller or sending run. The poller starts before run is
        /// sent, so the first status is picked up soon after.
        /// </summary>
        public void Run()
        {
            if (!VerifySseSupport())
            {
                return;
            }
            if (!VerifyTestConfigurationSupport())
            {
                return;
            }

            StartProgressListener();
            Trace.TraceInformation("Sending run to testing tool...");
            _remoteAgent.Run();
        }
        /// <summary>
        /// Any other task type throws InitCommunicationException before the flags are touched. Both
        /// flags are reset so the new task can publish statuses and get its own RUN_STARTED event.
        /// </summary>
        public void InitializeExecutorBeforeExecutingTask(ITaskInformation taskInformation)
        {
            if (taskInformation is ITestTaskInformation)
            {
                _currentTask = taskInformation as ITestTaskInformation;
            }
            else
            {
                throw new InitCommunicationException("The given taskInfromation is not of the type ITestTaskInformation");
            }
            _isReleased = false;
            _isRunStarted = false;
        }
        /// <summary>
        /// Polling is cancelled before the wrapper is disposed. The worker is disposed and cleared
        /// only when the wrapper was still present. A second call therefore only requests
        /// cancellation, and does nothing once the worker is null.
        /// </summary>
        public void CleanExecutorAfterExecutingTask()
        {
            StopProgressListener();

            if (_remoteAgent != null)
            {
                _remoteAgent.Dispose();
                if (_progressWorker != null)
                {
                    _progressWorker.Dispose();
                    _progressWorker = null;
                }
                _remoteAgent = null;
            }
        }

        /// <summary>
        /// Sets comErrorCode to 0 whenever the exception is not a COMException.
        /// </summary>
        private bool IsComException(Exception exception, out int comErrorCode)
        {
            comErrorCode = 0;
            if (exception is COMException)
            {
                comErrorCode = ((COMException)exception).ErrorCode;
                return true;
            }
            return false;
        }
        
        private bool IsMissingMethodException(Exception exception)
        {
            int errorCode;
            return exception is MissingMethodException || (IsComException(exception, out errorCode) && errorCode == DISP_E_UNKNOWNNAME);
        }

        /// <summary>
        /// Checks the inner exception of the exception it is given, so from CheckHost it looks two
        /// levels below the GeneralTestingToolException.
        /// </summary>
        private bool IsWrongParameters(Exception exception)
        {
            return exception.InnerException is TargetParameterCountException;
        }

        private void RaiseRunEnded()
        {
            Trace.WriteLine("Raising RunEnded event.");

            var result = new RunResultEventArgs(RunResultFromCurrentProgress());
            RaiseRunEnded(this, result);
        }

        /// <summary>
        /// Polling is cancelled only when RunEnded has a subscriber. With none, the event is
        /// skipped and the poller keeps running.
        /// </summary>
        private void RaiseRunEnded(object sender, RunResultEventArgs args)
        {
            if (RunEnded != null)
            {
                StopProgressListener();

                Trace.TraceInformation("Raising Run Ended with result {0}", args.Result.RunResultStatus);
                RunEnded(sender, args);
            }
        }
        
        /// <summary>
        /// Converts the stored COM progress into the agent's progress enum through
        /// ComUtilities.ToAgentProgress.
        /// </summary>
        private void RaiseProgress()
        {
            Trace.WriteLine("Raising TaskProgress event.");
            RaiseProgress(this, new ProgressEventArgs(new TaskProgress(_currentTaskProgress.ProgressDescription,
                _currentTaskProgress.RunId,
                ComUtilities.ToAgentProgress(_currentTaskProgress.Progress))));
        }

        private void RaiseProgress(object sender, ProgressEventArgs args)
        {
            if (TestProgress != null)
            {
                Trace.TraceInformation("Raising task progress {0}", args.TaskProgress.Progress);
                TestProgress(sender, args);
            }
        }

        /// <summary>
        /// Each call creates a new worker. ProgressListener reads the field, not the sender, to
        /// decide when to stop.
        /// </summary>
        private void StartProgressListener()
        {
            _progressWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            _progressWorker.DoWork += ProgressListener;
            _progressWorker.RunWorkerAsync();
        }

        private void StopProgressListener()
        {
            if (_progressWorker != null)
            {
                // CancelAsync only sets a flag. The loop notices it at its next check, up to two
                // seconds later because of the sleep.
                _progressWorker.CancelAsync();
            }
        }

        private void ProgressListener(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The loop also exits if the cleanup method has set the worker field to null.
                while (_progressWorker != null && !_progressWorker.CancellationPending)
                {
                    if (_remoteAgent != null)
                    {
                        var taskProgress = _remoteAgent.ExecutionStatus;
                        UpdateStatus(taskProgress);
                    }
                    else
                    {
                        Trace.TraceWarning("Cannot get status, testing tool remote agent is not available.");
                    }
                    System.Threading.Thread.Sleep(2000);  // Check status every 2 seconds 
                }
            }
            catch (Exception ex)
            {
                // The catch sits outside the loop, so any exception, including one thrown by an
                // event handler, ends polling. The run then ends as Failed, carrying that
                // exception and the last known run ID.
                Trace.TraceError("Error inside progress listener: {0}", ex);
                RunResult result = new RunResult("Error getting status from testing tool", _currentTaskProgress.RunId,
                    Results.Failed, ex);                
                RaiseRunEnded(this, new RunResultEventArgs(result));
            }
        }

        /// <summary>
        /// The status is dropped after release, once END has been stored, when it is empty, or when
        /// it is the same object already held. Otherwise it is copied in, and on the first RUN_INIT
        /// or RUN_STARTED a RUN_STARTED event is raised first. Then either the normal progress
        /// event or RunEnded follows, depending on ComUtilities.GetRunFinishedByProgress. Handlers
        /// run inside the lock. C# locks are reentrant, so a handler calling Release on the same
        /// thread does not block.
        /// </summary>
        private void UpdateStatus(ComTaskProgress taskProgress)
        {            
            lock(_releaseLock) { 

                if (!_isReleased)
                {
                    if (_currentTaskProgress.Progress != Progresses.END)
                    {
                        Trace.TraceInformation("Status: {0} | {1} | Run ID = {2}", taskProgress.Progress, taskProgress.ProgressDescription, taskProgress.RunId);
                        if (!taskProgress.IsEmpty() && _currentTaskProgress != taskProgress)
                        {
                            _currentTaskProgress.CopyFrom(taskProgress);
                            if (IsExecutionStartedStatus())
                            {
                                Trace.WriteLine("Raising Task started event.");
                                RaiseProgress(this, new ProgressEventArgs(new TaskProgress(_currentTaskProgress.ProgressDescription,
                                    _currentTaskProgress.RunId,
                                    ComUtilities.ToAgentProgress(Progresses.RUN_STARTED))));
                            }
                            if (!ComUtilities.GetRunFinishedByProgress(taskProgress.Progress))
                            {
                                RaiseProgress();
                            }
                            else
                            {
                                RaiseRunEnded();
                            }
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Returns true at most once per task, because it sets _isRunStarted as a side effect. Only
        /// RUN_INIT and RUN_STARTED qualify.
        /// </summary>
        private bool IsExecutionStartedStatus()
        {
            if (!_isRunStarted)
            {
                switch(_currentTaskProgress.Progress)
                {
                    case Progresses.RUN_INIT:
                    case Progresses.RUN_STARTED:
                        _isRunStarted = true;
                        return true;
                }
                return false;
             }
            return false;
        }

        private RunResult RunResultFromCurrentProgress()
        {
            Results results;
            Exception exception = null;

            // Any progress not listed, like RUN_FAILED, becomes Failed with a
            // GeneralTestingToolException carrying the progress description.
            switch (_currentTaskProgress.Progress)
            {
                case Progresses.RUN_FINISHED: 
                case Progresses.RUN_FINISHED_WITH_WARNING:
                case Progresses.RUN_COMPLETED:
                    results = Results.Succeeded;
                    break;
                case Progresses.AGENT_STOPPED:            
                    results = Results.Stopped;
                    break;
                case Progresses.END:
                    results = Results.Aborted;
                    break;
                case Progresses.EXE_ERROR:                
                    results = Results.Failed;
                    exception = new TestingToolNonOperationalException(_currentTaskProgress.ProgressDescription);
                    break;
                case Progresses.TEST_INVALID:
                    results = Results.Failed;
                    exception = new TestNotValidException(_currentTaskProgress.ProgressDescription);
                    break;
                case Progresses.RUN_FAILED:
                default:
                    results = Results.Failed;
                    exception = new GeneralTestingToolException(_currentTaskProgress.ProgressDescription);
                    break;
            }
            // A run ID that is null or -1 is fetched from the testing tool. For example, RunId 42
            // is used as is, while -1 triggers GetRunIdFromTestingTool.
            int runId = _currentTaskProgress.RunId == null || (int)_currentTaskProgress.RunId == -1 ? _remoteAgent.GetRunIdFromTestingTool() : (int)_currentTaskProgress.RunId;
            return new RunResult(_currentTaskProgress.ProgressDescription, runId, results, exception);
        }

        /// <summary>
        /// _isReleased is cleared first so the lock-failure status below is not dropped by
        /// UpdateStatus. A failed lock publishes STARTED with HostLockedByOtherTest. An agent
        /// without the lock method is treated as locked, and any other error is rethrown.
        /// </summary>
        private bool LockTestingTool(out string failureMessage)
        {
            failureMessage = string.Empty;
            Trace.TraceInformation("Locking Testing Tool...");
            try
            {
                _isReleased = false;
                bool isLocked = _remoteAgent.HostLock(_uniqueLockIdentifier);
                if (!isLocked)
                {
                    failureMessage = Messages.HostAlreadyLocked;
                    UpdateStatus(new ComTaskProgress(Progresses.STARTED, Messages.HostLockedByOtherTest));   
                }
                return isLocked;
            }
            catch(GeneralTestingToolException ex)
            {
                //This function was introduced only in later version of QTP\UFT
                if (ComUtilities.IsMissingMethodException(ex.InnerException))
                {
                    return true;
                }
                throw;
            }
        }

        private bool IsHostReady(out string failureMessage)
        {
            failureMessage = string.Empty;
            Trace.TraceInformation("Checking if Testing Tool is ready...");
            string message;
            // A non-zero return code means the host is busy. The agent's message is both reported
            // as WAITS_FOR_HOST and returned to the caller.
            int returnCode = _remoteAgent.IsHostReady(out message);
            if (returnCode != 0)
            {
                Trace.TraceWarning("Host is not ready waiting...");

                UpdateStatus(new ComTaskProgress(Progresses.WAITS_FOR_HOST, message));

                failureMessage = message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Test configuration matters only for data state "1" or "2". For example, state "0"
        /// returns true without asking the agent, and state "2" needs SUPPORT_TEST_CONFIG to match
        /// "YES". A failed read counts as unsupported, and EXE_ERROR is reported.
        /// </summary>
        public bool VerifyTestConfigurationSupport()
        {
            try
            {
                if ((_currentTask.TestConfigDataState != "1" && _currentTask.TestConfigDataState != "2") ||
                    ComUtilities.Compare(_remoteAgent["SUPPORT_TEST_CONFIG"], "YES"))
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine(string.Format("Exception thrown by remote agent inside get_value(\"SUPPORT_TEST_CONFIG\"), assuming test config is not supported. Exception: {0}", ex));
            }

            Trace.WriteLine("Test configuration is not supported by the testing tool.");

            UpdateStatus(new ComTaskProgress(Progresses.EXE_ERROR, Messages.TestConfigurationNotSupported));

            return false;
        }

        /// <summary>
        /// _isReleased is set first, inside the lock, so no poll can publish once unlocking begins.
        /// Test_set_end is written only when the agent advertises support, compared without regard
        /// to case. IsInUse is reset only when isHostReady is true. A missing HostUnlock is
        /// ignored, and any other error is rethrown while the lock is still held.
        /// </summary>
        private void UnlockTestingTool(bool isHostReady)
        {
            lock (_releaseLock) { 
                _isReleased = true;

                Trace.TraceInformation("Unlocking Testing Tool...");

                if (_remoteAgent["Test_set_end_supported"].ToUpper() == "YES")
                {
                    Trace.WriteLine("Test_set_end_supported equals Yes.");

                    _remoteAgent["Test_set_end"] = "Y";
                }

                if (isHostReady)
                {
                    _remoteAgent["IsInUse"] = "NO";
                }
                //This function was introduced only in later version of QTP\UFT
                try
                {
                    _remoteAgent.HostUnlock(_uniqueLockIdentifier);
                }
                catch (GeneralTestingToolException ex)
                {
                    if (!ComUtilities.IsMissingMethodException(ex.InnerException))
                    {
                        throw;
                    }
                    
                }
            }
        }
          
        /// <summary>
        /// Every value is written as a string under the key the agent reads, with numeric IDs
        /// converted through ToString. The test_set value is built by
        /// ComUtilities.CreateFRecForTestSetContext from the test set path, name and instance ID.
        /// </summary>
        private void SetTestingToolValues() 
        {
            _remoteAgent["IsSSE"] = "Y";
            _remoteAgent["test_type"] = _currentTask.TestType;
            _remoteAgent["sys_user_name"] = _currentTask.SystemUserName;
            _remoteAgent["sys_computer_name"] = _currentTask.SystemComputerName;
            _remoteAgent["TDAPI_host_name"] = _currentTask.ALMServerURL.ToString();
            _remoteAgent["host_name"] = _currentTask.HostName;
            _remoteAgent["pinned_baseline_id"] = _currentTask.PinnedBaseLine;

            _remoteAgent["domain_name"] = _currentTask.ALMDomain;
            _remoteAgent["project_name"] = _currentTask.ALMProject;
            _remoteAgent["database_name"] = _currentTask.ALMDataBaseName;
            _remoteAgent["user_name"] = _currentTask.ALMUserName;
            _remoteAgent["password"] = _currentTask.ALMPassword;
            _remoteAgent["test_set"] = ComUtilities.CreateFRecForTestSetContext(_currentTask.TestSetPath, _currentTask.TestSetName, _currentTask.TestInstanceID);
            _remoteAgent["test_set_id"] = _currentTask.TestSetID.ToString();
            _remoteAgent["tester_name"] = _currentTask.TesterName;
            _remoteAgent["test_path"] = _currentTask.TestPath;
            _remoteAgent["tests_location"] = _currentTask.TestsLocation;
            _remoteAgent["test_id"] = _currentTask.TestID.ToString();
            _remoteAgent["test_instance"] = _currentTask.TestInstance_InstanceID;
            _remoteAgent["testcycle_id_integer"] = _currentTask.TestInstanceID.ToString();
            _remoteAgent["testcycle_id"] = _currentTask.TestInstanceOldID;
            _remoteAgent["test_config_id"] = _currentTask.TestConfigID.ToString();
            _remoteAgent["test_config_data_state"] = _currentTask.TestConfigDataState;
            _remoteAgent["test_name"] = _currentTask.TestName;
            _remoteAgent["tstest_name"] = _currentTask.TestSetName;
            _remoteAgent["runner_result_dir"] = _currentTask.RunResultDir;
            _remoteAgent["responsible"] = _currentTask.Responsible;
            _remoteAgent["plann_status"] = _currentTask.PlanStatus;
            _remoteAgent["subject"] = _currentTask.Subject;
            _remoteAgent["offline_execution_mode"] = _currentTask.OfflineExecution;
            _remoteAgent["is_last_run"] = _currentTask.IsLastRun;
            _remoteAgent["scheduler_version"] = _currentTask.SchedulerVersion;
            _remoteAgent["Test_set_start"] = _currentTask.TestSetStart;
            _remoteAgent["reservation_id"] = _currentTask.ReservationId;
            _remoteAgent["test_exec_configuration"] = _currentTask.TestExecConfiguration;
        }
    }
}
