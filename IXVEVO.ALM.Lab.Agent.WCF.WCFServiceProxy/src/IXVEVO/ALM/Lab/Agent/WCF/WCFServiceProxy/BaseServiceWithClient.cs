using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service;
using IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.ALM.Lab.Agent.WCF.WCFServerInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using System;
using System.Threading;
using System.Windows.Forms;
using System.ServiceModel;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy
{

    /// <summary>
    /// Hosts the testing tool as a local WCF service and holds a proxy back to the client.
    /// Connection state is flipped only under _communicationLocker, and both trackers reach this
    /// class through the listener callbacks below.
    /// </summary>
    public class BaseServiceWithClient<TServiceClientInterface,    TServiceWcfClientInterface,       TTestingToolInterface> : IServiceConnectivityTrackerListener,   IClientConnectivityTrackerListener, IDisposable
                                       where TServiceClientInterface : TServiceWcfClientInterface where TServiceWcfClientInterface : class    where TTestingToolInterface : IBaseTestingTool
    {
        #region Variables

        /// <summary>
        /// Proxy creation factory for testing to client calls
        /// </summary>
        protected TServiceClientInterface Proxy;

        /// <summary>
        /// Execution Logger to use
        /// </summary>
        protected static IExecutionAgentLogger _logger;

        /// <summary>
        /// Ownername for the logger
        /// </summary>
        protected string OwnerName = "WCF Service";

        /// <summary>
        /// Testing tool instance
        /// </summary>
        private TTestingToolInterface _testingToolAgent = default(TTestingToolInterface);

        /// <summary>
        /// Proxy factory for client to testing tool calls
        /// </summary>
        private ServiceApplicationProxyFactory _serviceApplicationProxyFactory;

        /// <summary>
        /// Proxy factory for testing to client calls
        /// </summary>
        private ClientApplicationProxyFactory<TServiceClientInterface, TServiceWcfClientInterface> _clientApplicationProxyFactory;

        /// <summary>
        /// indicates if the base testing tool was disposed
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// service Host
        /// </summary>
        private ManagedServiceHost _managedServiceHost;

        /// <summary>
        /// Marks if the app instance should be a singelton per machine or per user session
        /// </summary>
        private readonly bool _isAppSingelton;

        /// <summary>
        /// the exe name for the agent
        /// </summary>
        private string _serviceExeName;

        /// <summary>
        /// named semaphore object for notifying the creator process that we are ready
        /// </summary>
        private Semaphore _semaphore;

        /// <summary>
        /// A lock object to handle locking when communicating connectivity state
        /// </summary>
        private readonly object _communicationLocker = new object();

        /// <summary>
        /// the service address
        /// </summary>
        private string _testingToolServiceAddress;

        /// <summary>
        /// the client response address
        /// </summary>
        private string _testingToolresponseServiceAddress;

        /// <summary>
        /// the client address
        /// </summary>
        private string _clientServiceAddress;

        /// <summary>
        /// the client response address
        /// </summary>
        private string _clientServiceResponseAddress;

        /// <summary>
        /// Connectivity tracker
        /// </summary>
        private IClientConnectivityTracker _clientConnectivityTracker;

        /// <summary>
        /// Connectivity tracker
        /// </summary>
        private IServiceConnectivityTracker _serviceConnectivityTracker;

        /// <summary>
        /// Event to be fired upon connected
        /// </summary>
        private EventHandler<ServiceConnectedEventArgs> _connectedEvent;

        /// <summary>
        /// Event to be fired upon disconnected
        /// </summary>
        private EventHandler<ServiceDisconnectedEventArgs> _disconnectedEvent;

        /// <summary>
        /// Marks the poling enabled
        /// </summary>
        private bool _clientPollingEnabled;

        /// <summary>
        /// Indicates the poling interval (seconds)
        /// </summary>
        private double _clientPollingInterval;

        /// <summary>
        /// the interval of timeout multiplyer between pings
        /// </summary>
        private const int _clientIdleIntervalMultiplier = 3;

        /// <summary>
        /// marks if the pics are enabled after connectivity initiated
        /// </summary>
        private bool _isLaunched = false;

        /// <summary>
        /// Indicates if connected
        /// </summary>
        private bool _isConnected = false;

        /// <summary>
        /// Indicates if idle communication should be turned on
        /// </summary>
        private bool _clientIdleTimeoutEnabled = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts the shared logger listener before anything else so that every later step can log.
        /// Note that _logger is static and is reassigned by each new instance.
        /// </summary>
        public BaseServiceWithClient(TTestingToolInterface testingTool, bool isAppSingelton = true)
        {
            LoggerProvider.StartListener();

            _logger = LoggerProvider.Logger;

            _testingToolAgent = testingTool;
            _isAppSingelton = isAppSingelton;

            _clientPollingEnabled = ConfigurationUtilities.DefaultPollingEnabled;
            // In milliseconds although the field is documented in seconds. It feeds the service
            // tracker unchanged when the handshake begins.
            _clientPollingInterval = CommunicationConstants.DEFAULT_POLLING_INTERVAL;
            // Idle timeout stays off unless a subclass changes it, so the idle flag handed to the
            // client tracker is false by default.
            _clientIdleTimeoutEnabled = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Marks that the polling should be used
        /// </summary>
        public bool ClientPollingEnabled
        {
            get
            {
                return _clientPollingEnabled;
            }
        }

        /// <summary>
        /// Sets the client refresh time in minutes, and set the timeout interval to be 3 times the refresh time in the testing tool communication API
        /// </summary>
        public double ClientPollingInterval
        {
            get
            {
                return _clientPollingInterval;
            }
        }

        /// <summary>
        /// Read under the same lock as the handshake, so callers never see a half-applied connect
        /// or disconnect.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (_communicationLocker)
                {
                    return _isConnected;
                }
            }
        }

        #endregion

        #region Connectivity API

        /// <summary>
        /// Non-throwing wrapper: any failure from Launch comes back as false together with the
        /// exception message.
        /// </summary>
        public bool TryLaunch(out string message)
        {
            try
            {
                Launch();
                message = "Connection established";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public void Launch()
        {
            _logger.EnterFunction(OwnerName);

            try
            {
                // Launch is idempotent. A second call while launched does nothing and does not
                // raise OnLaunched again.
                if (!_isLaunched)
                {
                    // Addresses must exist before the communication layer is built, because both
                    // the host and the client proxy are created from them.
                    CreateServicesAddress();
                    InitCommunicationLayer();
                    // Set only after InitCommunicationLayer succeeds. A failed launch leaves this
                    // false, so Shutdown will not try to tear down the half-built layer.
                    _isLaunched = true;

                    _logger.WriteLine("Service was successfuly lauched.");
                    OnLaunched();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Can't establish communication with client Exception {0}", ex);
                // Every failure is wrapped in CommunicationInitException, including failures
                // thrown by OnLaunched.
                throw new CommunicationInitException("Can't establish communication with client", ex);
            }
            finally
            {
                _logger.ExitFunction(OwnerName);
            }
        }


        public bool TryShutdown(out string message)
        {
            try
            {
                Shutdown();
                message = "Service disconnected.";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public void Shutdown()
        {
            _logger.EnterFunction(OwnerName);
            try
            {
                // Does nothing when not launched, so repeated Shutdown calls are harmless.
                if (_isLaunched)
                {
                    // Disconnects first, with reason Shutdown, so no Disconnected event is raised.
                    // Only then are the proxies and host disposed, while they are still usable for
                    // the down notifications.
                    KillCommunication();

                    ShutdownCommunicationLayer();
                    _isLaunched = false;

                    _logger.WriteLine("Service was successfuly shutdown.");
                    OnShutdown();
                }

            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Failed to close communicationLayer - {0}", ex));
                throw new CommunicationShutdownException("Failed to close communicationLayer", ex);
            }
            finally
            {
                _logger.ExitFunction(OwnerName);
            }
        }


        #endregion

        #region Public Notify Launcher Methods

        /// <summary>
        /// Notify to the launcher that the connection information is up and the tool is ready for action
        /// </summary>
        public void NotifyServiceReadiness()
        {
            // release the semaphore 
            _semaphore = _isAppSingelton ?
                            Utilities.CreateProcessSemaphore(ServiceExeName, OwnerName, Process.GetCurrentProcess().SessionId) :
                            Utilities.CreateProcessSemaphore(ServiceExeName, OwnerName, Process.GetCurrentProcess().Id);

            // Signals the launching process, which waits on the named semaphore. The name uses the
            // session id for singleton apps and the process id otherwise.
            _semaphore.Release();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Called when the service has connected to the client
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs> ConnectedEvent
        {
            add
            {
                _connectedEvent += value;
            }
            remove
            {
                _connectedEvent -= value;
            }
        }

        /// <summary>
        /// Called when the service has disconnected from the client
        /// </summary>
        public event EventHandler<ServiceDisconnectedEventArgs> DisconnectedEvent
        {
            add
            {
                _disconnectedEvent += value;
            }
            remove
            {
                _disconnectedEvent -= value;
            }
        }

        #endregion

        #region Protected

        #region Initialization/Shutdown of communication layer

        protected virtual void InitCommunicationLayer()
        {
            try
            {
                CreateService();
                CreateServiceClient();

            }
            catch
            {
                // Tears down whatever part of the layer was already created, then rethrows the
                // original exception.
                HandleInitCommunicationLayerExceptions();
                throw;
            }
        }

        /// <summary>
        /// Clears the pooled proxies without disposing the factories, so the layer can be reused.
        /// </summary>
        protected virtual void ResetCommunicationLayer()
        {

            // Clear the pooled proxy to client 
            if (_clientApplicationProxyFactory != null)
            {
                _clientApplicationProxyFactory.ClearProxy();
            }

            // Clear the pooled proxy of the service
            if (_serviceApplicationProxyFactory != null)
            {
                _serviceApplicationProxyFactory.ClearProxy();
            }
        }

        protected virtual void ShutdownCommunicationLayer()
        {
            if (_clientApplicationProxyFactory != null)
            {
                _clientApplicationProxyFactory.Dispose();
            }

            if (_serviceApplicationProxyFactory != null)
            {
                _serviceApplicationProxyFactory.Dispose();
            }

            if (_managedServiceHost != null)
            {
                // TryClose comes before Dispose so the host gets a chance to close gracefully.
                _managedServiceHost.TryClose();
                ((IDisposable)_managedServiceHost).Dispose();
            }
        }
        #endregion

        #region Handshake

        /// <summary>
        /// Handles the client's connect request. The client side is informed synchronously, while
        /// the service side runs on a worker so that the client callback is not blocked.
        /// </summary>
        protected virtual void BeginCommunication(bool idleEnabled, double idleInterval)
        {
            try
            {
                // Start to track the client and inform the client 
                _clientConnectivityTracker.BeginCommunication(idleEnabled, idleInterval);
                _clientConnectivityTracker.InformClientUp();
                var handshakeExecuter = new AsyncExecuter(() =>
                {
                    // We are the ones who communicate with the client 
                    // So we need to check the polling flag
                    // Start to track the service and inform the service 
                    _serviceConnectivityTracker.BeginCommunication(_clientPollingEnabled, _clientPollingInterval);
                    _serviceConnectivityTracker.InformServiceUp();
                }, "InitializationHandshake");

                // End event handler
                handshakeExecuter.ActionEnded += EndInitializationHandshake;

                // Start execution
                handshakeExecuter.ExecuteAsynch();
            }
            catch (Exception)
            {
                // Inform on communication error only in case of exception
                _clientConnectivityTracker.InformClientDown();
                _serviceConnectivityTracker.InformServiceDown();
                throw;
            }
        }

        protected virtual void EndInitializationHandshake(object sender, ActionEventArgs e)
        {
            // On a worker failure, both sides are marked down and the connection is never marked
            // or approved.
            if (e.Error != null)
            {
                Trace.TraceError("Failed to start communication with remote service - {0}", e.Error);
                _clientConnectivityTracker.InformClientDown();
                _serviceConnectivityTracker.InformServiceDown();
                return;
            }
            // The reason is RemoteConnect, so InitializeCommunication skips the up notifications,
            // which were already sent above.
            InitializeCommunication(ServiceCommunicationInitializationReasons.RemoteConnect);
            ApproveConnection();
        }

        protected virtual void EndCommunication()
        {
            try
            {
                // Stop tracking the client - and inform the client 
                _clientConnectivityTracker.EndCommunication();
                _clientConnectivityTracker.InformClientDown();

                // Termination mirrors BeginCommunication: the client side is stopped synchronously
                // and the service side on a worker.
                var handshakeExecuter = new AsyncExecuter(() =>
                {
                    // Stop tracking the service and inform the service callled only when the client calls EndCommunication - not in environment shutdonw sinerio
                    _serviceConnectivityTracker.EndCommunication();
                    _serviceConnectivityTracker.InformServiceDown();
                }, "TerminationHandshake");

                // End event handler
                handshakeExecuter.ActionEnded += EndTerminationHandshake;

                // Start execution
                handshakeExecuter.ExecuteAsynch();
            }
            catch (Exception)
            {
                // Inform on communication error only in case of exception
                _clientConnectivityTracker.InformClientDown();
                _serviceConnectivityTracker.InformServiceDown();
                throw;
            }
        }

        protected virtual void EndTerminationHandshake(object sender, ActionEventArgs e)
        {
            // Unlike the connect path, this falls through after an error, so local state is still
            // terminated.
            if (e.Error != null)
            {
                Trace.TraceError("Failed to stop tracking the remote service - {0}", e.Error);
                _clientConnectivityTracker.InformClientDown();
                _serviceConnectivityTracker.InformServiceDown();
            }

            // The reason is RemoteDisconnect, so TerminateCommunication does not send the down
            // notifications a second time.
            TerminateCommunication(ServiceCommunicationTerminationReasons.RemoteDisconnect);
            ApproveDisconnection();
        }

        /// <summary>
        /// If confirming to the service fails, the just-opened connection is torn down with reason
        /// HandshakeConfirmationFailure.
        /// </summary>
        protected virtual void ApproveConnection()
        {
            try
            {
                _serviceConnectivityTracker.ApproveConnected();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed during initialization handshake confirmation - {0}", ex);
                HandleApproveConnectionException();
            }
        }

        /// <summary>
        /// Failures here are only traced, because the local state is already disconnected.
        /// </summary>
        protected virtual void ApproveDisconnection()
        {
            try
            {
                _serviceConnectivityTracker.ApproveDisconnected();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed during termination handshake confirmation - {0}", ex);
            }
        }

        #endregion

        #region Helper methods

        protected virtual string ServiceExeName
        {
            get
            {
                // Resolved lazily once from the executable path and then cached. A null result
                // would be looked up again on every access.
                if (_serviceExeName == null)
                {
                    _serviceExeName = Utilities.GetTestingToolExeName(Application.ExecutablePath);
                    _logger.WriteLine(OwnerName, string.Format("The service executable name {0}", _serviceExeName));
                }
                return _serviceExeName;
            }
        }
        #endregion

        protected TTestingToolInterface TestingToolAgent
        {
            get
            {
                return _testingToolAgent;
            }
        }

        #region Events Methods

        protected virtual void OnLaunched()
        {
            // Do nothing by default.
        }

        protected virtual void OnShutdown()
        {
            // Do nothing by default.
        }

        protected virtual void OnConnected(ServiceCommunicationInitializationReasons initializationReason)
        {
            TryRaiseConnectedEvent(initializationReason);
        }

        protected virtual void OnDisconnected(ServiceCommunicationTerminationReasons terminationReason)
        {
            // Shutdown is a local teardown, so subscribers get no Disconnected event for it. Every
            // other reason is reported.
            if (terminationReason == ServiceCommunicationTerminationReasons.Shutdown)
            {
                return;
            }

            TryRaiseDisconnectedEvent(terminationReason);
        }
        #endregion

        #endregion

        /// <summary>
        /// Create services addresses and init the properties
        /// </summary>
        private void CreateServicesAddress()
        {

            int sessionId = Process.GetCurrentProcess().SessionId;

            String serviceUUID;
            // Non-singleton apps put the session id in the UUID, giving one service per session.
            // Singletons use -1, so the UUID is the same across sessions.
            if (!_isAppSingelton)
            {
                // Create Unique serviceUUID that has the session ID in it.
                serviceUUID = ConfigurationUtilities.CreateUniqueAddress(ServiceExeName, sessionId);
            }
            else
            {
                // Create a singelton serviceUUID that doesn't have the session 
                serviceUUID = ConfigurationUtilities.CreateUniqueAddress(ServiceExeName, -1);
            }

            //Creating service Addresses 
            _clientServiceAddress = ConfigurationUtilities.GetServiceAddress<TServiceWcfClientInterface>(serviceUUID, sessionId);
            // Both endpoints share the UUID and session id and differ only by the interface type
            // each is built for.
            _testingToolServiceAddress = ConfigurationUtilities.GetServiceAddress<TTestingToolInterface>(serviceUUID, sessionId);

            var testingToolAgentResponseServiceUuid = ConfigurationUtilities.GetResponseServiceUniqueIdentifier(typeof(TTestingToolInterface), serviceUUID);
            var clientResponseServiceUuid = ConfigurationUtilities.GetResponseServiceUniqueIdentifier(typeof(TServiceWcfClientInterface), serviceUUID);

            // The response endpoints use IServiceActionResponse with a UUID derived per interface
            // type, one for the tool and one for the client.
            _testingToolresponseServiceAddress = ConfigurationUtilities.GetServiceAddress<IServiceActionResponse>(testingToolAgentResponseServiceUuid, sessionId);
            _clientServiceResponseAddress = ConfigurationUtilities.GetServiceAddress<IServiceActionResponse>(clientResponseServiceUuid, sessionId);
        }

        /// <summary>
        /// Creates a service to be used by connected clients.
        /// </summary>
        private void CreateServiceClient()
        {
            // create the proxy factory
            _clientApplicationProxyFactory = new ClientApplicationProxyFactory<TServiceClientInterface, TServiceWcfClientInterface>();
            // Passes this class as the listener, which is how the client tracker callbacks arrive
            // here.
            Proxy = _clientApplicationProxyFactory.CreateProxy(OwnerName, this, _clientServiceAddress, _clientServiceResponseAddress);


            // announcement
            _logger.WriteLine(OwnerName, string.Format("A WCF client proxy that supports the interface {0} was created", typeof(TServiceWcfClientInterface).Name));
        }

        /// <summary>
        /// Creates a service to be used by connected clients.
        /// </summary>
        private void CreateService()
        {
            // create the proxy factory
           _serviceApplicationProxyFactory = new ServiceApplicationProxyFactory();
            // Captures the current SynchronizationContext, which may be null when this is not
            // called on a UI thread.
            InitService(_serviceApplicationProxyFactory.CreateProxy(OwnerName, this, _testingToolresponseServiceAddress, TestingToolAgent, typeof(TTestingToolInterface), System.Threading.SynchronizationContext.Current));
        }

        /// <summary>
        /// Initilize the WCF service.
        /// </summary>
        private void InitService(Object proxy)
        {
            try
            {
                _managedServiceHost = new ManagedServiceHost(proxy, typeof(TTestingToolInterface), _testingToolServiceAddress, OwnerName);
                // If Open throws, _managedServiceHost is left assigned, and the cleanup in
                // ShutdownCommunicationLayer closes it.
                _managedServiceHost.Open();

                // announcement
                _logger.WriteLine(OwnerName, string.Format("A WCF service host was created that supports the interface type {0}", typeof(TTestingToolInterface).Name));
            }
            catch (Exception ex)
            {
                Trace.TraceError("Can't Init primary service {0}", ex);
                throw new ServiceInitalizationException("Can't Init primary service", ex);
            }
        }

        /// <summary>
        /// Handling Initialization handshake event
        /// </summary>
        /// <param name="initializationReason">Initialization reason</param>
        private void InitializeCommunication(ServiceCommunicationInitializationReasons initializationReason)
        {
            try
            {
                lock (_communicationLocker)
                {
                    // to be sure that we do not initalize twice 
                    // in cases the requests are arrived to the remote service separately.
                    if (!_isConnected)
                    {
                        // inform both sides if we aren't initialized by the client already
                        if (initializationReason != ServiceCommunicationInitializationReasons.RemoteConnect)
                        {
                            _clientConnectivityTracker.InformClientUp();
                            _serviceConnectivityTracker.InformServiceUp();
                        }
                        // The trackers start before _isConnected is set. If starting throws, the
                        // catch stops tracking and the state stays disconnected.
                        StartTrackingCommunication();
                        _isConnected = true;

                        _logger.TraceInformation(string.Format("Communication was initialized, reason: {0}", initializationReason));
                        // Raised while the lock is held. A Connected handler that waits on another
                        // thread which reads IsConnected will block.
                        OnConnected(initializationReason);
                    }
                }

            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to initialize communication with Client - {0}", ex);
                StopTrackingCommunication();
                throw new InitializationHandshakeException(string.Format("Failed to initialize communication with Client - {0}", ex.Message), ex);

            }
        }

        private void StartTrackingCommunication()
        {
            _clientConnectivityTracker.StartTrackingClientConnectivity();
            _serviceConnectivityTracker.StartTrackingServiceConnectivity();
        }

        private void StopTrackingCommunication()
        {
            _clientConnectivityTracker.StopTrackingClientConnectivity();
            _serviceConnectivityTracker.StopTrackingServiceConnectivity();
        }

        private void KillCommunication()
        {
            try
            {
                // Shutdown swallows disconnect failures here so that the layer teardown still
                // runs.
                TerminateCommunication(ServiceCommunicationTerminationReasons.Shutdown);
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Failed to shutown communication - {0}", ex));
            }
        }

        /// <summary>
        /// Setting the communication chanel to disconnected so we wouldn't send any information to the client.
        /// </summary>
        private void TerminateCommunication(ServiceCommunicationTerminationReasons terminationReason)
        {
            try
            {
                lock (_communicationLocker)
                {
                    // to be sure that we do not terminate twice 
                    // in cases the requests are arrived to the remote service separately.
                    if (_isConnected)
                    {
                        // Tracking stops before the notifications, so the trackers do not report
                        // failures caused by the teardown itself.
                        StopTrackingCommunication();

                        // On RemoteDisconnect the EndCommunication path has already told both
                        // sides down.
                        if (terminationReason != ServiceCommunicationTerminationReasons.RemoteDisconnect)
                        {
                            _clientConnectivityTracker.InformClientDown();
                            _serviceConnectivityTracker.InformServiceDown();
                        }

                        _isConnected = false;

                        _logger.TraceInformation(string.Format("Communication was terminated, reason: {0}", terminationReason));
                        // Like OnConnected, this runs under the lock.
                        OnDisconnected(terminationReason);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Failed to terminate communication with client - {0}", ex));
                StopTrackingCommunication();
                throw new TerminationHandshakeException(string.Format("Failed to terminate communication with client - {0}", ex.Message), ex);
            }
        }

        /// <summary>
        /// Try to raise the Connected event triggered due to the initialization handshake.
        /// </summary>
        /// <param name="initializationReason">Initialization reason</param>
        /// <returns>True if the event was raised, otherwise false</returns>
        private bool TryRaiseConnectedEvent(ServiceCommunicationInitializationReasons initializationReason)
        {
            try
            {
                // Handler exceptions are traced and reported as false, and they never reach the
                // handshake.
                if (_connectedEvent != null)
                {
                    _connectedEvent(this, new ServiceConnectedEventArgs(initializationReason));
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while raising the connected event - {0} ", ex);
                return false;
            }
        }

        /// <summary>
        /// Try to raise the Disconnected event triggered due to the termination handshake.
        /// </summary>
        /// <param name="terminationReason">Termination reason</param>
        /// <returns>True if the event was raised, otherwise false</returns>
        private bool TryRaiseDisconnectedEvent(ServiceCommunicationTerminationReasons terminationReason)
        {
            try
            {
                if (_disconnectedEvent != null)
                {
                    _disconnectedEvent(this, new ServiceDisconnectedEventArgs(terminationReason));
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while raising the disconnected event - {0} ", ex);
                return false;
            }
        }

        /// <summary>
        /// Try to end the communication with the client
        /// </summary>
        /// <returns>True if the communication end was done successfuly, otherwise false</returns>
        private bool TryEndCommunication()
        {
            try
            {
                EndCommunication();
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to perform communication termination handshake {0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Try to recover from exceptions encountered in InitCommunicationLayer
        /// </summary>
        private void HandleInitCommunicationLayerExceptions()
        {
            try
            {
                ShutdownCommunicationLayer();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to handle InitCommunicationLayer, Exception - {0}", ex);
            }
        }

        /// <summary>
        /// Try to recover from exceptions encountered in ApproveConnection
        /// </summary>
        private void HandleApproveConnectionException()
        {
            try
            {
                // Close the connection and make sure the communication doesn't continue
                TerminateCommunication(ServiceCommunicationTerminationReasons.HandshakeConfirmationFailure);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to handle Approve Connection Exception, Exception - {0}", ex);
            }
        }

        #region Protocol Events

        /// <summary>
        /// The trackers register themselves here, and the handshake methods depend on these fields
        /// being non-null.
        /// </summary>
        public void OnServiceTrackerInitialized(IServiceConnectivityTracker sender)
        {
            _serviceConnectivityTracker = sender;
        }

        public void OnServiceTrackerTerminated(IServiceConnectivityTracker sender)
        {
            _serviceConnectivityTracker = null;
        }

        public void OnPollingFailure(IServiceConnectivityTracker sender)
        {
            // Close the connection to make sure the service doesn't continue
            TerminateCommunication(ServiceCommunicationTerminationReasons.PollingFailure);
        }

        public void OnCommandUnavailable(IServiceConnectivityTracker sender)
        {
            // Close the connection to make sure the service doesn't continue
            TerminateCommunication(ServiceCommunicationTerminationReasons.RequestFailure);
        }

        public void OnClientTrackerInitialized(IClientConnectivityTracker sender)
        {
            _clientConnectivityTracker = sender;
        }

        public void OnClientTrackerTerminated(IClientConnectivityTracker sender)
        {
            _clientConnectivityTracker = null;
        }

        public void OnRemoteServiceBeginCommunication(IClientConnectivityTracker sender, bool pollingEnabled, double pollingInterval)
        {
            // Initiate the communication
            try
            {
                // Idle timeout applies only when the client polls and idle timeout is enabled
                // locally. With a 60 client interval, idleInterval is 180.
                bool idle = pollingEnabled && _clientIdleTimeoutEnabled;
                double idleInterval = pollingInterval * _clientIdleIntervalMultiplier;
                BeginCommunication(idle, idleInterval);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to start communication with the client - {0}", ex);
                throw new CommunicationInitException("Failed to start communication with the client", ex);
            }
        }

        public void OnRemoteServiceEndCommunication(IClientConnectivityTracker sender)
        {
            // Failures are traced and swallowed so the client's end request does not fault.
            TryEndCommunication();
        }

        public void OnRemoteServiceConnected(IClientConnectivityTracker sender)
        {
            throw new NotImplementedException("This is not a currently supported flow.");
        }

        public void OnRemoteServiceDisconnected(IClientConnectivityTracker sender)
        {
            throw new NotImplementedException("This is not a currently supported flow.");
        }

        public void OnClientIdleTimeout(IClientConnectivityTracker sender)
        {
            // Close the connection to make sure the service doesn't continue
            TerminateCommunication(ServiceCommunicationTerminationReasons.IdleTimeout);
        }

        public void OnCallbackUnavailable(IClientConnectivityTracker sender)
        {
            // Close the connection to make sure the service doesn't continue
            TerminateCommunication(ServiceCommunicationTerminationReasons.RequestCallbackFailure);
        }

        #endregion

        #region IDispose Members

        /// <summary>
        /// Dispose the seccion.
        /// </summary>
        public void Dispose()
        {
            // Dispose of the tool
            Dispose(true);
        }

        /// <summary>
        /// Disoose the current instance
        /// </summary>
        /// <param name="disposing">indicates the dispose was scheduled</param>
        protected virtual void Dispose(bool disposing)
        {

            // Shutdown is attempted only on the first dispose, and any error from it is discarded.
            // _disposed is set even when disposing is false.
            if (!_disposed)
            {
                if (disposing)
                {
                    // if we've shutdown the communication just dispose the client proxy
                    if (_isLaunched)
                    {
                        string message;
                        TryShutdown(out message);
                    }

                    if (_semaphore != null)
                    {
                        _semaphore.Dispose();
                    }
                }
            }
            _disposed = true;
        }
        #endregion


    }
}
