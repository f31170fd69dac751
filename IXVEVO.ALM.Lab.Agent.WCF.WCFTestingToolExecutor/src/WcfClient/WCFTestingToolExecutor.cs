/*
 * Runs a test in a separate testing-tool service through a WCF client and fits it into the
 * BaseTaskExecutor overrides. InitializeExecutorBeforeExecutingTask connects and subscribes to the
 * service's progress and run-ended callbacks, which are turned into base-executor events. Reserve,
 * Release, Run, Stop and Abort act on the proxy. CleanExecutorAfterExecutingTask disconnects,
 * unsubscribes and disposes the client. The _isRunning and _isStopping flags decide whether an
 * unexpected disconnect becomes a failed run result. _throwException decides whether the Handle
 * methods throw mapped exceptions or swallow them. ConnectToService and DisconnectFromService give
 * a separate public path that can reserve and release the tool under a fresh connection key.
 */
using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.WCFClientProxy;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.WcfClient
{

    public class WCFTestingToolExecutor : BaseTaskExecutor, IWCFTaskExecuter
    {
        /// <summary>
        /// Used as the source label for every logger call in this class.
        /// </summary>
        protected static readonly string _ownerName = "WCF Testing Tool Executor";
        bool _disposed;
        /// <summary>
        /// This single client is created in the constructor, and its DisconnectedEvent is wired
        /// there for the executor's whole life.
        /// </summary>
        readonly BaseWcfClient<IExtendedWCFTestingToolService, IWCFTestingToolService, IWCFAgentService, WCFAgentService> _wcfClient;
        /// <summary>
        /// The key under which the tool is reserved. ConnectToService or SetConnectionKey sets it,
        /// and ReleaseService and Release send it back.
        /// </summary>
        Guid _connectionKey;
        /// <summary>
        /// Set in InitializeExecutorBeforeExecutingTask. KillTestingToolProcess, Abort,
        /// SetConnectionKey and HandleInitializeExecutorException all dereference it, so they
        /// depend on that call having happened first.
        /// </summary>
        ITestTaskInformation _currentTask;
        bool _isRunning;
        bool _isStopping;
        /// <summary>
        /// The field is static, so all instances share one logger, and each constructor overwrites
        /// it with LoggerProvider.Logger.
        /// </summary>
        protected static IExecutionAgentLogger _logger;

        #region Ctor
        public WCFTestingToolExecutor(Guid testingToolGuid, IExecutionModeEventLocker executionModeLocker , IServiceProcessCreator serviceProcessCreator=null)
            : base(executionModeLocker)
        {
            _wcfClient = new BaseWcfClient<IExtendedWCFTestingToolService, IWCFTestingToolService, IWCFAgentService, WCFAgentService>(testingToolGuid, serviceProcessCreator);
            // Lets a disconnect that happens mid-run be reported as a failed run instead of going
            // unnoticed.
            _wcfClient.DisconnectedEvent += WcfDisconnectedEvent; 
            _logger = LoggerProvider.Logger;
        }

        /// <summary>
        /// Same as the first constructor, except that the locker comes from the factory's empty
        /// locker.
        /// </summary>
        public WCFTestingToolExecutor(Guid testingToolGuid,IServiceProcessCreator serviceProcessCreator = null)
            : base(new ExecutionModeEventLockerFactory().CreateEmptyExecutionModeEventLocker())
        {
            _wcfClient = new BaseWcfClient<IExtendedWCFTestingToolService, IWCFTestingToolService, IWCFAgentService, WCFAgentService>(testingToolGuid, serviceProcessCreator);
            _wcfClient.DisconnectedEvent += WcfDisconnectedEvent; 
            _logger = LoggerProvider.Logger;
        }
        #endregion
        /// <summary>
        /// Holds the last run id received in a progress callback. A disconnect before any progress
        /// arrives therefore reports a run id of -1.
        /// </summary>
        object _runId = -1;
        /// <summary>
        /// When false, the Handle*Exception methods return without throwing. Abort clears it, and
        /// cleanup sets it again only after the client is disposed without error.
        /// </summary>
        bool _throwException = true;
        public BaseWcfClient<IExtendedWCFTestingToolService, IWCFTestingToolService, IWCFAgentService, WCFAgentService> WcfClient
        {
            get { return _wcfClient; }
        }

        public IExtendedWCFTestingToolService Proxy
        {
            get { return _wcfClient.Proxy; }
        }
        /// <summary>
        /// Chooses a kill routine from the current task's test type string; any other test type
        /// kills nothing.
        /// </summary>
        void KillTestingToolProcess()
        {
            switch (_currentTask.TestType)
            {
                case ("QUICKTEST_TEST"):
                    {
                        KillTestingTool.KillQuickTestPro();
                        break;
                    }
                case ("VAPI-XP-TEST"):
                    {
                        KillTestingTool.KillVapiTest();
                        break;
                    }
                case ("SYSTEM-TEST"):
                    {
                        KillTestingTool.KillSystemTest();
                        break;
                    }
                case ("SERVICE-TEST"):
                    {
                        KillTestingTool.KillServiceTest();
                        break;
                    }
                case ("QAINSPECT-TEST"):
                    {
                        KillTestingTool.KillQAInspectTest();
                        break;
                    }
            }
        }
        void WcfDisconnectedEvent(object sender, ClientDisconnectedEventArgs e)
        {
            // A disconnect is reported only when Run has succeeded and Stop has not been
            // requested, so a disconnect caused by stopping does not fail the run.
            if (_isRunning && !_isStopping)
            {
                // We need to report run ended with error else testset hangs
                ClientServiceOnRunEnded(this, new RunResultEventArgs(new RunResult(
                    string.Format(Messages.TestingToolDisconnected, e.TerminationReason), _runId, Results.Failed,
                    new GeneralTestingToolException(string.Format(
                        "The testing tool service was disconnected because {0}", e.TerminationReason)))));
            }
        }

        #region Private Functions

        /// <summary>
        /// Retries by recursion, with numOfRetry counting up from 0. Calls numbered 0 to 4 each ask
        /// the service once, and the call numbered 5 throws before asking. The throw is caught by
        /// the caller's catch block, so the failure surfaces as a ReserveServiceException whose
        /// inner chain carries the retry-limit message. messgaae holds the message from the latest
        /// failed attempt.
        /// </summary>
        void ReserveTestingTool(int numOfRetry, string messgaae)
        {
            if (numOfRetry == 5)
            {
                Trace.TraceError("Can't reserve testing tool after {0} retries because {1}", 5, messgaae);
                throw new Exception(string.Format(Messages.CantReserveTestingToolLong, 5, messgaae));
            }

            try
            {
                // Every attempt sends the same _connectionKey, so all retries ask for one and the
                // same reservation.
                Result res = Proxy.ReserveTestingTool(_connectionKey.ToString());
                if (res != null && res.IsSucess)
                {
                    return;
                }
                else
                {
                    LoggerProvider.Logger.TraceInformation(_ownerName, "Retrying to reserve testing tool retry number - {0}", numOfRetry);
                    ReserveTestingTool(++numOfRetry, res.Message);
                }

            }
            catch (Exception ex)
            {
                Trace.TraceError("Can't reserve testing tool", ex);
                throw new ReserveServiceException(Messages.CantReserveTestingToolShort, ex);
            }
        }

        void ReleaseService(bool closeServiceHostProcess)
        {
            try
            {
                Proxy.ReleaseTestingTool(closeServiceHostProcess,_connectionKey.ToString());
                // The proxy is cleared only after a successful release; when release throws, the
                // proxy stays in place.
                _wcfClient.ClearProxy();
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Failed to release service Exception - {0}", ex.Message));
                // Wrapping the failure as ReleaseServiceException is what lets
                // DisconnectFromService recognise it and still try to disconnect.
                throw new ReleaseServiceException(string.Format("Failed to release service Exception - {0}", ex.Message), ex);
            }
        }
        void ClientServiceOnTestProgress(object sender, ProgressEventArgs e)
        {
            // Recording the run id here means a later disconnect report refers to this run.
            _runId = e.TaskProgress.RunId;
            LoggerProvider.Logger.TraceInformation(_ownerName, "The testing tool has sent a progress - {0} ", e.TaskProgress.Progress);

            var tp = new AgentTaskProgress(
                e.TaskProgress.ProgressDescription,
                e.TaskProgress.RunId,
                e.TaskProgress.Progress);
             
            RaiseTaskProgressInBaseExecutor(sender, new AgentProgressEventArgs(
                TestExecutionItemProgressInfo.CreateTestProgressInfoFromTaskProgress(tp), tp));

            // LogicalRunning raises the task-started event as well as the ordinary progress event, in
            // that order.
            if (e.TaskProgress.Progress.Equals(Progresses.LogicalRunning))
            {
                RaiseTaskStartedInBaseTaskExecutor(this, new AgentProgressEventArgs(
                TestExecutionItemProgressInfo.CreateTestProgressInfoFromTaskProgress(tp), tp));
            }
        }

        void ClientServiceOnRunEnded(object sender, RunResultEventArgs e)
        {
            // Any error is normalised through ExceptionsHelper before the base event is raised, so
            // listeners see either a recognised agent exception or a GeneralTestingToolException.
            LoggerProvider.Logger.TraceInformation(_ownerName, "The testing tool has notified that the run has ended with the result- {0} ", e.Result.RunResultStatus);
            if (e.Result.Error != null)
            {
                e.Result.Error = ExceptionsHelper.GetRunEndedException(e.Result.Error);
            }

            RaiseRunEndedInBaseExecutor(sender, e);
        }

        /// <summary>
        /// Makes a best-effort disconnect, and failures are only traced. The caller rethrows the
        /// original reservation exception, and a disconnect error must not replace it.
        /// </summary>
        void HandleReserveServiceException(bool closeServiceHostProcess)
        {
            try
            {
                _wcfClient.Disconnect(closeServiceHostProcess);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Can't disconnect from service Exception - {0}", ex);
            }
        }

        /// <summary>
        /// Makes a best-effort disconnect like HandleReserveServiceException, so that the caller's
        /// original ReleaseServiceException is the one rethrown.
        /// </summary>
        void HandleReleaseServiceException(bool closeServiceHostProcess)
        {
            try
            {
                _wcfClient.Disconnect(closeServiceHostProcess);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Can't shutdown service Exception - {0}", ex);
            }
        }

        /// <summary>
        /// With _throwException false, proxy failures are swallowed. For a service-side exception,
        /// a recognised exception in its chain is thrown directly, and any other becomes a
        /// GeneralTestingToolException. A client-side failure becomes a
        /// CommunicationFaultedException.
        /// </summary>
        void HandleProxyException(CommandExecutorException commandExecutorException)
        {
            if (_throwException)
            {
                if (commandExecutorException.IsServiceException)
                {
                    bool isKnowException;
                    Exception exception = ExceptionsHelper.ExceptionHandler(commandExecutorException, out isKnowException);
                    if (!isKnowException)
                    {
                        throw new GeneralTestingToolException(Messages.ProblemInTestingToolServiceError, commandExecutorException);
                    }
                    throw exception;
                }
                throw new CommunicationFaultedException(Messages.ProblemInWCFClientError, commandExecutorException);
            }
        }

        /// <summary>
        /// Maps connection failures to agent exceptions. A host that reports the service as not
        /// installed gives TestingToolNotInstalledException, and any other host failure gives
        /// InitTestingToolException. A communication failure gives InitCommunicationException, and
        /// anything else gives InitTestingToolException with the general message.
        /// </summary>
        void HandleInitializeExecutorException(Exception exception)
        {
            if (_throwException)
            {
                var serviceHostInitException = exception as ServiceHostInitException;
                if (serviceHostInitException != null)
                {
                    if (serviceHostInitException.IsServiceNotInstalled)
                    {
                        Trace.TraceError(string.Format("The testing tool - {0} is not installed", _currentTask.TestType));
                        throw new TestingToolNotInstalledException(string.Format(Messages.TestingToolNotInstalledError, _currentTask.TestType), serviceHostInitException);
                    }
                    Trace.TraceError("Unable to launch the testing tool");
                    throw new InitTestingToolException(Messages.UnableToLaunchTestingToolError, serviceHostInitException);
                }
                if ((exception) is CommunicationInitException)
                {
                    Trace.TraceError("Unable to create the communication layer");
                    throw new InitCommunicationException(Messages.UnableToCreateCommLayerError, exception);
                }
                Trace.TraceError("An unspecified error occurred while initializing WCF client");
                throw new InitTestingToolException(Messages.InitWCFClientError, exception);
            }
        }

        /// <summary>
        /// Both branches throw CanNotReleaseApplication and differ only in the message.
        /// </summary>
        void HandleCleanExecutorException(Exception ex)
        {
            if (_throwException)
            {
                if ((ex) is ServiceShutdownException || (ex) is CommunicationShutdownException)
                {
                    Trace.TraceError("Unable to clear WCF client");
                    throw new CanNotReleaseApplication("Unable to clear WCF client",ex);
                }
                Trace.TraceError("An unspecified error occurred while clearing the WCF client");
                throw new CanNotReleaseApplication("An unspecified error occurred while clearing the WCF client",ex);
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Reports the outcome through the return value instead of throwing; on failure, message
        /// holds the exception's message.
        /// </summary>
        public bool TryConnectToService(out string message, string almPath, bool resrveTestingTool = true, string wcfInstallerXsdPath = null)
        {
            try
            {
                ConnectToService(almPath, resrveTestingTool, wcfInstallerXsdPath);
                message = "ConnectedEvent to service";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reserves only when the client reports itself connected and a reservation is requested,
        /// using a fresh Guid each time. A reservation failure disconnects the client, closing the
        /// host process, before the exception is rethrown. Other exceptions propagate with no
        /// disconnect.
        /// </summary>
        public void ConnectToService(string almPath, bool resrveTestingTool = true, string wcfInstallerXsdPath = null)
        {
            _logger.EnterFunction(_ownerName);
            try
            {
                _wcfClient.Connect(true, almPath, wcfInstallerXsdPath);
                if (_wcfClient.IsConnected)
                {
                    if (resrveTestingTool)
                    {
                        _connectionKey = Guid.NewGuid();
                        ReserveTestingTool(0,null);
                    }
                }
            }
            catch (ReserveServiceException)
            {
                HandleReserveServiceException(true);
                throw;
            }
            finally
            {
                _logger.ExitFunction(_ownerName);
            }
        }

        /// <summary>
        /// Reports the outcome through the return value instead of throwing; on failure, message
        /// holds the exception's message.
        /// </summary>
        public bool TryDisconnectFromService(bool closeServiceHostProcess, out string message, bool releaseService = true)
        {
            try
            {
                DisconnectFromService(closeServiceHostProcess, releaseService); 
                message = "DisconnectedEvent from service";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The release runs only when the client is connected and releaseService is true, and the
        /// disconnect runs whether or not a release happened. If the release fails, the disconnect
        /// is tried inside the handler and the release exception is rethrown.
        /// </summary>
        public void DisconnectFromService(bool closeServiceHostProcess, bool releaseService = true)
        {
            _logger.EnterFunction(_ownerName);
            try
            {
                if (_wcfClient.IsConnected)
                {
                    if (releaseService)
                    {
                        ReleaseService(closeServiceHostProcess);
                    }
                }
                _wcfClient.Disconnect(closeServiceHostProcess);
            }
            catch (ReleaseServiceException)
            {
                HandleReleaseServiceException(closeServiceHostProcess);
                throw;
            }
            finally
            {
                _logger.ExitFunction(_ownerName);
            }
        }

        protected override void Abort()
        {
            LoggerProvider.Logger.EnterFunction(_ownerName);
            // Setting this first makes every later Handle*Exception call silent, including those
            // raised during cleanup.
            _throwException = false;
            // Try to shut down testing tool
            string message;
            // If the disconnect fails, the method returns before the kill step, so no tool process
            // is killed.
            if (!_wcfClient.TryDisconnect(true, out message))
            {
                System.Diagnostics.Trace.TraceWarning(_ownerName + ": An error occurred while trying to shut down the testing tool Exception {0}", message);
                return;
            }
            // If we are reserved on remote PC we will not kill the process 
            if (_currentTask.TaskPurpose.Equals(TaskType.Com))
            {
                KillTestingToolProcess();
            }
        }

        protected override void Release()
        {
            try
            {
                // Releases with _connectionKey, the key Reserve or ConnectToService reserved with.
                _wcfClient.Proxy.ReleaseTestingTool(true, _connectionKey.ToString());
            }
            catch (CommandExecutorException exc)
            {
                // Throws a mapped exception unless Abort has cleared _throwException, in which
                // case the failure is swallowed.
                HandleProxyException(exc);
            }
        }

        /// <summary>
        /// The key is chosen before the proxy call, so Release later uses the same key. The return
        /// of false in the catch is reached only when _throwException is false, because otherwise
        /// HandleProxyException throws.
        /// </summary>
        protected override bool Reserve(out string message)
        {
            try
            {
                SetConnectionKey();
                Result reserveResult = _wcfClient.Proxy.ReserveTestingTool(_connectionKey.ToString());
                message = reserveResult.Message;
                return reserveResult.IsSucess;
            }
            catch (CommandExecutorException exc)
            {
                message = exc.Message;
                HandleProxyException(exc);
                return false;   
            }
        }

        /// <summary>
        /// Com tasks reserve under the task's RemoteAgentGuid; any other purpose gets a new Guid on
        /// each call.
        /// </summary>
        void SetConnectionKey()
        {
            if (_currentTask.TaskPurpose.Equals(TaskType.Com))
            {
                _connectionKey = _currentTask.RemoteAgentGuid;
            }
            else
            {
                _connectionKey = Guid.NewGuid();
            }
        }

        protected override void SendAdditionalInformation()
        {
            try
            {
                // Tells the service the client context as the fixed name "ALM Client".
                _wcfClient.Proxy.SetContextInformation(new ContextInfo("ALM Client"));
            }
            catch (CommandExecutorException exc)
            {
                HandleProxyException(exc);
            }
        }

        protected override void Stop()
        {
            try
            {
                // The flag is set before the proxy call, so a disconnect that Stop triggers is not
                // reported as a failure. It stays set even if the call throws.
                _isStopping = true;
                _wcfClient.Proxy.Stop();
            }
            catch (CommandExecutorException exc)
            {
                HandleProxyException(exc);
            }
        }

        protected override void Run() 
        {
            try
            {
                _wcfClient.Proxy.Run(_currentTask);
                // Set only after Run returns normally; a disconnect while the Run call is still in
                // progress is not reported as a failed run.
                _isRunning = true;
            }
            catch (CommandExecutorException exc)
            {
                HandleProxyException(exc);
            }
        }
       
        protected override void InitializeExecutorBeforeExecutingTask(ITaskInformation taskInformation)
        {
            // A task that is not an ITestTaskInformation is rejected before any connection is
            // attempted.
            _currentTask = taskInformation as ITestTaskInformation;
            if (_currentTask == null)
            {
                throw new InitCommunicationException("The given taskInfromation is not of the type ITestTaskInformation");
            }

            try
            {
                // If Connect throws, the callbacks below are never subscribed. When
                // _throwException is false, the failure is swallowed and the base initialization
                // still runs.
                _wcfClient.Connect(true, taskInformation.ALMServerURL, null);
                // The callbacks are subscribed for each task and unsubscribed in
                // CleanExecutorAfterExecutingTask, so they do not pile up across tasks.
                _wcfClient.ClientService.OnRunEnded += ClientServiceOnRunEnded;
                _wcfClient.ClientService.OnTestProgress += ClientServiceOnTestProgress;
            }
            catch (Exception ex)
            {
                HandleInitializeExecutorException(ex);
            }
            
            base.InitializeExecutorBeforeExecutingTask(taskInformation);
        }

        protected override void CleanExecutorAfterExecutingTask()
        {
            // The task is over: the disconnect below and the next task's are judged afresh.
            _isRunning = false;
            _isStopping = false;
            try
            {
                if (_wcfClient != null)
                {
                    // The disconnect happens before the callbacks are removed.
                    _wcfClient.Disconnect(true);
                    _wcfClient.ClientService.OnRunEnded -= ClientServiceOnRunEnded;
                    _wcfClient.ClientService.OnTestProgress -= ClientServiceOnTestProgress;
                    _wcfClient.Dispose();
                }
                // This line is reached only when the client steps above finish without error; if
                // they fail, _throwException keeps its current value.
                _throwException = true;
            }
            catch (Exception ex)
            {
                HandleCleanExecutorException(ex);
            }
            
            // The base cleanup runs whether or not the client cleanup threw, unless
            // HandleCleanExecutorException threw first.
            base.CleanExecutorAfterExecutingTask();
        }

        /// <summary>
        /// The client and base resources are disposed only on the first call and only when
        /// disposing is true. Even so, _disposed is set on every call, including finalizer-style
        /// calls with disposing false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_wcfClient != null)
                    {
                        _wcfClient.Dispose();
                    }
                    base.Dispose(true);
                }
            }
            _disposed = true;
        }
        #endregion
    }
}
