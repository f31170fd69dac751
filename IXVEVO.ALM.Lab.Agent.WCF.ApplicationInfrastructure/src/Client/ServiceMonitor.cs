/*
 * Tracks whether a remote WCF service can be reached from the client and tells that service about
 * the client's connection state. StartCommunication sends BeginConnection with the polling
 * settings. InformServiceUp and InformServiceDown set the alive flag, and most other operations
 * check that flag before acting. StartMonitorService arms a timer that sends IsServiceAlive on
 * each interval. Requests bracketed by TryBeginRequest and TryEndRequest pause that timer, and it
 * resumes only when the pending count drops back to zero. Every outgoing call and every
 * pending-count change happens under _communicationLock, so handshakes, polls and request counting
 * are serialized.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Timers;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.WCFClientInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Errors;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using Timer = System.Timers.Timer;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    internal sealed class ServiceMonitor : IServiceMonitor
    {
        /// <summary>
        /// A poll counts as failed only on the fifth consecutive failed IsServiceAlive call; the
        /// four failures before it are logged as retries and treated as successes.
        /// </summary>
        private const int NumberOfPollingRetries = 5;

        private bool _disposed;
        private bool _isServiceAlive;
        /// <summary>
        /// While this count is above zero the polling timer stays stopped.
        /// </summary>
        private int _pendingRequestCount;
        /// <summary>
        /// The Elapsed handler stops the timer on entry and restarts it only after a successful
        /// poll, so AutoReset does not queue polls behind a slow one; the timer object is also the
        /// lock for starting, stopping and reconfiguring it.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Set by the first Init call that supplies a listener; later calls do not replace it.
        /// </summary>
        private IServiceMonitorListener _listener;
        /// <summary>
        /// Monitor locks are reentrant, so the Send helpers can take this lock again while the
        /// public methods already hold it.
        /// </summary>
        private readonly object _communicationLock = new object();
        /// <summary>
        /// Guards writes of _isServiceAlive and the IsServiceAlive getter.
        /// </summary>
        private readonly object _flagLock = new object();
        /// <summary>
        /// Guards StartMonitorService, StopMonitorService and the PollingEnabled getter.
        /// </summary>
        private readonly object _monitorLock = new object();
        /// <summary>
        /// Guards Init, Dispose and the IsInitialized getter.
        /// </summary>
        private readonly object _initLock = new object();
        private readonly object _requestCountLock = new object();
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;
        private readonly string _ownerName;
        private readonly Binding _binding;
        private readonly EndpointAddress _endPointAddress;
        private bool _pollingEnabled;
        private bool _isInitialized;
        /// <summary>
        /// Counts consecutive failed polls; a successful poll or the fifth failure resets it to
        /// zero.
        /// </summary>
        private int _pollingRetryNumber;
        /// <summary>
        /// An action run against a fresh proxy channel inside PerformBaseWcfServiceAction.
        /// </summary>
        private delegate void BaseWcfServiceAction(IBaseWCFService baseWcfService);

        public ServiceMonitor(
            string ownerName,
            Binding binding,
            EndpointAddress remoteAddress)
        {
            _ownerName = ownerName;
            _binding = binding;
            // The IBaseWCFService type name is appended directly to the text of the given address,
            // with no separator added, so all base-service calls go to that derived endpoint
            // rather than to remoteAddress itself.
            _endPointAddress = new EndpointAddress(
                remoteAddress + typeof (IBaseWCFService).Name);

            // The timer is created stopped with its default interval, and it cannot start before
            // StartCommunication has set _pollingEnabled and the real interval.
            _timer = new Timer();
            _timer.Enabled = false;
            _timer.Elapsed += OnPollingTimerElapsed;
            _timer.AutoReset = true;
        }

        private void OnPollingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the log activity name is set here for that
            // thread.
            LoggerProvider.Logger.ActivityNameForCurrentThread = "OnPollingTimerElapsed";

            // Stopping first keeps the AutoReset timer from firing again while this poll, which
            // may block on the network, is still running.
            StopPollingTimer();

            bool success;

            lock (_communicationLock)
            {
                // If the service is not alive, TryBegin fails and nothing is sent. A failed send
                // takes back its pending request. TryEnd restarts the timer only when the pending
                // count returns to zero.
                if (TryBegin())
                {
                    success = TrySendIsAlive();
                    if (success)
                    {
                        // TrySendIsAlive also returns true for the first four failures, so those
                        // polls still go through TryEnd and polling continues; failures 1 to 4 log
                        // 4, 3, 2 and 1 retries left.
                        success = TryEnd();
                    }
                    else
                    {
                        // The count is decremented here directly rather than through TryEnd, so
                        // the timer stays stopped after the fifth failure.
                        PendingRequestCount--;
                    }
                }
                else
                {
                    success = false;
                }
            }

            // On failure the timer is left stopped, and polling resumes only when TryEnd or
            // StartMonitorService starts it again.
            if (success)
            {
                StartPollingTimer();
            }
            else
            {
                _logger.WriteLine(_ownerName, "The client failed to reach the service during polling!");
                // This is raised after _communicationLock is released, and _listener is used
                // without a null check, so Init with a listener must have run before polling can
                // fail.
                _listener.NotifyPollingFailure();
            }
        }

        /// <summary>
        /// Only the public Dispose calls this, always with disposing true, and _disposed turns
        /// every later call into a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Holding _initLock keeps this from interleaving with Init or IsInitialized, and
                // the listener is notified last, after the timer is gone and both flags are
                // cleared.
                lock (_initLock)
                {
                    StopPollingTimer();
                    _timer.Elapsed -= OnPollingTimerElapsed;
                    _timer.Dispose();
                    _isServiceAlive = false;
                    _isInitialized = false;

                    TryNotifyServiceMonitorTerminated();
                };
            }

            _disposed = true;
        }

        /// <summary>
        /// The change is logged only when the value actually changes, so repeated InformServiceUp
        /// or InformServiceDown calls stay silent.
        /// </summary>
        private void SetIsServiceAliveFlag(bool value)
        {
            if (_isServiceAlive != value)
            {
                _isServiceAlive = value;
                _logger.WriteLine(_ownerName, string.Format("The is service alive flag has changed to: {0}", value));
            }
        }

        /// <summary>
        /// Listener exceptions are traced and swallowed so that Init completes regardless, and a
        /// null listener is skipped.
        /// </summary>
        private void TryNotifyServiceMonitorInitialized()
        {
            try
            {
                if (_listener != null)
                {
                    _listener.NotifyServiceMonitorInitialized();
                }
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occurred while notifying that the service monitor is initialized - {0} ",
                    exception);
            }
        }

        /// <summary>
        /// This follows the same rules as TryNotifyServiceMonitorInitialized, so Dispose completes
        /// even when the listener throws or Init never set one.
        /// </summary>
        private void TryNotifyServiceMonitorTerminated()
        {
            try
            {
                if (_listener != null)
                {
                    _listener.NotifyServiceMonitorTerminated();
                }
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occurred while notifying that the service monitor is terminated - {0} ",
                    exception);
            }
        }

        /// <summary>
        /// This counts a new request and pauses polling for it, but only while the service is
        /// marked alive. Any exception becomes a false result with the count unchanged. Both
        /// callers hold _communicationLock.
        /// </summary>
        private bool TryBegin()
        {
            try
            {
                // The timer is stopped before the alive check, so a call made while the service is
                // down also halts polling.
                StopPollingTimer();

                if (!_isServiceAlive)
                {
                    return false;
                }

                PendingRequestCount++;

                return true;
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occurred while attempting to begin processing a request - {0}", exception);

                return false;
            }
        }

        /// <summary>
        /// While the service is alive this decrements the count, clamps it at zero and restarts the
        /// timer once no request remains. For example, with two requests pending, the first call
        /// leaves 1 and polling stays stopped, and the second reaches 0 and restarts it. While the
        /// service is down it returns false and leaves the count unchanged.
        /// </summary>
        private bool TryEnd()
        {
            try
            {
                // The timer is stopped before the check, so it stays off while requests are still
                // pending or the service is down.
                StopPollingTimer();

                if (!_isServiceAlive)
                {
                    return false;
                }

                PendingRequestCount--;

                if (PendingRequestCount <= 0)
                {
                    // The clamp keeps an unmatched end call from pushing the count below zero.
                    PendingRequestCount = 0;
                    StartPollingTimer();
                }

                return true;
            }
            catch (Exception exception)
            {
                Trace.TraceError("An error occurred while attempting to end processing a request - {0} ", exception);

                return false;
            }
        }

        /// <summary>
        /// The timer starts only if StartCommunication enabled polling and it is not already
        /// running, so extra calls change nothing.
        /// </summary>
        private void StartPollingTimer()
        {
            lock (_timer)
            {
                if (_pollingEnabled && !_timer.Enabled)
                {
                    _timer.Start();
                }
            }
        }

        private void StopPollingTimer()
        {
            lock (_timer)
            {
                if (_timer.Enabled)
                {
                    _timer.Stop();
                }
            }
        }

        /// <summary>
        /// This returns false only on the fifth consecutive failure, and success or that fifth
        /// failure resets the counter. The counter itself is unlocked, and its only caller runs
        /// under _communicationLock.
        /// </summary>
        private bool TrySendIsAlive()
        {
            try
            {
                PerformBaseWcfServiceAction(service =>
                {
                    service.IsServiceAlive();
                });

                _pollingRetryNumber = 0;
                return true;
            }
            catch (Exception exception)
            {
                _pollingRetryNumber++;
                // Equality is checked, not greater-or-equal. The count is reset on the fatal
                // failure, so a restarted monitor counts its failures again from zero.
                if (_pollingRetryNumber == NumberOfPollingRetries)
                {
                    Trace.TraceError("Polling failed after {0} retries Failed to send is service alive polling request - {1} ",
                    _pollingRetryNumber, exception);
                    _pollingRetryNumber = 0;
                    return false;
                }
                else
                {
                    Trace.TraceError(
                    "Polling failed. Retry number: {0} , retries left: {1}", _pollingRetryNumber, NumberOfPollingRetries - _pollingRetryNumber);
                }

                return true;
            }
        }

        /// <summary>
        /// A new ManagedProxy is opened for each call and disposed afterwards. A
        /// CommunicationException is rethrown as ServiceUnavailableException, with a message naming
        /// the service interface and the current thread. WCFInfraException and any other exception
        /// are traced and rethrown unchanged.
        /// </summary>
        private void PerformBaseWcfServiceAction(BaseWcfServiceAction wcfServiceAction)
        {
            try
            {
                using (var proxy =
                     new ManagedProxy<IBaseWCFService>(_binding, _endPointAddress, _ownerName))
                {
                    wcfServiceAction(proxy.ManagedProxyChannel);
                }
            }
            catch (CommunicationException exception)
            {
                string message = string.Format(
                    Messages.ServiceIsDown,
                    typeof (IBaseWCFService).Name, Thread.CurrentThread.Name);

                Trace.TraceError(message);
                throw new ServiceUnavailableException(message, exception);
            }
            catch (WCFInfraException)
            {
                Trace.TraceError("An error occurred in the WCF infrastructure while calling a IBaseWCFService method.");
                throw;
            }
            catch (Exception)
            {
                Trace.TraceError("Unspecified exception occured while calling a IBaseWCFService method.");
                throw;
            }
        }

        /// <summary>
        /// Each Send helper takes _communicationLock again, so the call is serialized with polls
        /// even if it is made on its own.
        /// </summary>
        private void SendBeginConnection(bool enablePolling, double pollingInterval)
        {
            lock (_communicationLock)
            {
                PerformBaseWcfServiceAction(
                    service => service.BeginConnection(enablePolling, pollingInterval));
            }
        }

        private void SendEndConnection()
        {
            lock (_communicationLock)
            {
                PerformBaseWcfServiceAction(
                    service => service.EndConnection());
            }
        }

        private void SendConnected()
        {
            lock (_communicationLock)
            {
                PerformBaseWcfServiceAction(
                    service => service.Connected());
            }
        }
        
        private void SendDisconnected()
        {
            lock (_communicationLock)
            {
                PerformBaseWcfServiceAction(
                    service => service.Disconnected());
            }
        }
        
        /// <summary>
        /// The interval is in milliseconds. The System.Timers.Timer setter throws ArgumentException
        /// for zero, negative values or values above Int32.MaxValue, and StartCommunication
        /// rethrows that after BeginConnection has already been sent.
        /// </summary>
        private void SetPollingInterval(double pollingInterval)
        {
            lock (_timer)
            {
                _timer.Interval = pollingInterval;
            }
        }

        /// <summary>
        /// Only the first call with a listener takes effect: it stores the listener, marks the
        /// monitor initialized and notifies the listener. A null listener still marks the monitor
        /// initialized but leaves a later Init free to set one.
        /// </summary>
        public void Init(IServiceMonitorListener listener)
        {
            lock (_initLock)
            {
                if (_listener == null)
                {
                    _listener = listener;
                    _isInitialized = true;
                    _logger.WriteLine(_ownerName, "The service monitor is initialized.");
                    TryNotifyServiceMonitorInitialized();
                }
            }
        }

        /// <summary>
        /// This acts only while the service is not marked alive, and it does not set the alive flag
        /// itself; InformServiceUp does that. BeginConnection is sent first, then the interval, the
        /// polling flag and a zero pending count are applied in that order. The first exception
        /// stops the sequence and is traced and rethrown.
        /// </summary>
        public void StartCommunication(bool enablePolling, double pollingInterval)
        {
            lock (_communicationLock)
            {
                if (!_isServiceAlive)
                {
                    try
                    {
                        SendBeginConnection(enablePolling, pollingInterval);
                        SetPollingInterval(pollingInterval);
                        _pollingEnabled = enablePolling;
                        PendingRequestCount = 0;
                    }
                    catch (Exception exception)
                    {
                        Trace.TraceError("Failed to start communication with remote service.", exception);
                        throw;
                    }

                    string message = _pollingEnabled
                        ? string.Format(
                            "Communication with remote service started, polling interval set to {0}.",
                            pollingInterval)
                        : "Communication with remote service started, polling is disabled.";
                    _logger.WriteLine(_ownerName, message);
                }
            }
        }

        /// <summary>
        /// When the service is down this does nothing, not even logging; when it is alive, the
        /// timer starts only if polling was enabled.
        /// </summary>
        public void StartMonitorService()
        {
            lock (_monitorLock)
            {
                if (_isServiceAlive)
                {
                    StartPollingTimer();
                    string message = string.Format(
                        "Service tracking started, polling is {0}.",
                        _pollingEnabled ? "enabled" : "disabled");
                    _logger.WriteLine(_ownerName, message);
                }
            }
        }

        /// <summary>
        /// EndConnection is sent only while the service is alive. A send failure is traced and
        /// swallowed, and the polling timer is not touched here.
        /// </summary>
        public void StopCommunication()
        {
            lock (_communicationLock)
            {
                if (_isServiceAlive)
                {
                    try
                    {
                        SendEndConnection();
                    }
                    catch (Exception exception)
                    {
                        Trace.TraceError("Failed to infrom remote service that communication has stopped.", exception);
                    }

                    _logger.WriteLine(_ownerName, "Informed remote service that communication stopped.");
                }
            }
        }

        /// <summary>
        /// Connected is sent only while the service is alive, and send failures are swallowed as in
        /// StopCommunication.
        /// </summary>
        public void ConfirmConnect()
        {
            lock (_communicationLock)
            {
                if (_isServiceAlive)
                {
                    try
                    {
                        SendConnected();
                    }
                    catch (Exception exception)
                    {
                        Trace.TraceError("Failed to send connection confirmation.", exception);
                    }

                    _logger.WriteLine(_ownerName, "Informed remote service that the connection is confirmed.");
                }
            }
        }

        /// <summary>
        /// Unlike the other handshakes, Disconnected is sent only while the service is marked not
        /// alive, so InformServiceDown must come first for this call to send anything.
        /// </summary>
        public void ConfirmDisconnect()
        {
            lock (_communicationLock)
            {
                if (!_isServiceAlive)
                {
                    try
                    {
                        SendDisconnected();
                    }
                    catch (Exception exception)
                    {
                        Trace.TraceError(_ownerName, "Failed to send disconnection confirmation.", exception);
                    }

                    _logger.WriteLine(_ownerName, "Informed remote service that the disconnection is confirmed.");
                }
            }
        }

        /// <summary>
        /// The timer is stopped only while the service is alive; once the service is down, the next
        /// poll or request stops the timer instead.
        /// </summary>
        public void StopMonitorService()
        {
            lock (_monitorLock)
            {
                if (_isServiceAlive)
                {
                    StopPollingTimer();
                    _logger.WriteLine(_ownerName, "Service tracking stopped.");
                }
            }
        }

        /// <summary>
        /// A false result means the service is down or an error occurred, and in that case the
        /// count is unchanged.
        /// </summary>
        public bool TryBeginRequest()
        {
            lock (_communicationLock)
            {
                if (!TryBegin())
                {
                    return false;
                }

                _logger.WriteLine(
                    _ownerName,
                    string.Format("Begining request, total concurent request count is: {0}", PendingRequestCount));

                return true;
            }
        }

        /// <summary>
        /// This must pair with a successful TryBeginRequest. If the service went down in between,
        /// it returns false and leaves the count raised until StartCommunication resets it to zero.
        /// </summary>
        public bool TryEndRequest()
        {
            lock (_communicationLock)
            {
                if (!TryEnd())
                {
                    return false;
                }

                _logger.WriteLine(
                    _ownerName,
                    string.Format("Ending request, total concurent request count is: {0}", PendingRequestCount));

                return true;
            }
        }

        /// <summary>
        /// Only the flag changes here; the timer keeps running, so the next poll finds the service
        /// down and reports a polling failure to the listener.
        /// </summary>
        public void InformServiceDown()
        {
            lock (_flagLock)
            {
                SetIsServiceAliveFlag(false);
            }
        }

        public void InformServiceUp()
        {
            lock (_flagLock)
            {
                SetIsServiceAliveFlag(true);
            }
        }

        /// <summary>
        /// The interval is read under the same timer lock that SetPollingInterval uses, and it
        /// keeps the timer's default until StartCommunication sets it.
        /// </summary>
        public double PollingInterval
        {
            get
            {
                lock (_timer)
                {
                    if (_timer != null)
                    {
                        return _timer.Interval;
                    }
                }

                return Double.NaN;
            }
        }

        public bool PollingEnabled
        {
            get
            {
                lock (_monitorLock)
                {
                    return _pollingEnabled;
                }
            }
        }

        public bool IsServiceAlive
        {
            get
            {
                lock (_flagLock)
                {
                    return _isServiceAlive;
                }
            }
        }

        public bool IsInitialized
        {
            get
            {
                lock (_initLock)
                {
                    return _isInitialized;
                }
            }
        }

        /// <summary>
        /// Each get and each set takes _requestCountLock separately, so ++ and -- on this property
        /// are two separately locked steps; the class keeps them consistent by doing them under
        /// _communicationLock.
        /// </summary>
        public int PendingRequestCount
        {
            get
            {
                lock (_requestCountLock)
                {
                    return _pendingRequestCount;
                }
            }
            // Only StartCommunication, TryBegin, TryEnd and the failed-poll path change the count.
            private set
            {
                lock (_requestCountLock)
                {
                    _pendingRequestCount = value;
                }
            }
        }

        /// <summary>
        /// The class has no finalizer, so the timer cleanup and the terminated notification happen
        /// only through this call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
