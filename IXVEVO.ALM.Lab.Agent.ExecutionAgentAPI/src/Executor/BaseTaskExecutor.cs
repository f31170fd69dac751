using System;
using System.Linq;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor.Activities;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using System.ComponentModel;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using System.Diagnostics;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Runtime;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages; 
using AlmEvents = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor
{
	/// <summary>
	/// This abstract class implements base executor operations 
	/// The derived class will have to implement the abstract methods 
	/// </summary>
	public abstract class BaseTaskExecutor : ITestingToolExecutor, IDisposable
    {
        #region Constants

        const string ReleaseActivityName = "ReleaseActivity";
        const string RunActivityName = "RunActivity";
        const string ReserveActivityName = "ReserveActivity";

        #endregion

        #region PrivateFields

        AsyncChainActivity _executionChain;

		event EventHandler<AgentProgressEventArgs> _executionAgentTaskProgress;

        event EventHandler<RunResultEventArgs> _executionAgentRunEnded;

        event EventHandler<AgentProgressEventArgs> _executionAgentRunStarted;

        event EventHandler<RunResultEventArgs> _baseExecutorRunEnded;

        IContext _activationContext;

        BackgroundWorker _stopThread;

        bool _isRunEnded;

        RunResultEventArgs _runResultEventArgs = new RunResultEventArgs(RunResult.Empty);

        object _runId = -1;

        IExecutionModeEventLocker ExecutionModeLocker { get; set; }

        bool _disposed;

        bool _isTaskExecuting;

        bool _isStopedRequested;

        RunActivity _runActivity;

        bool _isRunStartedSent;

        private readonly object _runEndedLock = new object();

        private readonly object _abortLock = new object();

        bool _isErrorState;

        bool _isRunFinalized;

        bool _isAbortRequested;

        #endregion
 
        #region API Implementation

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseTaskExecutor(IExecutionModeEventLocker executionModeLocker)
        {
            this.ExecutionModeLocker = executionModeLocker;

	    }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// This method is called when release of the testing tool is required
        /// </summary>
        /// <remarks>This method is thread safe</remarks>
        protected abstract void Release();

        /// <summary>
        /// This method is called when reserve of the testing tool is required
        /// </summary>
        /// <param name="message">The message returned in reserve flow</param>
        /// <returns>True</returns>
        /// <remarks>This method is thread safe</remarks>
        protected abstract bool Reserve(out string message);

        /// <summary>
        /// The method will be called to send additional information after a successful call to reserve and before executing run
        /// </summary>
        protected abstract void SendAdditionalInformation();

        /// <summary>
        /// This method is called when stopping the task during execution
        /// </summary>
        /// <exception cref="StopFailedException">Thrown when Stop fails</exception>
        protected abstract void Stop();

        /// <summary>
        /// This method is called when aborting the task during execution
        /// </summary>
        /// <exception cref="AbortFailedException">Thrown when Abort fails</exception>
        protected abstract void Abort();

        /// <summary>
        /// This method is called when running the task 
        /// </summary>
        /// <exception cref="RunFailedException">Thrown when Run fails</exception>
        protected abstract void Run();
        #endregion

        #region Protected Members

        /// <summary>
        /// This method works within the boundries of the BaseTaskExecutor level and raise an event if necessary
        /// All derived classes should call this method before Task started actions
        /// </summary>
        /// <param name="sender">Sender of the event, usually this</param>
        /// <param name="progressEventArgs">The progress event that was raised</param>
		protected void RaiseTaskStartedInBaseTaskExecutor(object sender, AgentProgressEventArgs progressEventArgs)
		{
            lock (_runEndedLock)
            {
                // The run id is refreshed from every event that carries one, even after
                // finalization. Later RunResults therefore report the latest id the tool sent,
                // which starts at -1.
                if (progressEventArgs.TaskProgress != null)
                {
                    this.RunId = progressEventArgs.TaskProgress.RunId;
                }

                // Start notifications that arrive after finalization are dropped, so the manager
                // never sees a start after the end.
                if (!_isRunFinalized)
                {
                    Trace.WriteLine(string.Format("Raising task started with id - {0} ", this.RunId));

                    _isRunStartedSent = true;

                    SendExecutionItemStarted(progressEventArgs, sender);
                } 
            }
		}

		/// <summary>
		/// This method works within the boundries of the BaseTaskExecutor level and raise an event if necessary
        /// All derived classes should call this method before Task progress actions
		/// </summary>
		/// <param name="sender">Sender of the event, usually this</param>
		/// <param name="progressEventArgs">The progress event that was raised</param>
        protected void RaiseTaskProgressInBaseExecutor(object sender, AgentProgressEventArgs progressEventArgs)
		{
            lock (_runEndedLock)
            {
                var taskProgress = progressEventArgs.TaskProgress;
                if (taskProgress != null)
                {
                    this.RunId = taskProgress.RunId;
                }

                if (!_isRunFinalized)
                {
                    if (taskProgress == null)
                    {
                        // Handlers never receive a null TaskProgress. The default progress is
                        // filled in before forwarding, and SendExecutionItemProgress reads its
                        // fields.
                        progressEventArgs.TaskProgress = AgentTaskProgress.DefaultTaskProgress;
                    }

                    SendExecutionItemProgress(progressEventArgs, sender);
                } 
            }
		}

        /// <summary>
		/// This method works within the boundries of the BaseTaskExecutor level and raise an event if necessary
        /// All derived classes should call this method before Task Ended actions or whenever the task has ended
		/// </summary>
		/// <param name="sender">Sender of the event, usually this</param>
		/// <param name="runResultEventArgs">The run result that was raised</param>
        protected void RaiseRunEndedInBaseExecutor(object sender, RunResultEventArgs runResultEventArgs)
        {
            try
            {
                if (_baseExecutorRunEnded != null)
                {
                    _baseExecutorRunEnded(sender, runResultEventArgs);
                }
            }
            catch (Exception exception)
            {
				// A failing handler must not break the derived class's run-ended path, so the
				// exception is only logged.
				Trace.TraceError("An error occurred in ExecutionAgentRunEnded event Exception {0}", exception);
            }
        }
        #endregion

        #region Protected Virtual Members

        protected virtual bool IsFinalizeRunNeeded(RunResultEventArgs runResultEventArgs)
        {
            // Finalizing directly is needed only when the chain will not raise EndExecute: after
            // an initialization error, a cancel, a chain error, or an abort. On a normal success,
            // OnChainEndExecute finalizes instead.
            if (_isErrorState || (_executionChain != null && (_executionChain.Canceled || _executionChain.State.Equals(ActivityState.Error) ||
                runResultEventArgs.Result.RunResultStatus == Events.Results.Aborted)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method clean the executor after executing a task
        /// </summary>
        protected virtual void CleanExecutorAfterExecutingTask()
        {
            // The chain is shut down and references are cleared, so a later OnRunEnded or
            // OnStopCompleted sees a null chain and takes its null-chain branches.
            ClearCahin();

            if (_stopThread != null)
            {
                _stopThread.Dispose();
            }
        }

        /// <summary>
        /// This method is called right before executing the run
        /// </summary>
        protected virtual void InitializeExecutorBeforeExecutingTask(ITaskInformation taskInformation)
        {
            try
            {
                using (new ActivationScope())
                {
					Trace.WriteLine("Creating chain for BaseTaskExecutor");

                    _executionChain = new AsyncChainActivity("Task Executor chain");

                    _runActivity = new RunActivity(Run, Stop, RunActivityName);

                    // The reserve and release steps exist only for test items. Other item kinds
                    // run SendAdditionalInformation and Run alone. The order must stay reserve,
                    // additional information, run, release.
                    if (IsExecutionItemTest)
                    {
                        _executionChain.Add(new ReserveActivity(Reserve, Release, ReserveActivityName));
                    }

                    // Release is passed here too, so the reserved testing tool is released if the
                    // chain is canceled while additional information is being sent.
                    _executionChain.Add(new SendAdditionalInformationActivity(SendAdditionalInformation, Release));

                    _executionChain.Add(_runActivity);

                    if (IsExecutionItemTest)
                    {
                        _executionChain.Add(new ReleaseActivity(Release, ReleaseActivityName));
                    }

                    //Global variable, will be used to register events
                    _activationContext = ActivationEnvironment.CurrentContext;
                }

                // Flags are cleared again after the chain is built. RegisterEvents
                // throws if the chain is null.
                ClearFlags();
                RegisterEvents();
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occurred while initializing BaseTaskExecutor Exception {0}", exception);
                throw new InitTestingToolException("An error occurred while initializing BaseTaskExecutor", exception);
            }
        }

        protected virtual bool IsExecutionItemTest
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Private members

        object RunId
        {
            get
            {
                return _runId;
            }

            set
            {
                _runId = value;
            }
        }

        /// <summary>
        /// Checks if release is needed - abort request and Disposed of executor considered release is needed.
        /// </summary>
        bool IsReleaseNeeded
        {
            get
            {
                // An abort request skips release entirely, because Abort has already been sent to
                // the derived class.
                if (_isAbortRequested)
                {
                    return false;
                }

                //If chain has cancled and not aborted release is needed.
                if (_executionChain != null)
                {
                    RunActivity runActivty = _executionChain.Get(RunActivityName) as RunActivity;

                    // A canceled chain whose run activity was not itself canceled returns no
                    // release here, even though the chain is canceled.
                    if (_executionChain.Canceled && runActivty != null &&
                        !runActivty.State.Equals(ActivityState.Canceled))
                    {
                        return false;
                    }

                    if (_executionChain.Canceled || _executionChain.State.Equals(ActivityState.Error))
                    {
                        return true;
                    }
                }

                //For exceptions release is needed
                if (_isErrorState)
                {
                    return true;
                }

                return false;
            }
        }

        event EventHandler<RunResultEventArgs> BaseExectorRunEnded
        {
            add
            {
                _baseExecutorRunEnded += value;
            }
            remove
            {
                _baseExecutorRunEnded -= value;
            }
        }


        /// <summary>
        /// Send run started Notification
        /// </summary>
        /// <param name="progressEventArgs">The progress event</param>
        void SendExecutionItemStarted(AgentProgressEventArgs progressEventArgs, object sender)
        {
            try
            {
                var handler = _executionAgentRunStarted;
                if (handler != null)
                {
                    handler(sender, progressEventArgs);
                }
            }
            catch (Exception exception)
            {
				Trace.TraceError("An error occurred in ExecutionAgentRunStarted event Exception {0}", exception);
            }
        }

        void SendExecutionItemProgress(AgentProgressEventArgs progressEventArgs, object sender)
        {
            try
            {
                var handler = _executionAgentTaskProgress;
                if (handler != null)
                {
					Trace.TraceInformation("Triggering Task progress event to execution manager. Progress state - {0} Description -{1}",
						progressEventArgs.TaskProgress.Progress, progressEventArgs.TaskProgress.ProgressDescription);
                    handler(sender, progressEventArgs);
                }
            }
            catch (Exception exception)
            {
                // ActionFailureException is matched by type name and rethrown, so it reaches the
                // caller. All other handler exceptions are logged and swallowed.
                if (exception.GetType().Name.Equals("ActionFailureException"))
                {
                    throw;
                }

				Trace.TraceError("An error occurred in ExecutionAgentTaskProgress event Exception {0}", exception);
            }
        }

        void ClearCahin()
		{
            if (_runActivity != null)
            {
                _runActivity.Dispose();
                _runActivity = null;
            }

            if (_executionChain != null)
            {
                // The run activity is disposed before the chain is shut down, and both references
                // are set to null, so calling this a second time (for example from Dispose) does
                // nothing.
                _executionChain.Shutdown();
                _executionChain = null;
            }
		}

        void InitStopThread()
        {
            _stopThread = new BackgroundWorker();
            _stopThread.WorkerReportsProgress = true;
            _stopThread.DoWork += new DoWorkEventHandler(StopThreadDoWork);
            _stopThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnStopCompleted);
        }

        void OnStopCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                LoggerProvider.Logger.EnterFunction();

                // A failure while canceling the chain ends the run as NotCompleted with
                // CanNotStopException, and skips the Stopped result.
                if (e.Error != null)
                {
                    CanNotStopException canNotStopException = new CanNotStopException("Failed to stop testing tool", e.Error);
                    Trace.TraceError("An error occurred while stopping because {0}", canNotStopException);
                    this.OnRunEnded(this, new RunResultEventArgs(new RunResult(AgentMessages.CannotStopTestingTool, this.RunId, AlmEvents.Results.NotCompleted, canNotStopException)));
                    return;
                }

                if (_executionChain != null)
                {
                    RunActivity runActivty = _executionChain.Get(RunActivityName) as RunActivity;

                    // If the run activity was not itself canceled, the testing tool will not
                    // send its own run ended. A Stopped result is raised here so the manager still
                    // gets an end.
                    if (runActivty != null && !runActivty.State.Equals(ActivityState.Canceled))
                    {
                        Trace.WriteLine("Run ended will not be sent from the testing tool - calling run ended");
                        this.OnRunEnded(this, new RunResultEventArgs(new RunResult(AgentMessages.TestRunStopped, this.RunId, AlmEvents.Results.Stopped)));
                    }
                }
                else
                {
                    Trace.WriteLine("Run ended will not be sent from the testing tool - calling run ended");
                    this.OnRunEnded(this, new RunResultEventArgs(new RunResult(AgentMessages.TestRunStopped, this.RunId, AlmEvents.Results.Stopped)));
                }
            }
            catch (Exception exception)
            {
                Trace.TraceError("Error during stop operation. RunEnded may not be called. {0}", exception);
            }
            finally
            {
                LoggerProvider.Logger.ExitFunction();
            }
        }

        void StopThreadDoWork(object sender, DoWorkEventArgs e)
        {
            LoggerProvider.Logger.ActivityNameForCurrentThread = "StopThreadDoWork";
            Trace.WriteLine("StopThreadDoWork");
            if (_executionChain != null)
            {
                // Cancel runs on the worker thread. Any exception it throws reaches
                // OnStopCompleted as e.Error.
                _executionChain.Cancel();
            }
        }

		void RegisterEvents()
		{
			if (_executionChain == null)
			{
				throw new InitCommunicationException("Chain is not valid - Can't initialize executor");
			}

			_executionChain.ExecuteError += new ErrorEventHandler(OnChainExecuteError);
			_executionChain.EndExecute += new EventHandler(OnChainEndExecute);
            _executionChain.BeginExecute += new EventHandler(OnChainBeginExecute);
			// OnRunEnded is hooked to the base run-ended event, so derived classes reporting the
			// end through RaiseRunEndedInBaseExecutor go through the same single-run-ended logic.
			BaseExectorRunEnded += new EventHandler<RunResultEventArgs>(OnRunEnded);
		    _activationContext.StatusMap.ActivityUpdate += new ActivityUpdateEventHandler(OnActivityUpdate);
		}

		void OnChainBeginExecute(object sender, EventArgs e)
		{
			LoggerProvider.Logger.ActivityNameForCurrentThread =  "Base Task Executor Chain";
		}

        void OnActivityUpdate(object sender, ActivityUpdateEventArgs e)
        {
            if (e != null )
            {
                if ((e.Data) is AgentProgressEventArgs)
                {
                    // Progress published by activities through the status map is routed through
                    // the same finalization check as progress from derived classes.
                    RaiseTaskProgressInBaseExecutor(this, e.Data as AgentProgressEventArgs);
                }
            }
        }

        void UnRegisterEvents()
		{
            try
            {
                if (_executionChain != null)
                {
                    _executionChain.ExecuteError -= new ErrorEventHandler(OnChainExecuteError);
                    _executionChain.EndExecute -= new EventHandler(OnChainEndExecute);
                    _executionChain.BeginExecute -= new EventHandler(OnChainBeginExecute);
                }

                BaseExectorRunEnded -= new EventHandler<RunResultEventArgs>(OnRunEnded);
                // Exceptions while unhooking are logged and not rethrown, so finalization carries
                // on and still releases the lock and raises RunEnded.
                _activationContext.StatusMap.ActivityUpdate -= new ActivityUpdateEventHandler(OnActivityUpdate);
            }
            catch (Exception exception)
            {
                Trace.WriteLine(string.Format("Failed to UnRegisterEvents in BaseTaskExecutor Exception {0}", exception));
            }
		}
        /// <summary>
        /// If needed raises run ended (if isErrorState is true) and release functionality.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="runResultEventArgs"></param>
        void OnRunEnded(object sender, RunResultEventArgs runResultEventArgs)
        {
            // Both the chain error path and the abort or stop paths can reach here, possibly on
            // different threads. The lock and _isRunEnded make sure only the first result is
            // recorded and only the first caller tries to release the testing tool. Later calls
            // just log a warning.
            lock (_runEndedLock)
            {
                if (!_isRunEnded)
                {
                    Trace.TraceInformation("Begin Run Ended event in Base Executor:  Run Id - {0} , Run Result - {1}, Description {2}", 
                        runResultEventArgs.Result.RunId, runResultEventArgs.Result.RunResultStatus, runResultEventArgs.Result.ResultDesciption);

                    _isRunEnded = true;
                    _runResultEventArgs = runResultEventArgs;

                    if (IsExecutionItemTest)
                    {
                        if (IsReleaseNeeded)
                        {
                            try
                            {
                                CallRelease();
                            }
                            catch (Exception exception)
                            {
                                Trace.TraceError("Couldn't release testing tool Exception: {0}", exception);
                            }
                        } 
                    }

                    ReleaseRunEndedEvent();
                }
                else
                {
                    Trace.TraceWarning("RunEnded method was already executed can't execute it again.");
                }
            }

            // It may happen only in case of execution chain has been faulted. We can't rely on the Execution state flow so we have to call finalize
            if (IsFinalizeRunNeeded(runResultEventArgs))
            {
                FinalizeRun();
            }
        }

        void OnChainExecuteError(object sender, ErrorEventArgs e)
        {
			Trace.WriteLine("An error occurred in execution flow");
            string description = e.Error != null ? string.Format(AgentMessages.ErrorWhileExecutingTask, e.Error.Message)
                : string.Format(AgentMessages.ErrorWhileExecutingTask, AgentMessages.UnspecifiedError);

            OnRunEnded(this, new RunResultEventArgs(new RunResult(description, this.RunId, AlmEvents.Results.NotCompleted, e.Error)));
        }

		void OnChainEndExecute(object sender, EventArgs e)
		{
			Trace.WriteLine("Execution flow has ended successfully");
			FinalizeRun();
		}

        void CallRelease()
        {
            if (_executionChain != null)
            {
                //Release should be called only if the reserve and the release finished
                Activity releaseActivity = _executionChain.Get(ReleaseActivityName);
                Activity reserveActivity = _executionChain.Get(ReserveActivityName);

                // Release is called only when both the reserve and release activities exist,
                // reserve did not fail, and release has not already completed, been canceled or
                // failed. This avoids releasing a tool that was never reserved, or releasing it a
                // second time.
                if (releaseActivity != null && reserveActivity != null && 
                    !releaseActivity.State.Equals(ActivityState.Finished) &&
                    !releaseActivity.State.Equals(ActivityState.Canceled) &&
                    !releaseActivity.State.Equals(ActivityState.Error) &&
                    !reserveActivity.State.Equals(ActivityState.Error))
                {
                    Release();
                }
            }
        }

        void ReleaseRunEndedEvent()
        {
            if (_executionChain != null)
            {
                //In case of aborted run we may be in SendProgress of the Run - won't be notified when in finalize Run so we have to set
                //It to continue the flow
                RunActivity runActivty = _executionChain.Get(RunActivityName) as RunActivity;
                if (runActivty != null)
                {
                    if (runActivty.State.Equals(ActivityState.Canceled) ||
                        runActivty.State.Equals(ActivityState.Executing))
                    {

                        // A run that is still executing or was canceled is blocked waiting on this
                        // event. Setting it lets the run activity return so the chain can move on.
                        // Without it, an aborted run stuck in SendProgress would never complete.
                        runActivty.RunActionEndedEvent.Set();
                    }
                }
            }
        }

        void SendExecutionStartedBeforeRunEnd()
        {
            // A test that succeeds without the tool ever reporting "started" still gets one
            // LogicalRunning start notification, so the manager never receives an end without a
            // start. Failed or stopped runs are not given a synthetic start.
            if (!_isRunStartedSent && _runResultEventArgs.Result.RunResultStatus.Equals(AlmEvents.Results.Succeeded))
            {
                Trace.WriteLine("The task has ended before the testing tool has sent progress logical running - BaseTaskExecutor is sending logical runnig progress");
                var agentTaskProgress = new AgentTaskProgress(_runResultEventArgs.Result.RunId, Progresses.LogicalRunning);
                SendExecutionItemStarted(new AgentProgressEventArgs(TestExecutionItemProgressInfo.CreateTestProgressInfoFromTaskProgress(agentTaskProgress), agentTaskProgress), this);
                _isRunStartedSent = true;
            }
        }

        void FinalizeRun()
        {
            lock (_runEndedLock)
            {
				LoggerProvider.Logger.EnterFunction();

                // _isRunFinalized is set under _runEndedLock before any cleanup. This makes
                // concurrent calls from EndExecute and OnRunEnded finalize only once, and it stops
                // later start or progress events from being forwarded.
                if (!_isRunFinalized)
                {
                    _isRunFinalized = true;
                    try
                    {
                        SendExecutionStartedBeforeRunEnd();
                        UnRegisterEvents();
                        CleanExecutorAfterExecutingTask();
                    }
                    catch (Exception exception)
                    {
                        Trace.TraceError("Failed to close executor gracefully Exception {0}", exception);
                    }

                    // The execution-mode lock is released even if cleanup throws, so the next
                    // ExecuteTask can take the lock again.
                    ExecutionModeLocker.Release();

                    //Raise run end from the execution agent level
                    RaiseRunEndedInExecutionAgent();

                    //Clean all flags
                    _isTaskExecuting = false;
                    _isStopedRequested = false;
                    _isAbortRequested = false;
                }
                else
                {
                    Trace.TraceInformation("Finalize Run was already executed can't execute it again");
                }
				LoggerProvider.Logger.ExitFunction();
            }
        }

        void RaiseRunEndedInExecutionAgent()
        {
			LoggerProvider.Logger.EnterFunction();
            try
            {
                var handler = _executionAgentRunEnded;
                if (handler != null)
                {
                    if (_runResultEventArgs.Result.Error != null)
                    {
						Trace.TraceError("An error occurred while executing a test Exception {0}", _runResultEventArgs.Result.Error.Message);
                        var exceptionToBeSent = new ExecutionAgentException(string.Format("An error occurred while executing a test {0}", _runResultEventArgs.Result.Error.Message), _runResultEventArgs.Result.Error);

                        // When the tool faulted before any "started" notification went out, the
                        // failure is reported as an initialization fault instead of a run fault.
                        if (!_isRunStartedSent && exceptionToBeSent.FailureCause.Equals(ExecutionFailureCause.FailureCauses.TestingToolFaulted))
                        {
                            exceptionToBeSent.FailureCause = ExecutionFailureCause.FailureCauses.InitTestingToolFaulted;
                        }
                        // This overwrites the stored error, so handlers receive the wrapped
                        // ExecutionAgentException with its adjusted failure cause.
                        _runResultEventArgs.Result.Error = exceptionToBeSent;
                    }

                    // The final progress is sent before RunEnded, so the manager sees the last
                    // status first. It is sent only while a RunEnded handler is attached.
                    SendFinalProgress();

                    handler(this, _runResultEventArgs);
                }
            }
            catch (Exception exception)
            {
				Trace.TraceError("An error occurred in ExecutionAgentRunEnded event Exception {0}", exception);
            }
            finally
            {
				LoggerProvider.Logger.ExitFunction();
            }
        }

        void SendFinalProgress()
        {
            if (IsExecutionItemTest)
            {
                AgentProgressEventArgs progressEventArgs = TestExecutionItemProgressInfo.ProgressFromRunResult(_runResultEventArgs);
                SendExecutionItemProgress(progressEventArgs, this);
            }
        }

        #endregion

        #region Private Flow Related methods

        /// <summary>
        /// This method clears flags and make sure that the Executor is ready to recieve a new test
        /// </summary>
        void ClearFlags()
        {
            _isRunEnded = false;
            _isStopedRequested = false;
            _isRunStartedSent = false;
            _isErrorState = false;
            _isRunFinalized = false;
        }

        #endregion

        #region ITaskExecutor Member API

        /// <summary>
        /// Executes a new task - actual execution operation is been executed by the derived class
        /// </summary>
        /// <param name="taskInformation">Input for the task to run</param>
        public void ExecuteTask(ITaskInformation taskInformation)
        {
            Trace.WriteLine("BaseTaskExecutor.ExecuteTask");

            // If task is already executing exception is thrown
            lock (_runEndedLock)
            {
                // _isRunEnded counts as busy too. A run that has ended but is not yet finalized
                // also blocks a new task until the flags are reset.
                if (_isTaskExecuting || (_isRunEnded && !_isRunFinalized))
                {
                    string message = AgentMessages.CantExecuteTaskWhileExecutingADifferentTask;
                    Trace.TraceError(message);
                    throw new ExecutionAgentException("Failed to execute task", new WrongFlowException(message));
                }

                ClearFlags();

                try
                {
                    // Lock is taken before the chain is built. A FailedToObtainEventLockException
                    // from it is reported to the manager as ClientExecutionIsRunningException.
                    ExecutionModeLocker.Lock();
                    InitializeExecutorBeforeExecutingTask(taskInformation);    
                }
                catch (Exception exception)
                {
		            Exception exceptionToSend = exception;

                    if (exception is FailedToObtainEventLockException)
                    {
                        exceptionToSend = new ClientExecutionIsRunningException();
                    }

                    // _isErrorState makes IsReleaseNeeded and IsFinalizeRunNeeded return true, so
                    // a failed initialization still releases the tool and finalizes. The RunEnded
                    // event is therefore raised and the execution-mode lock is released.
                    _isErrorState = true;

                    Trace.TraceError("An error occurred while initializing the executor - {0} ", exceptionToSend);

                    OnRunEnded(this, new RunResultEventArgs(new RunResult(string.Format(AgentMessages.ErrorWhileExecutingTask, exceptionToSend.Message), this.RunId, AlmEvents.Results.NotCompleted,
                        new ExecutionAgentException("Can't initialize executor", (exceptionToSend)))));
                    // Returning here leaves _isTaskExecuting false, so StopTask will reject calls
                    // for this failed attempt.
                    return;
                }

                // start task execution
				Trace.TraceInformation("Executing...");
                // Execute is called while the lock is held, and _isTaskExecuting is set only
                // afterwards. StopTask waits for the lock, so it cannot run between these two
                // steps.
                _executionChain.Execute();

                _isTaskExecuting = true;
            }
        }

		/// <summary>
        /// Stop the task execution, actual stopping is executed by the derived class
		/// Task will be considered stopped only when "Run Ended" event is raised
		/// </summary>
        public void StopTask()
        {
            lock (_runEndedLock)
            {
				Trace.WriteLine("BaseTaskExecutor.StopTask");

                // If task has already been requested to stop or no task is currently executing, no need to stop
                if (_isStopedRequested || !_isTaskExecuting || _isRunEnded)
                {
					Trace.TraceError("StopTask was called out of execution.");
                    throw new ExecutionAgentException("Failed to stop task", new WrongFlowException("StopTask was called out of execution."));
                }
                _isStopedRequested = true;


				Trace.TraceInformation("Stopping...");
				if (!_isRunEnded)
				{
					// The stop is handed to a BackgroundWorker, so the caller is not blocked while
					// the chain cancels. OnStopCompleted then produces the RunEnded result.
					InitStopThread();
					_stopThread.RunWorkerAsync();
				}
				else
				{
					Trace.TraceInformation("Run Ended was received no need to Stop the test");
				}
            }
        }


		/// <summary>
		/// Abort the current task
        /// Task will be considered stopped only when "Run Ended" event is raised
		/// </summary>
        public void AbortTask()
        {
			Trace.TraceInformation("Aborting...");
            // _isAbortRequested is set before Abort is called, so a second call does nothing. It
            // also makes IsReleaseNeeded skip release for this run.
            if (!_isAbortRequested)
            {
                _isAbortRequested = true;
                Abort();

                //Send run ended with aborted status
                RunResultEventArgs runResultEventArgs = new RunResultEventArgs(new RunResult(AgentMessages.ExecutionAborted, this.RunId,
                  AlmEvents.Results.Aborted));

                // An aborted status makes IsFinalizeRunNeeded return true, so abort finalizes the
                // run directly instead of waiting for the chain to end.
                OnRunEnded(this, runResultEventArgs);
            }
        }

		/// <summary>
		/// This event is raised by the task when the task progress has changed
		/// </summary>
		public event EventHandler<AgentProgressEventArgs> Progress
		{
			add
			{
				_executionAgentTaskProgress += value;
			}
			remove
			{
				_executionAgentTaskProgress -= value;
			}
		}

		/// <summary>
		/// This event is raised when a run is ended
		/// </summary>
		public event EventHandler<RunResultEventArgs> RunEnded
		{
			add
			{
				_executionAgentRunEnded += value;
			}
			remove
			{
				_executionAgentRunEnded -= value;
			}
		}

		/// <summary>
		/// This event is raised when a run has started
		/// </summary>
		public event EventHandler<AgentProgressEventArgs> RunStarted
		{
			add
			{
				_executionAgentRunStarted += value;
			}
			remove
			{
				_executionAgentRunStarted -= value;
			}
		}

		#endregion 

        #region IDisposable Members

        /// <summary>
        /// Disposes the current executor object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the current object
        /// </summary>
        /// <param name="disposing">Whether should release managed resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    ClearCahin();

                    if (_stopThread != null)
                    {
                        _stopThread.Dispose();
                        _stopThread = null;
                    }

                    if (ExecutionModeLocker != null)
                    {
                        ExecutionModeLocker.Dispose();
                    }
                }
            }
            // This is set even when disposing is false, so later calls skip cleanup.
            this._disposed = true;
        }
        #endregion
    }
}
