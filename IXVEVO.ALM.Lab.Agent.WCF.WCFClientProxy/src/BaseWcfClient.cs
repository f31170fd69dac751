/*
 * Connect works in a fixed order: it finds the executable, optionally launches it, derives the
 * four addresses, hosts the agent service, builds the proxy and then blocks until the tool
 * confirms. The tracker fields are set only by the listener callbacks, which also set the two
 * handshake events or end the link with a reason. _isConnected and _isDisconnecting, guarded by
 * _communicationLocker, decide whether a termination runs at all and whether DisconnectedEvent is
 * raised. The same teardown that Disconnect and Dispose use also clears leftovers before each new
 * connection.
 */
using System;
using System.Diagnostics;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.ALM.Lab.Agent.WCF.Common.ProcessLauncher;
using IXVEVO.ALM.Lab.Agent.WCF.WCFServerInfrastructure;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFClientProxy
{
    /// <summary>
    /// The agent's end of the link to a testing tool's WCF service: launches the tool's service
    /// process, hosts the agent service the tool reports to, builds the proxy to the tool and runs
    /// the connect and disconnect handshake that the tool's BaseServiceWithClient answers.
    /// TExtended is the proxy's contract (TService plus its AsyncX forms), TAgentServiceImpl the
    /// class of the hosted agent service.
    /// </summary>
    public class BaseWcfClient<TExtended, TService, TAgentService, TAgentServiceImpl> : IServiceConnectivityTrackerListener, IClientConnectivityTrackerListener, IDisposable
        where TExtended : TService
        where TService : class
        where TAgentService : class
        where TAgentServiceImpl : class, TAgentService
    {
        /// <summary>
        /// Used as the log source and passed to the factories and the host. The default process
        /// creator takes the value held when the base constructor runs. A subclass that changes
        /// this field in its own constructor body therefore does not rename that creator.
        /// </summary>
        protected string OwnerName = "WCF Client";

        private readonly Guid _testingToolGuid;
        private readonly IServiceProcessCreator _serviceProcessCreator;
        /// <summary>
        /// Guards _isConnected and _isDisconnecting, and the tracker start and stop sequences that
        /// change them together.
        /// </summary>
        private readonly object _communicationLocker = new object();
        /// <summary>
        /// Manual-reset events set by OnRemoteServiceConnected and OnRemoteServiceDisconnected.
        /// Each handshake resets its event before sending its request, so a signal left from an
        /// earlier link cannot count as the new confirmation.
        /// </summary>
        private readonly ManualResetEvent _connectedSignal = new ManualResetEvent(false);
        private readonly ManualResetEvent _disconnectedSignal = new ManualResetEvent(false);

        /// <summary>
        /// Set only when Connect is asked to launch. Disconnect kills the tool process only while
        /// this is non-null.
        /// </summary>
        private ServiceProcessLauncher _serviceProcessLauncher;
        private ClientApplicationProxyFactory<TExtended, TService> _clientApplicationProxyFactory;
        private ServiceApplicationProxyFactory _serviceApplicationProxyFactory;
        private ManagedServiceHost _managedServiceHost;
        /// <summary>
        /// Both tracker fields are assigned and cleared only by the tracker initialized and
        /// terminated callbacks, so they can be null. The termination paths check them before use.
        /// </summary>
        private IServiceConnectivityTracker _serviceConnectivityTracker;
        private IClientConnectivityTracker _clientConnectivityTracker;

        private TExtended _proxy;
        private TAgentServiceImpl _clientService;

        private string _serviceExeName;
        private int _serviceSessionId;
        /// <summary>
        /// Starts true and is overwritten only by LaunchServiceHost. A Connect without a launch
        /// therefore uses the value from the last launch, or true if there was none.
        /// </summary>
        private bool _isServiceSingelton = true;
        private string _testingToolServiceAddress;
        private string _testingToolResponseServiceAddress;
        private string _clientServiceAddress;
        private string _clientServiceResponseAddress;

        /// <summary>
        /// Read once at construction. The polling flag and interval go to the tool in
        /// BeginCommunication, and the idle-timeout flag gates idle tracking of the tool as a
        /// client.
        /// </summary>
        private readonly bool _pollingEnabled;
        private readonly double _pollingInterval;
        private readonly bool _clientIdleTimeoutEnabled;
        /// <summary>
        /// _isDisconnecting is true only while this client's own Disconnect runs the handshake.
        /// During that time it keeps TerminateCommunication from raising DisconnectedEvent.
        /// </summary>
        private bool _isConnected;
        private bool _isDisconnecting;
        private bool _disposed;

        private EventHandler<ClientConnectedEventArgs> _connectedEvent;
        private EventHandler<ClientDisconnectedEventArgs> _disconnectedEvent;

        public BaseWcfClient(Guid testingToolGuid, IServiceProcessCreator serviceProcessCreator)
        {
            LoggerProvider.StartListener();

            _testingToolGuid = testingToolGuid;
            _serviceProcessCreator = serviceProcessCreator ?? new ServiceProcessCreator(OwnerName);
            _pollingEnabled = ConfigurationUtilities.DefaultPollingEnabled;
            _pollingInterval = CommunicationConstants.DEFAULT_POLLING_INTERVAL;
            _clientIdleTimeoutEnabled = CommunicationConstants.DEFAULT_IDLE_TIMEOUT_ENABLED;
        }

        #region Properties

        /// <summary>
        /// The proxy to the testing tool's service; calls on it wait for the tool's end of action.
        /// </summary>
        public TExtended Proxy
        {
            // Null until the first successful InitCommunicationLayer; Disconnect does not clear
            // it.
            get { return _proxy; }
        }

        /// <summary>
        /// The agent service the testing tool reports progress and results to. It stays set after a
        /// disconnect, so handlers can be removed then.
        /// </summary>
        public TAgentServiceImpl ClientService
        {
            get { return _clientService; }
        }

        public bool IsConnected
        {
            get
            {
                // Taking the lock makes the read wait for any connect or terminate step that is
                // changing the state.
                lock (_communicationLocker)
                {
                    return _isConnected;
                }
            }
        }

        #endregion

        #region Events

        public event EventHandler<ClientConnectedEventArgs> ConnectedEvent
        {
            add { _connectedEvent += value; }
            remove { _connectedEvent -= value; }
        }

        /// <summary>
        /// Raised when the link ends for any reason other than this client's own Disconnect.
        /// </summary>
        public event EventHandler<ClientDisconnectedEventArgs> DisconnectedEvent
        {
            add { _disconnectedEvent += value; }
            remove { _disconnectedEvent -= value; }
        }

        #endregion

        #region Connectivity API

        /// <summary>
        /// Connects to the testing tool installed for almServer. With launchServiceHost the tool's
        /// service process is started (or found running) first. A tool that is not installed or
        /// cannot be launched gives ServiceHostInitException; any other failure
        /// CommunicationInitException.
        /// </summary>
        public void Connect(bool launchServiceHost, string almServer, string wcfInstallerXsdPath)
        {
            LoggerProvider.Logger.EnterFunction(OwnerName);
            try
            {
                // An already connected client returns at once, without looking up or launching the
                // tool again.
                if (IsConnected)
                {
                    return;
                }

                // The path is looked up even when no launch is asked for, because
                // CreateServicesAddress needs the exe name from it.
                string serviceHostPath = GetServiceHostPath(almServer, wcfInstallerXsdPath);
                if (launchServiceHost)
                {
                    LaunchServiceHost(serviceHostPath);
                }

                try
                {
                    // Disposes any factories and host left from an earlier link or a failed
                    // attempt before new ones are built. On a first Connect it does nothing.
                    ShutdownCommunicationLayer();
                    CreateServicesAddress(serviceHostPath);
                    InitCommunicationLayer();
                    InitializeCommunication();
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Can't establish communication with the testing tool service Exception {0}", ex);
                    // Resets the connected flag and tears down whatever part of the layer was
                    // built. Its own errors are only traced, so the original failure is the one
                    // wrapped below.
                    HandleInitCommunicationLayerExceptions();
                    // A handshake timeout, thrown as InitializationHandshakeException, is also
                    // wrapped here and reaches the caller as the inner exception.
                    throw new CommunicationInitException("Can't establish communication with the testing tool service", ex);
                }
            }
            finally
            {
                LoggerProvider.Logger.ExitFunction(OwnerName);
            }
        }

        public bool TryDisconnect(bool closeServiceHostProcess, out string message)
        {
            try
            {
                // Dispose calls this with false, so disposing never kills the tool process.
                Disconnect(closeServiceHostProcess);
                message = "Disconnected from service.";
                return true;
            }
            catch (Exception ex)
            {
                // This is the message of the wrapping CommunicationShutdownException, not of the
                // inner cause. The cause appears only in the trace that Disconnect writes.
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the termination handshake when connected, closes the communication layer and, with
        /// closeServiceHostProcess, kills the testing tool's service process.
        /// </summary>
        public void Disconnect(bool closeServiceHostProcess)
        {
            LoggerProvider.Logger.EnterFunction(OwnerName);
            try
            {
                // The handshake runs only on a live link. Otherwise only the local teardown below
                // runs, which also cleans up after a link the tool already ended.
                if (IsConnected)
                {
                    TerminateCommunication();
                }
                // Runs even when not connected, so a Disconnect after a failed or dropped link
                // still closes the host and the factories.
                ShutdownCommunicationLayer();

                // Without a launcher, that is when no Connect of this client asked for a launch,
                // the flag has no effect.
                if (closeServiceHostProcess && _serviceProcessLauncher != null)
                {
                    _serviceProcessLauncher.KillTestingServiceHost();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to disconnect from the testing tool service - {0}", ex);
                // Any failure, whether from the handshake, the teardown or the kill, is traced and
                // rethrown wrapped. TryDisconnect turns this into false.
                throw new CommunicationShutdownException("Failed to disconnect from the testing tool service", ex);
            }
            finally
            {
                LoggerProvider.Logger.ExitFunction(OwnerName);
            }
        }

        /// <summary>
        /// Drops the calls still waiting for the tool's answer.
        /// </summary>
        public void ClearProxy()
        {
            if (_clientApplicationProxyFactory != null)
            {
                _clientApplicationProxyFactory.ClearProxy();
            }
        }

        #endregion

        #region Launch and addresses

        private string GetServiceHostPath(string almServer, string wcfInstallerXsdPath)
        {
            string serviceHostPath;
            try
            {
                serviceHostPath = Utilities.GetTestingToolExePath(_testingToolGuid, almServer, wcfInstallerXsdPath);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to find the testing tool {0} - {1}", _testingToolGuid, ex);
                // IsServiceNotInstalled is false here because the lookup itself failed, for
                // example during the session impersonation it may do. That failure says nothing
                // about whether the tool is installed.
                throw new ServiceHostInitException(string.Format("Failed to find the testing tool {0}", _testingToolGuid), false, ex);
            }

            if (string.IsNullOrEmpty(serviceHostPath))
            {
                Trace.TraceError("The testing tool {0} is not installed for the server {1}", _testingToolGuid, almServer);
                // A null or empty path means no installation record matched this GUID and server.
                // IsServiceNotInstalled is therefore true, so callers can tell this case apart
                // from a failed lookup.
                throw new ServiceHostInitException(string.Format("The testing tool {0} is not installed for the server {1}", _testingToolGuid, almServer), true);
            }
            return serviceHostPath;
        }

        private void LaunchServiceHost(string serviceHostPath)
        {
            try
            {
                _serviceProcessLauncher = new ServiceProcessLauncher(serviceHostPath);
                _serviceProcessLauncher.LauncheServiceHost<TService>(_serviceProcessCreator);
                // The launcher's session id and singleton flag feed CreateServicesAddress, so the
                // addresses match the launched process.
                _serviceSessionId = _serviceProcessLauncher.TestingToolSessionId;
                _isServiceSingelton = _serviceProcessLauncher.IsProcessSingelton;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to launch the testing tool service {0} - {1}", serviceHostPath, ex);
                // Wrapped with IsServiceNotInstalled false, because the tool was found but could
                // not be launched.
                throw new ServiceHostInitException(string.Format("Failed to launch the testing tool service {0}", serviceHostPath), false, ex);
            }
        }

        /// <summary>
        /// The same addresses the tool's BaseServiceWithClient builds from its exe name and session:
        /// a singleton tool's service name leaves the session out.
        /// </summary>
        private void CreateServicesAddress(string serviceHostPath)
        {
            _serviceExeName = Utilities.GetTestingToolExeName(serviceHostPath);
            if (_serviceProcessLauncher == null)
            {
                // Without a launch, the addresses are built from the agent process's own Windows
                // session.
                _serviceSessionId = Process.GetCurrentProcess().SessionId;
            }

            // Example: the path "C:\Tools\Tool.exe" gives the exe name "Tool". A singleton tool
            // then gets CreateUniqueAddress("Tool", -1), and a per-session tool in session 2 gets
            // CreateUniqueAddress("Tool", 2).
            string serviceUUID = _isServiceSingelton
                ? ConfigurationUtilities.CreateUniqueAddress(_serviceExeName, -1)
                : ConfigurationUtilities.CreateUniqueAddress(_serviceExeName, _serviceSessionId);

            // All four addresses derive from the same serviceUUID and session. The first two
            // differ by contract type. The two response addresses use IServiceActionResponse with
            // an identifier built from each side's contract type.
            _testingToolServiceAddress = ConfigurationUtilities.GetServiceAddress<TService>(serviceUUID, _serviceSessionId);
            _clientServiceAddress = ConfigurationUtilities.GetServiceAddress<TAgentService>(serviceUUID, _serviceSessionId);
            _testingToolResponseServiceAddress = ConfigurationUtilities.GetServiceAddress<IServiceActionResponse>(
                ConfigurationUtilities.GetResponseServiceUniqueIdentifier(typeof(TService), serviceUUID), _serviceSessionId);
            _clientServiceResponseAddress = ConfigurationUtilities.GetServiceAddress<IServiceActionResponse>(
                ConfigurationUtilities.GetResponseServiceUniqueIdentifier(typeof(TAgentService), serviceUUID), _serviceSessionId);
        }

        #endregion

        #region Communication layer

        private void InitCommunicationLayer()
        {
            // The agent service is hosted first, so the tool can answer as soon as it is called.
            _serviceApplicationProxyFactory = new ServiceApplicationProxyFactory();
            // The factory creates the agent service instance from TAgentServiceImpl with an empty
            // argument list and the response address. The result is cast, so any other returned
            // type fails here with InvalidCastException, which Connect wraps.
            _clientService = (TAgentServiceImpl)_serviceApplicationProxyFactory.CreateProxy(OwnerName, this, new object[0],
                _clientServiceResponseAddress, typeof(TAgentService), typeof(TAgentServiceImpl));
            _managedServiceHost = new ManagedServiceHost(_clientService, typeof(TAgentService), _clientServiceAddress, OwnerName);
            _managedServiceHost.Open();
            LoggerProvider.Logger.WriteLine(OwnerName, string.Format("A WCF service host was created that supports the interface type {0}", typeof(TAgentService).Name));

            _clientApplicationProxyFactory = new ClientApplicationProxyFactory<TExtended, TService>();
            // The proxy targets the tool's address paired with the tool's response address. This
            // object is passed as the listener, as with the service factory.
            _proxy = _clientApplicationProxyFactory.CreateProxy(OwnerName, this, _testingToolServiceAddress, _testingToolResponseServiceAddress);
            LoggerProvider.Logger.WriteLine(OwnerName, string.Format("A WCF client proxy that supports the interface {0} was created", typeof(TService).Name));
        }

        private void ShutdownCommunicationLayer()
        {
            // Each part is disposed and set to null, so calling this again, or before any Connect,
            // skips it.
            if (_clientApplicationProxyFactory != null)
            {
                _clientApplicationProxyFactory.Dispose();
                _clientApplicationProxyFactory = null;
            }

            if (_serviceApplicationProxyFactory != null)
            {
                _serviceApplicationProxyFactory.Dispose();
                _serviceApplicationProxyFactory = null;
            }

            if (_managedServiceHost != null)
            {
                _managedServiceHost.TryClose();
                ((IDisposable)_managedServiceHost).Dispose();
                _managedServiceHost = null;
            }
        }

        private void HandleInitCommunicationLayerExceptions()
        {
            try
            {
                lock (_communicationLocker)
                {
                    // Cleared before the teardown, so IsConnected reads false even if the teardown
                    // throws.
                    _isConnected = false;
                }
                ShutdownCommunicationLayer();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to handle InitCommunicationLayer, Exception - {0}", ex);
            }
        }

        #endregion

        #region Handshake

        /// <summary>
        /// Asks the tool to begin; the tool begins its own side towards this client and confirms
        /// with Connected. Tracking starts once that confirmation arrives.
        /// </summary>
        private void InitializeCommunication()
        {
            _connectedSignal.Reset();
            // The service tracker must already have been set by OnServiceTrackerInitialized. The
            // request carries this client's polling settings to the tool.
            _serviceConnectivityTracker.BeginCommunication(_pollingEnabled, _pollingInterval);

            // With the timeout enabled, the wait ends after the configured time. Otherwise it
            // blocks until OnRemoteServiceConnected sets the event, however long that takes.
            bool confirmed = CommunicationConstants.DEFAULT_INIT_COMMUNICATION_HANDSHAKE_TIMEOUT_ENABLED
                ? _connectedSignal.WaitOne(CommunicationConstants.DEFAULT_INIT_COMMUNICATION_HANDSHAKE_TIMEOUT)
                : _connectedSignal.WaitOne();
            if (!confirmed)
            {
                // Thrown before _isConnected is set, so Connect's handler tears the layer down and
                // reports a failed connect.
                throw new InitializationHandshakeException(string.Format("The testing tool service did not confirm the connection within {0} ms",
                    CommunicationConstants.DEFAULT_INIT_COMMUNICATION_HANDSHAKE_TIMEOUT));
            }

            lock (_communicationLocker)
            {
                // Marking the service up and starting both trackers happen in one locked block
                // with the flag. No termination can therefore run between tracking starting and
                // the link counting as connected.
                _serviceConnectivityTracker.InformServiceUp();
                _clientConnectivityTracker.StartTrackingClientConnectivity();
                _serviceConnectivityTracker.StartTrackingServiceConnectivity();
                _isConnected = true;
                LoggerProvider.Logger.TraceInformation(OwnerName, string.Format("Communication was initialized, reason: {0}", ClientCommunicationInitializationReasons.Connect));
            }
            // Raised after the lock is released, so a handler that waits on another thread using
            // this client cannot deadlock on _communicationLocker.
            TryRaiseConnectedEvent(ClientCommunicationInitializationReasons.Connect);
        }

        /// <summary>
        /// Asks the tool to end; the tool ends its side and confirms with Disconnected. Without a
        /// confirmation in time the link is ended here anyway.
        /// </summary>
        private void TerminateCommunication()
        {
            lock (_communicationLocker)
            {
                // Set before the request is sent. If the tool's end request or a tracker failure
                // ends the link during the handshake, DisconnectedEvent is then not raised for
                // this client's own disconnect. Tracking stops before the tool is asked to end.
                _isDisconnecting = true;
                StopTrackingCommunication();
            }
            try
            {
                _disconnectedSignal.Reset();
                _serviceConnectivityTracker.EndCommunication();

                bool confirmed = CommunicationConstants.DEFAULT_TERMINATE_COMMUNICATION_HANDSHAKE_TIMEOUT_ENABLED
                    ? _disconnectedSignal.WaitOne(CommunicationConstants.DEFAULT_TERMINATE_COMMUNICATION_HANDSHAKE_TIMEOUT)
                    : _disconnectedSignal.WaitOne();
                // A missing confirmation is only traced. The link is ended locally anyway, and
                // Disconnect does not fail because of it.
                if (!confirmed)
                {
                    Trace.TraceError("The testing tool service did not confirm the disconnection within {0} ms",
                        CommunicationConstants.DEFAULT_TERMINATE_COMMUNICATION_HANDSHAKE_TIMEOUT);
                }
                // Does nothing if OnRemoteServiceEndCommunication already ended the link during
                // the wait, because _isConnected is then false.
                TerminateCommunication(ClientCommunicationTerminationReasons.Disconnect);
            }
            finally
            {
                lock (_communicationLocker)
                {
                    // Cleared in finally, so a failed handshake does not keep suppressing
                    // DisconnectedEvent for later links.
                    _isDisconnecting = false;
                }
            }
        }

        /// <summary>
        /// Ends the link locally. Subscribers hear of it unless this client's own Disconnect ended
        /// it.
        /// </summary>
        private void TerminateCommunication(ClientCommunicationTerminationReasons terminationReason)
        {
            bool raiseEvent;
            lock (_communicationLocker)
            {
                // Makes the method idempotent. The tool's end request, a tracker failure and this
                // client's own Disconnect can each call it. Only the first call that finds the
                // link up does the work and decides on the event.
                if (!_isConnected)
                {
                    return;
                }
                StopTrackingCommunication();
                // The trackers may already have been cleared by their terminated callbacks, hence
                // the null checks.
                if (_clientConnectivityTracker != null)
                {
                    _clientConnectivityTracker.InformClientDown();
                }
                if (_serviceConnectivityTracker != null)
                {
                    _serviceConnectivityTracker.InformServiceDown();
                }
                _isConnected = false;
                // Captured under the lock so the decision matches the state at termination, while
                // the event itself is raised after the lock is released.
                raiseEvent = !_isDisconnecting;
                LoggerProvider.Logger.TraceInformation(OwnerName, string.Format("Communication was terminated, reason: {0}", terminationReason));
            }

            if (raiseEvent)
            {
                TryRaiseDisconnectedEvent(terminationReason);
            }
        }

        private void StopTrackingCommunication()
        {
            if (_clientConnectivityTracker != null)
            {
                _clientConnectivityTracker.StopTrackingClientConnectivity();
            }
            if (_serviceConnectivityTracker != null)
            {
                _serviceConnectivityTracker.StopTrackingServiceConnectivity();
            }
        }

        private void TryRaiseConnectedEvent(ClientCommunicationInitializationReasons initializationReason)
        {
            try
            {
                // Exceptions from subscribers are traced and dropped, so a failing handler cannot
                // make Connect fail after the link is already up.
                if (_connectedEvent != null)
                {
                    _connectedEvent(this, new ClientConnectedEventArgs(initializationReason));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while raising the connected event - {0} ", ex);
            }
        }

        private void TryRaiseDisconnectedEvent(ClientCommunicationTerminationReasons terminationReason)
        {
            try
            {
                // A throwing handler is traced and does not reach the tracker callback or the
                // Disconnect that ended the link.
                if (_disconnectedEvent != null)
                {
                    _disconnectedEvent(this, new ClientDisconnectedEventArgs(terminationReason));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while raising the disconnected event - {0} ", ex);
            }
        }

        #endregion

        #region Protocol Events

        public void OnServiceTrackerInitialized(IServiceConnectivityTracker sender)
        {
            // The tracker references arrive only through these callbacks; the handshake and
            // termination code read them from the fields.
            _serviceConnectivityTracker = sender;
        }

        public void OnServiceTrackerTerminated(IServiceConnectivityTracker sender)
        {
            _serviceConnectivityTracker = null;
        }

        public void OnPollingFailure(IServiceConnectivityTracker sender)
        {
            // Each failure callback ends the link with its own reason. That reason is what
            // DisconnectedEvent subscribers receive, unless a Disconnect of this client is
            // running.
            TerminateCommunication(ClientCommunicationTerminationReasons.PollingFailure);
        }

        public void OnCommandUnavailable(IServiceConnectivityTracker sender)
        {
            TerminateCommunication(ClientCommunicationTerminationReasons.RequestFailure);
        }

        public void OnClientTrackerInitialized(IClientConnectivityTracker sender)
        {
            _clientConnectivityTracker = sender;
        }

        public void OnClientTrackerTerminated(IClientConnectivityTracker sender)
        {
            _clientConnectivityTracker = null;
        }

        /// <summary>
        /// The tool begins its side of the link: the tool is tracked as this service's client.
        /// </summary>
        public void OnRemoteServiceBeginCommunication(IClientConnectivityTracker sender, bool pollingEnabled, double pollingInterval)
        {
            // Idle tracking of the tool runs only when the tool polls and idle timeout is enabled
            // here. The idle interval scales the tool's polling interval: with a ratio of 3, a
            // polling interval of 1000 would give 3000, in the same unit.
            bool idle = pollingEnabled && _clientIdleTimeoutEnabled;
            double idleInterval = pollingInterval * CommunicationConstants.POLLING_TO_IDLE__INTERVAL_RATIO;
            sender.BeginCommunication(idle, idleInterval);
            // The tool is marked up as this service's client before Connected confirms the whole
            // link.
            sender.InformClientUp();
        }

        /// <summary>
        /// The tool ends its side of the link, in answer to this client's Disconnect or on its own.
        /// </summary>
        public void OnRemoteServiceEndCommunication(IClientConnectivityTracker sender)
        {
            sender.EndCommunication();
            sender.InformClientDown();
            // Ends the link locally with reason Disconnect. During this client's Disconnect the
            // event is suppressed. When the tool ends on its own, subscribers get
            // DisconnectedEvent with reason Disconnect.
            TerminateCommunication(ClientCommunicationTerminationReasons.Disconnect);
        }

        public void OnRemoteServiceConnected(IClientConnectivityTracker sender)
        {
            // Releases the wait in InitializeCommunication. A Set with no wait pending stays set
            // until the next handshake resets the event.
            _connectedSignal.Set();
        }

        public void OnRemoteServiceDisconnected(IClientConnectivityTracker sender)
        {
            _disconnectedSignal.Set();
        }

        public void OnClientIdleTimeout(IClientConnectivityTracker sender)
        {
            TerminateCommunication(ClientCommunicationTerminationReasons.IdleTimeout);
        }

        public void OnCallbackUnavailable(IClientConnectivityTracker sender)
        {
            TerminateCommunication(ClientCommunicationTerminationReasons.RequestCallbackFailure);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    string message;
                    // Passing false leaves the tool process running. A failed disconnect is only
                    // traced, so Dispose does not throw because of it.
                    if (!TryDisconnect(false, out message))
                    {
                        Trace.TraceError("Failed to disconnect while disposing - {0}", message);
                    }
                    // The handshake events are closed only on an explicit Dispose.
                    _connectedSignal.Close();
                    _disconnectedSignal.Close();
                }
            }
            _disposed = true;
        }

        #endregion
    }
}
