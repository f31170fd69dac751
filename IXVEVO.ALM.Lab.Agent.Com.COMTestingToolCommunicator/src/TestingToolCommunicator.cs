/*
 * Runs one test task on a legacy remote agent from background threads and reports progress and the
 * end of the run through events. ExecuteTask starts a launching thread that locks the host, waits
 * until it is ready, checks test-configuration support, writes the task's parameters into the
 * agent, calls Run and starts a two-second status poll. StopTask starts a thread that sets the
 * stop flag and waits on the synchronizer before deciding whether to call Stop. Every status,
 * whether polled or built locally, goes through UpdateStatus, which copies it into the shared
 * progress object and raises Progress. On a terminal state UpdateStatus calls EndRun, which
 * unlocks the host, raises RunEnded and disposes the agent.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Runtime.InteropServices;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    public class TestingToolCommunicator : ITestingToolExecutor
    {
        /// <summary>
        /// Used only by ValidateFlowOfRequest to choose which flow rule to check.
        /// </summary>
        private enum ExecutionRequests
        {
            Execute,
            Stop
        }

        //Timer  consts
        private const int RAStatusInvokeInterval = 2000;

        //Consts
        private const string ParamValueNo = "NO";
        /// <summary>
        /// Compared with agent flags such as Test_set_end_supported and SUPPORT_TEST_CONFIG, and
        /// written to IsInUse when the run claims the host.
        /// </summary>
        private const string ParamValueYes = "YES";
        private const string ParamValueY = "Y";
        //Agent logger activity name
        private const string LogActivityName = "COM Executer";
        /// <summary>
        /// IsHostReady on the agent must return exactly this value to end the readiness wait; any
        /// other code counts as not ready.
        /// </summary>
        private const int S_OK = 0;
        /// <summary>
        /// Test-config data states for which the agent must report SUPPORT_TEST_CONFIG as YES; any
        /// other state needs no support check.
        /// </summary>
        private const string OTA_DRU_TEST_DATA_RESOURCE = "1";
        private const string OTA_DRU_TESTCONFIG_DATA_RESOURCE = "2";
        /// <summary>
        /// COM dispatch error for an unknown member name, treated the same as a
        /// MissingMethodException.
        /// </summary>
        private const int DISP_E_UNKNOWNNAME = unchecked((int)0x80020006);
        /// <summary>
        /// COM "class not registered" code, which the constructor turns into
        /// TestingToolNotInstalledException.
        /// </summary>
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        private bool _disposed;

        private ExecutionThreadSynchronizer _executionThreadSynchronizer;
        /// <summary>
        /// Set by the stopping thread and polled by the lock and readiness loops, so they give up
        /// early, and by InitializeRemoteAgent after the parameters are written.
        /// </summary>
        private bool m_stopRunRequestedByServer;
        /// <summary>
        /// True from InitializeNewExecution until EndRun; ValidateFlowOfRequest uses it to reject a
        /// second Execute or a Stop outside a run.
        /// </summary>
        private bool m_executingTask;
        private System.Timers.Timer m_progressTimer;
        /// <summary>
        /// One instance for the communicator's lifetime: UpdateStatus overwrites it with CopyFrom,
        /// and RunEnded takes its RunId and mapped result from it.
        /// </summary>
        private ComTaskProgress m_taskProgress;
        /// <summary>
        /// A new GUID per communicator, so HostLock and HostUnlock use the same identifier.
        /// </summary>
        private string m_uniqueLockIdentifier;
        private ITestTaskInformation m_taskInfo;
        /// <summary>
        /// Recorded by HandleExecutionError, cleared at each new execution, and passed in the
        /// RunResult.
        /// </summary>
        private Exception m_executionException;
        private EventHandler<RunResultEventArgs> m_runEndedEvent;
        private EventHandler<AgentProgressEventArgs> m_progressEvent;
        protected ILegacyRemoteAgent m_remoteAgent;

       

       
        /// <summary>
        /// Example: TestSetPath "Root\A", TestSetName "S1" and TestInstanceID 7 give "{", then
        /// test_set: "Root\A\S1", on the next line testcycle_id: "7", then "}". Each line ends with
        /// CRLF, and the verbatim @"\" adds one backslash between path and name.
        /// </summary>
        private string CreateFRecForTestSetContext()
        {
            return "{\r\ntest_set: \"" + m_taskInfo.TestSetPath + @"\" + m_taskInfo.TestSetName + "\",\r\ntestcycle_id: \"" + m_taskInfo.TestInstanceID + "\"\r\n}\r\n";
        }



        /// <summary>
        /// Only a COMException yields an error code; for any other exception the code stays 0 and
        /// the result is false.
        /// </summary>
        private bool IsComException(Exception exception, out int comErrorCode)
        {
            comErrorCode = 0;
            if (exception is COMException)
            {
                comErrorCode = ((COMException) exception).ErrorCode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the agent lacks the called member, reported either as a .NET
        /// MissingMethodException or as a COM DISP_E_UNKNOWNNAME.
        /// </summary>
        private bool IsMissingMethodException(Exception exception)
        {
            int comErrorCode;
            return (exception is MissingMethodException) || (IsComException(exception, out comErrorCode) && comErrorCode == DISP_E_UNKNOWNNAME);
        }

        /// <summary>
        /// Writes the set-end flags and clears IsInUse only when the agent reports
        /// Test_set_end_supported as YES, then releases the host lock; an agent with no HostUnlock
        /// member is tolerated.
        /// </summary>
        private void UnlockTestingTool()
        {
            Trace.TraceInformation("Unlocking Testing Tool...");
            try
            {
                //test report "set end" caption
                if (m_remoteAgent["Test_set_end_supported"] == ParamValueYes)
                {
                    m_remoteAgent["Test_set_end"] = ParamValueY;
                    m_remoteAgent["IsInUse"] = ParamValueNo;
                }

                m_remoteAgent.HostUnlock(m_uniqueLockIdentifier);
            }
            catch (GeneralTestingToolException exception)
            {
                if (IsMissingMethodException(exception.InnerException))
                {
                    //HostUnlock() does not exist in backward compatible version of agent (QC9.x) so we catch this exception
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Each failed attempt checks for a stop request, reports WaitingForHostToBeReady,
        /// decrements the count and sleeps. With a count of 3: attempts 1 and 2 fail and sleep,
        /// attempt 3 fails and the count reaches 0, so there are three attempts and two sleeps. The
        /// test is for exactly zero, so a starting count of 0 or less retries until the lock
        /// succeeds or a stop arrives.
        /// </summary>
        private bool LockTestingTool(out string failureMessage)
        {
            int accessRetries = Constants.RetriesOnTestingToolLocked;//about 2.5 minutes
            failureMessage = "";
            Trace.TraceInformation("Locking Testing Tool...");
            while (!DoLockTestingTool())
            {
                if (m_stopRunRequestedByServer)
                {
                    return false;
                }

                Trace.TraceWarning("Host is locked, waiting...");
                UpdateStatus(new ComTaskProgress(Progresses.WaitingForHostToBeReady, "The host is locked by another test. Waiting..."));

                accessRetries--;
                if (accessRetries == 0)
                {
                    failureMessage = "The host is locked by another test.";
                    return false;
                }
                Thread.Sleep(Constants.TimeoutOnTestingToolLocked);
            }
            return true;
        }

        /// <summary>
        /// Returns true when the agent has no HostLock member, so such agents run without locking.
        /// </summary>
        private bool DoLockTestingTool()
        {
            try
            {
                return m_remoteAgent.HostLock(m_uniqueLockIdentifier);
            }
            catch (GeneralTestingToolException exception)
            {
                if (IsMissingMethodException(exception.InnerException))
                {
                    //HostLock() does not exist in backward compatible version of agent (QC9.x) so we catch this exception
                    return true;
                }
                throw;
            }
        }

        /// <summary>
        /// Ordinal-free, case-insensitive invariant comparison; two nulls compare equal and null
        /// never equals a non-null string.
        /// </summary>
        private bool Compare(string str1, string str2)
        {
            return string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Passes when the data state is neither "1" nor "2", or when the agent reports
        /// SUPPORT_TEST_CONFIG as YES in any case. An exception while reading the flag is logged
        /// and counted as not supported.
        /// </summary>
        private bool VerifyTestConfigurationSupport(out string failureMessage)
        {
            failureMessage = "";
            try
            {
                if ((m_taskInfo.TestConfigDataState != OTA_DRU_TEST_DATA_RESOURCE && m_taskInfo.TestConfigDataState != OTA_DRU_TESTCONFIG_DATA_RESOURCE) || (Compare(m_remoteAgent["SUPPORT_TEST_CONFIG"], ParamValueYes)))
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine($"Exeption thrown by remote agent inside get_value(\"SUPPORT_TEST_CONFIG\"), assuming test config is not supported. Exception: {exception}");
            }
            failureMessage = "Test configuration is not supported by the testing tool.";
            return false;
        }

        /// <summary>
        /// Same retry scheme as LockTestingTool, but it reports TestingToolIsBusy with the agent's
        /// own status text, and the final failure message includes the last status received.
        /// </summary>
        private bool IsHostReady(out string failureMessage)
        {
            string status = "";
            failureMessage = "";
            int accessRetries = Constants.RetriesOnTestingToolNotReady;//about 2.5 minutes
            Trace.TraceInformation("Checking if Testing Tool is ready...");
            while (m_remoteAgent.IsHostReady(out status) != S_OK)
            {
                if (m_stopRunRequestedByServer)
                {
                    return false;
                }

                Trace.TraceWarning("Host is not ready, waiting...");
                UpdateStatus(new ComTaskProgress(Progresses.TestingToolIsBusy, status));

                accessRetries--;
                if (accessRetries == 0)
                {
                    failureMessage = $"Host is not ready: {status}";
                    return false;
                }
                Thread.Sleep(Constants.TimeoutOnTestingToolNotReady);
            }
            return true;
        }

        /// <summary>
        /// The lock is taken first. If it succeeds but a later check fails, the host is unlocked
        /// again; if locking fails there is nothing to release. failureMessage comes from whichever
        /// step failed last.
        /// </summary>
        private bool CanStartRun(out string failureMessage)
        {
            failureMessage = "";
            if (LockTestingTool(out failureMessage))
            {
                if (IsHostReady(out failureMessage) &&
                   VerifyTestConfigurationSupport(out failureMessage))
                {
                    return true;
                }

                //unlock if any of the conditions is false
                UnlockTestingTool();
            }
            return false;
        }

        /// <summary>
        /// Reports RunStarted before locking. After the parameters are written it returns false if
        /// a stop arrived meanwhile; the launch thread then reports TaskCanceled, which ends the
        /// run and unlocks the host.
        /// </summary>
        private bool InitializeRemoteAgent(out string failureMessage)
        {
            failureMessage = "";

            UpdateStatus(new ComTaskProgress(Progresses.RunStarted, "Initializing..."));
            if (CanStartRun(out failureMessage))
            {
                // Marked before the parameters are written; UnlockTestingTool resets it only when
                // the agent supports Test_set_end.
                m_remoteAgent["IsInUse"] = ParamValueYes;

                SetTestingToolValues();

                return !m_stopRunRequestedByServer;
            }
            return false;
        }

        /// <summary>
        /// Copies the task information into the agent's named parameters, converting numeric ids
        /// and the server URL with ToString.
        /// </summary>
        private void SetTestingToolValues()
        {
            m_remoteAgent["test_type"] = m_taskInfo.TestType;
            m_remoteAgent["sys_user_name"] = m_taskInfo.SystemUserName;
            m_remoteAgent["sys_computer_name"] = m_taskInfo.SystemComputerName;
            m_remoteAgent["TDAPI_host_name"] = m_taskInfo.ALMServerURL.ToString();
            m_remoteAgent["host_name"] = m_taskInfo.HostName;

            m_remoteAgent["pinned_baseline_id"] = m_taskInfo.PinnedBaseLine;
            m_remoteAgent["domain_name"] = m_taskInfo.ALMDomain;

            m_remoteAgent["project_name"] = m_taskInfo.ALMProject;
            m_remoteAgent["database_name"] = m_taskInfo.ALMDataBaseName;
            m_remoteAgent["user_name"] = m_taskInfo.ALMUserName;
            m_remoteAgent["password"] = m_taskInfo.ALMPassword;
            m_remoteAgent["test_set"] = CreateFRecForTestSetContext();
            m_remoteAgent["test_set_id"] = m_taskInfo.TestSetID.ToString();
            m_remoteAgent["tester_name"] = m_taskInfo.TesterName;

            m_remoteAgent["test_path"] = m_taskInfo.TestPath;
            m_remoteAgent["tests_location"] = m_taskInfo.TestsLocation;
            m_remoteAgent["test_id"] = m_taskInfo.TestID.ToString();
            m_remoteAgent["test_instance"] = m_taskInfo.TestInstance_InstanceID;
            
            // The instance id is sent twice: as the integer-based value here and as the
            // older-format id under testcycle_id.
            m_remoteAgent["testcycle_id_integer"] = m_taskInfo.TestInstanceID.ToString();
            m_remoteAgent["testcycle_id"] = m_taskInfo.TestInstanceOldID;
            m_remoteAgent["test_config_id"] = m_taskInfo.TestConfigID.ToString();
            m_remoteAgent["test_config_data_state"] = m_taskInfo.TestConfigDataState;

            m_remoteAgent["test_name"] = m_taskInfo.TestName;
            m_remoteAgent["tstest_name"] = m_taskInfo.TestSetName;
            m_remoteAgent["runner_result_dir"] = m_taskInfo.RunResultDir;

            m_remoteAgent["responsible"] = m_taskInfo.Responsible;
            m_remoteAgent["plann_status"] = m_taskInfo.PlanStatus;
            m_remoteAgent["subject"] = m_taskInfo.Subject;
            m_remoteAgent["offline_execution_mode"] = m_taskInfo.OfflineExecution;
            m_remoteAgent["is_last_run"] = m_taskInfo.IsLastRun;
            m_remoteAgent["scheduler_version"] = m_taskInfo.SchedulerVersion;
            m_remoteAgent["Test_set_start"] = m_taskInfo.TestSetStart;
            m_remoteAgent["reservation_id"] = m_taskInfo.ReservationId;
        }

        /// <summary>
        /// The System.Timers.Timer repeats every 2000 ms and raises Elapsed on pool threads; the
        /// handler is attached right after enabling.
        /// </summary>
        private void StartProgressListener()
        {
            m_progressTimer = new System.Timers.Timer(RAStatusInvokeInterval);
            m_progressTimer.Enabled = true;
            m_progressTimer.Elapsed += ProgressTimer;
        }

        /// <summary>
        /// Only stops the timer; disposing it is left to Cleaup.
        /// </summary>
        private void StopProgressListener()
        {
            if (m_progressTimer != null)
            {
                m_progressTimer.Enabled = false;
                m_progressTimer.Stop();
            }
        }

        /// <summary>
        /// lock(this) serializes polls, since Elapsed can fire again while a slow ExecutionStatus
        /// call is still running. The null check covers ticks that arrive after Cleaup has released
        /// the agent.
        /// </summary>
        private void ProgressTimer(object sender, EventArgs e)
        {
            lock (this)
            {
                if (m_remoteAgent != null)
                {
                    var taskProgress = m_remoteAgent.ExecutionStatus;
                    UpdateStatus(taskProgress);
                }
                else
                {
                    Trace.TraceWarning("Cannot get status, remote agent is not available.");
                }
            }
        }

        /// <summary>
        /// An empty status, or one the != operator finds equal to the stored one, is ignored.
        /// Otherwise it is copied into the shared instance, Progress is raised, and a terminal
        /// state ends the run on the calling thread.
        /// </summary>
        private void UpdateStatus(ComTaskProgress taskProgress)
        {
            Trace.TraceInformation("Status: {0} | {1} | Run ID = {2}", taskProgress.Progress, taskProgress.ProgressDescription, taskProgress.RunId);
            if (!taskProgress.IsEmpty() && m_taskProgress != taskProgress)
            {
                m_taskProgress.CopyFrom(taskProgress);
                RaiseProgressEvent();

                if (GetRunFinishedByProgress(taskProgress.Progress))
                {
                    EndRun();
                }
            }
        }

        /// <summary>
        /// The event arguments are built from the shared progress object, not from the status that
        /// was passed in.
        /// </summary>
        private void RaiseProgressEvent()
        {
            if (m_progressEvent != null)
            {
                var progressEventArgs = new AgentProgressEventArgs(TestExecutionItemProgressInfo.CreateTestProgressInfoFromTaskProgress(m_taskProgress), m_taskProgress);
                m_progressEvent(this, progressEventArgs);
            }
        }

        /// <summary>
        /// The RunResult carries an empty first argument, the RunId from the current progress, the
        /// mapped result and any recorded exception.
        /// </summary>
        private void RaiseRunEndedEvent()
        {
            Trace.WriteLine("Raising RunEnded event.");
            if (m_runEndedEvent != null)
            {
                var run = new RunResult(string.Empty, m_taskProgress.RunId, ExecutionResultFromCurrentProgress(), m_executionException);
                var eventArgs = new RunResultEventArgs(run);
                m_runEndedEvent(this, eventArgs);
            }
        }

        /// <summary>
        /// TaskCanceled maps to Failed, UserStopped and TaskAborted to Stopped, and any other
        /// state, including RunError and ExecutionTimeOut, to Succeeded; the error travels separately
        /// as the RunResult exception.
        /// </summary>
        private Results ExecutionResultFromCurrentProgress()
        {
            switch (m_taskProgress.Progress)
            {
                case Progresses.TaskCanceled:
                    return Results.Failed;
                case Progresses.UserStopped:
                case Progresses.TaskAborted:
                    return Results.Stopped;
                default:
                    return Results.Succeeded;
            }
        }

        /// <summary>
        /// The exception is stored before UpdateStatus because RunError is terminal, so EndRun
        /// raises RunEnded within this call and must already see it.
        /// </summary>
        private void HandleExecutionError(Exception exception)
        {
            m_executionException = exception;
            Trace.TraceError("Execution Error: {0}:", exception);
            UpdateStatus(new ComTaskProgress(Progresses.RunError, exception.Message));
        }

        /// <summary>
        /// TaskAborted is not terminal here, even though ExecutionResultFromCurrentProgress maps it
        /// to Stopped.
        /// </summary>
        private bool GetRunFinishedByProgress(Progresses progress)
        {
            if (progress == Progresses.RunFinished
               || progress == Progresses.UserStopped
               || progress == Progresses.RunError
               || progress == Progresses.TaskCanceled
               || progress == Progresses.ExecutionTimeOut)
                return true;
            return false;
        }

        /// <summary>
        /// The poll stops before unlocking so no tick reports status during teardown. The finally
        /// block clears the executing flag, raises RunEnded and releases resources even when
        /// unlocking throws; RunEnded fires before Cleaup disposes the agent.
        /// </summary>
        private void EndRun()
        {
            Trace.TraceInformation("Ending task...");
            try
            {
                StopProgressListener();
                UnlockTestingTool();
            }
            catch (Exception exception)
            {
                Trace.TraceError("Error inside EndRun():{0}", exception);
            }
            finally
            {
                m_executingTask = false;
                RaiseRunEndedEvent();
                Cleaup();
            }
        }

        /// <summary>
        /// Guarded by the agent reference, so a second call, such as Dispose after EndRun, does
        /// nothing. The synchronizer is nulled here, which is why the launch thread checks it for
        /// null before calling Set.
        /// </summary>
        private void Cleaup()
        {
            if (m_remoteAgent != null)
            {
                m_remoteAgent.Dispose();
                if (m_progressTimer != null)
                {
                    m_progressTimer.Dispose();
                    m_progressTimer = null;
                }

                _executionThreadSynchronizer.Close();
                _executionThreadSynchronizer = null;
                m_remoteAgent = null;
            }
        }

        /// <summary>
        /// The testing tool is addressed by its GUID in string form; a "class not registered" COM
        /// error becomes TestingToolNotInstalledException, and other COM errors propagate
        /// unchanged.
        /// </summary>
        public TestingToolCommunicator(Guid testingToolGuid)
        {
            try
            {
                LoggerProvider.StartListener();
                m_taskProgress = new ComTaskProgress();
                m_remoteAgent = new LegacyRemoteAgentWrapper(testingToolGuid.ToString());

                m_uniqueLockIdentifier = Guid.NewGuid().ToString();
                _executionThreadSynchronizer = new ExecutionThreadSynchronizer();
            }
            catch (COMException exception)
            {
                if (exception.ErrorCode == REGDB_E_CLASSNOTREG)
                {
                    throw new TestingToolNotInstalledException(exception.Message, exception);
                }
                throw;
            }
        }

        /// <summary>
        /// Resets per-run state, so a stop or error from an earlier run does not carry over.
        /// </summary>
        private void InitializeNewExecution()
        {
            m_executingTask = true;
            m_executionException = null;
            m_stopRunRequestedByServer = false;
        }

        /// <summary>
        /// initialized becomes true only after Run succeeds and the poll starts. The finally block
        /// passes it to the synchronizer so a waiting stop thread knows whether Stop must be sent.
        /// A failure here ends the run through HandleExecutionError, and that can already have
        /// cleared the synchronizer.
        /// </summary>
        private void RunLaunchingThreadEntryPoint()
        {
            var initialized = false;
            LoggerProvider.Logger.ActivityNameForCurrentThread = LogActivityName;
            try
            {
                InitializeNewExecution();
                string failureMessage;
                if (InitializeRemoteAgent(out failureMessage))
                {
                    Trace.TraceInformation("Starting run on testing tool.");
                    m_remoteAgent.Run();
                    StartProgressListener();
                    initialized = true;
                }
                else if (m_stopRunRequestedByServer)
                {
                    UpdateStatus(new ComTaskProgress(Progresses.TaskCanceled, string.Empty));
                }
                else
                {
                    HandleExecutionError(new Exception(failureMessage));
                }
            }
            catch (Exception ex)
            {
                HandleExecutionError(ex);
            }
            finally
            {
                if (_executionThreadSynchronizer != null)
                {
                    _executionThreadSynchronizer.Set(initialized);
                }
                Trace.WriteLine("Terminating launch thread...");
            }
        }

        /// <summary>
        /// The flag is set before waiting so the launch loops can see it and return; the result of
        /// Wait decides whether Stop is sent to the agent.
        /// </summary>
        private bool SyncForTaskStopping()
        {
            m_stopRunRequestedByServer = true;
            return _executionThreadSynchronizer.Wait();
        }

        /// <summary>
        /// Runs on its own thread so StopTask returns while this thread waits for the launch to
        /// finish; any error goes through HandleExecutionError.
        /// </summary>
        private void RunStoppingThreadEntryPoint()
        {
            try
            {
                LoggerProvider.Logger.ActivityNameForCurrentThread = LogActivityName;
                Trace.TraceInformation("Waiting to call stop...");
                var shouldCallStop = SyncForTaskStopping();
                if (shouldCallStop)
                {
                    Trace.TraceInformation("Sending stop to testing tool...");
                    m_remoteAgent.Stop();
                }
                else
                {
                    Trace.TraceInformation("Test wasn't started in testing tool.");
                }
            }
            catch (Exception exception)
            {
                HandleExecutionError(exception);
            }
        }

        /// <summary>
        /// Execute is rejected while a run is executing. Stop is rejected when no run is executing
        /// or a stop was already requested, so a repeated StopTask throws.
        /// </summary>
        private void ValidateFlowOfRequest(ExecutionRequests request)
        {
            if (request == ExecutionRequests.Execute && m_executingTask)
            {
                Trace.TraceWarning("ExecuteTask was called during execution.");
                throw new WrongFlowException("ExecuteTask was called during execution.");
            }

            if (request == ExecutionRequests.Stop)
            {
                if (m_stopRunRequestedByServer || !m_executingTask)
                {
                    Trace.TraceWarning("StopTask was called out of execution.");
                    throw new WrongFlowException("StopTask was called out of execution.");
                }
            }
        }

        /// <summary>
        /// Validation sits outside the try, so WrongFlowException reaches the caller; a failed cast
        /// or thread start is reported as an execution error instead. The method returns as soon as
        /// the launch thread starts.
        /// </summary>
        public void ExecuteTask(ITaskInformation taskInformation)
        {
            ValidateFlowOfRequest(ExecutionRequests.Execute);
            try
            {
                m_taskInfo = (ITestTaskInformation)taskInformation;
                var launchingThread = new Thread(RunLaunchingThreadEntryPoint);
                launchingThread.Start();
            }
            catch (Exception exception)
            {
                HandleExecutionError(exception);
            }
        }

        public void AbortTask()
        {
        }

        public void StopTask()
        {
            Trace.TraceInformation("Stop requested by execution manager.");
            ValidateFlowOfRequest(ExecutionRequests.Stop);
            try
            {
                var stoppingThread = new Thread(RunStoppingThreadEntryPoint);
                stoppingThread.Start();
            }
            catch (Exception exception)
            {
                HandleExecutionError(exception);
            }
        }

        public bool ConnectToTestingTool(out string message)
        {
            throw new NotImplementedException();
        }

        public void DisconnectFromTestingTool(bool closeTetingToolProcess)
        {
            throw new NotImplementedException();
        }

        public event EventHandler<RunResultEventArgs> RunEnded
        {
            add { m_runEndedEvent += value; }
            remove { m_runEndedEvent -= value; }
        }

        public event EventHandler<AgentProgressEventArgs> Progress
        {
            add { m_progressEvent += value; }
            remove { m_progressEvent -= value; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources only on explicit disposal, and only once; later calls find _disposed
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Cleaup();
                }
                _disposed = true;
            }
        }

        public event EventHandler<AgentProgressEventArgs> RunStarted;
    }
}
