/*
 * Tracks whether a remote client is alive and still polling, and reports to one listener when an
 * idle timer runs out. Init registers the listener once, and StartCommunication sets the timer
 * interval and the idle switch while the client is flagged down. InformClientUp and
 * InformClientDown set the alive flag, and StartMonitorClient starts the countdown. Each reply or
 * IsAlive poll stops the timer through TryBegin and counts itself pending. TryEnd restarts the
 * timer once no replies are pending, so the countdown only runs between replies. Connection
 * messages are forwarded to the listener, and Dispose releases the timer and reports termination.
 */
using System;
using System.Diagnostics;
using System.Timers;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.AsyncExecution;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
    sealed internal class ClientMonitor : IClientMonitor, IDisposable
    {
        #region Attributes
        /// <summary>
        /// Static, so every instance shares the logger taken from LoggerProvider when the class is
        /// first used.
        /// </summary>
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;

        bool _disposed = false;
        /// <summary>
        /// Changed only by InformClientUp, InformClientDown and Dispose; TryBegin, TryEnd,
        /// StartMonitorClient and StopMonitorClient do nothing useful while it is false.
        /// </summary>
        bool _isClientAlive = false;
        /// <summary>
        /// Number of replies or polls in progress; the idle timer is restarted only when this falls
        /// back to zero.
        /// </summary>
        int _pendingReplyCount = 0;
        readonly string _ownerName;

        /// <summary>
        /// Set by StartCommunication; while false, StartIdleTimer never starts the timer, so no
        /// idle timeout can be raised.
        /// </summary>
        bool _idleEnabled = false;
        bool _isInitialized = false;
        /// <summary>
        /// Also serves as the lock object for every start, stop and interval change, independent of
        /// the other five locks.
        /// </summary>
        Timer _timer = null;

        /// <summary>
        /// Assigned once by Init; later Init calls with another listener are ignored.
        /// </summary>
        IClientMonitorListener _listener; //Could multicast but we prefer direct communication for performance purposes


        /// <summary>
        /// Each lock guards its own group: this one reply begin/end, polls and connection messages;
        /// the others client tracking, the alive flag, initialization and disposal, and the reply
        /// counter.
        /// </summary>
        readonly object _communicationLock = new object();
        readonly object _monitorLock = new object();
        readonly object _flagLock = new object();
        readonly object _initLock = new object();
        readonly object _replyCountLock = new object();

        #endregion //Attributes

        #region Constructor


        /// <summary>
        /// The timer starts disabled and keeps the System.Timers.Timer default interval until
        /// StartCommunication sets one.
        /// </summary>
        public ClientMonitor(string ownerName)
        {
            _ownerName = ownerName;

            _timer = new Timer();
            _timer.Enabled = false; //By default, the timer is disabled until explicitly set to enabled
            _timer.Elapsed += OnIdleTimerElapsed;
            // The Elapsed handler stops the timer on each expiry, so another timeout needs a fresh
            // StartIdleTimer.
            _timer.AutoReset = true;
        }
        #endregion //Constructor
        #region Private methods

        /// <summary>
        /// Raised by the timer when no poll or reply began within the interval. Stopping the timer
        /// first means the listener hears about one timeout per countdown.
        /// </summary>
        void OnIdleTimerElapsed(object sender, ElapsedEventArgs e)
        {
            //Set the Logger ActivityStep to indicate that the Client Monitor is checking that the remote service is still alive
            LoggerProvider.Logger.ActivityNameForCurrentThread = "OnIdleTimerElapsed";
            
            //Our client did not issue a poll request this round
            StopIdleTimer();
            _logger.WriteLine(_ownerName, "The polling timer, timed out.");

            _listener.NotifyIdleTimeout();
        }


        /// <summary>
        /// Disposal pattern: only the disposing path releases the timer, and _disposed makes
        /// repeated calls do nothing.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    lock (_initLock)
                    {
                        StopIdleTimer();


                        // After this block the monitor reports not alive and not initialized, and
                        // the listener is told it terminated.
                        _timer.Elapsed -= OnIdleTimerElapsed;
                        _timer.Dispose();
                        _isClientAlive = false;
                        _isInitialized = false;
                        TryNotifyClientMonitorTerminated();
                    }
                }

                _disposed = true;
            }
        }


        /// <summary>
        /// Writes and logs only on a real change, so repeated InformClientUp calls log once;
        /// callers hold _flagLock.
        /// </summary>
        private void SetIsClientAliveFlag(bool value)
        {
            if (_isClientAlive != value)
            {
                _isClientAlive = value;
                _logger.WriteLine(_ownerName, String.Format("The is client alive flag has changed to: {0}", value));
            }
        }


        /// <summary>
        /// Listener exceptions are traced and swallowed, so a failing listener cannot break Init.
        /// </summary>
        private void TryNotifyClientMonitorInitialized()
        {
            try
            {
                if (_listener != null)
                {
                    _listener.NotifyClientMonitorInitialized();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while notifying that the client monitor is initialized - {0} ", ex);
            }
        }


        /// <summary>
        /// Listener exceptions are traced and swallowed, so a failing listener cannot stop Dispose
        /// from finishing.
        /// </summary>
        private void TryNotifyClientMonitorTerminated()
        {
            try
            {
                if (_listener != null)
                {
                    _listener.NotifyClientMonitorTerminated();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while notifying that the client monitor is terminated - {0} ", ex);
            }
        }


        /// <summary>
        /// Stops the idle timer first so it cannot expire while a reply is processed, and refuses
        /// when the client is flagged down. Any exception turns into a false return.
        /// </summary>
        private bool TryBegin()
        {
            try
            {
                StopIdleTimer();

                if (!_isClientAlive)
                {
                    //We cannot start a reply if the remote service is no longer alive
                    return false;
                }

                // Goes through the property, so the counter changes under _replyCountLock.
                ++PendingReplyCount; //Increment the amount of client replies that are currently being processed

                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while attempting to begin processing a reply - {0} ", ex);
                return false;
            }
        }


        /// <summary>
        /// Counterpart of TryBegin. Example: two concurrent replies give a count of 2; the first
        /// TryEnd leaves 1 and keeps the timer stopped, and the second brings it to 0 and restarts
        /// the timer.
        /// </summary>
        private bool TryEnd()
        {
            try
            {
                StopIdleTimer();

                if (!_isClientAlive)
                {
                    //We cannot end a reply if the remote service is no longer alive
                    return false;
                }
                --PendingReplyCount; //Ends the processing of a reply

                // Clamps a negative count back to 0. For example, an end with no matching begin
                // after StartCommunication reset the count gives -1, which becomes 0.
                if (PendingReplyCount <= 0)
                {
                    PendingReplyCount = 0;
                    StartIdleTimer();
                }

                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("An error occurred while attempting to end processing a reply - {0} ", ex);
                return false;
            }
        }


        /// <summary>
        /// Starts only when idle checking is on and the timer is not already running; a call while
        /// it runs leaves it as is.
        /// </summary>
        private void StartIdleTimer()
        {
            lock (_timer) //Timer is safe for re-entrancy for Start/stop/AutoReset
            {
                if (_idleEnabled && !_timer.Enabled)
                {
                    //No point launching the timer if it's already running 
                    _timer.Start();
                }
            }
        }


        void StopIdleTimer()
        {
            lock (_timer) //Timer is safe for re-entrancy for Start/stop/AutoReset
            {
                if (_timer.Enabled)
                {
                    _timer.Stop();
                }
            }
        }
        #endregion //Private methods

        #region Implementation of IClientMonitor


        /// <summary>
        /// Interval in milliseconds, as last set by StartCommunication.
        /// </summary>
        public double IdleInterval
        {
            get
            {
                lock (_timer) //Timer is safe for re-entrancy for Start/stop/AutoReset
                {
                    if (_timer != null)
                    {
                        return _timer.Interval;
                    }
                    return Double.NaN;
                }
            }
        }


        public bool IdleEnabled
        {
            get
            {
                bool result;
                // Each of these getters copies its field under the lock that guards it and returns
                // the copy.
                lock (_monitorLock)
                {
                    result = _idleEnabled;
                }

                return result;
            }
        }


        public bool IsClientAlive
        {
            get
            {
                bool result;
                lock (_flagLock)
                {
                    result = _isClientAlive;
                }

                return result;
            }
        }


        public bool IsInitialized
        {
            get
            {
                bool result;
                lock (_initLock)
                {
                    result = _isInitialized;
                }

                return result;
            }
        }


        public int PendingReplyCount
        {
            get
            {
                int result;
                lock (_replyCountLock)
                {
                    result = _pendingReplyCount;
                }

                return result;
            }

            // Private, so only this class changes the count.
            private set
            {
                lock (_replyCountLock)
                {
                    _pendingReplyCount = value;
                }
            }
        }


        /// <summary>
        /// Always true, so the outcome of IsAlive depends only on TryBegin and TryEnd.
        /// </summary>
        private bool TryReceiveIsAlive()
        {
            //In the implementation of the Idle timer, we restart it when the client sends a "IsALive" message
            return true;
        }


        private void SetIdleInterval(double idleInterval)
        {
            lock (_timer) //Timer is safe for re-entrancy for Start/stop/AutoReset
            {
                _timer.Interval = idleInterval;
            }
        }

        /// <summary>
        /// Only the first call takes effect; the initialized notification is sent while _initLock
        /// is held.
        /// </summary>
        public void Init(IClientMonitorListener listener)
        {
            lock (_initLock)
            {
                if (_listener == null)
                {
                    _listener = listener;
                    _isInitialized = true;

                    _logger.WriteLine(_ownerName, "The client monitor is initialized.");
                    TryNotifyClientMonitorInitialized();
                }
            }
        }


        /// <summary>
        /// Ignored while the client is flagged alive. Example: StartCommunication(true, 30000)
        /// while down sets a 30-second interval, enables idle checks and zeroes the count; the same
        /// call after InformClientUp changes nothing.
        /// </summary>
        public void StartCommunication(bool enableIdle, double idleInterval)
        {
            lock (_communicationLock)
            {
                if (_isClientAlive == false) //To prevent an end/begin communication pair from being sent too close together
                {
                    SetIdleInterval(idleInterval);
                    _idleEnabled = enableIdle;
                    PendingReplyCount = 0;

                    string message = _idleEnabled
                                         ? String.Format("Communication with remote service started, idle interval set to {0}.", idleInterval)
                                         : "Communication with remote service started, idle timer is disabled.";

                    _logger.WriteLine(_ownerName, message);
                }
            }
        }

        /// <summary>
        /// Only logs, and only while the client is flagged alive; the timer and flags are left
        /// unchanged.
        /// </summary>
        public void StopCommunication()
        {
            lock (_communicationLock)
            {
                if (_isClientAlive)
                {
                    var message = "Communication with remote service stopped.";
                    _logger.WriteLine(_ownerName, message);
                }
            }
        }


        /// <summary>
        /// Starts the idle countdown only when the client is alive; StartIdleTimer also requires
        /// idle checking to be enabled.
        /// </summary>
        public void StartMonitorClient()
        {
            lock (_monitorLock)
            {
                if (_isClientAlive)
                {
                    StartIdleTimer();

                    string message = String.Format("Client tracking started, idle timer is {0}.", _idleEnabled ? "enabled" : "disabled");
                    _logger.WriteLine(_ownerName, message);
                }
            }
        }


        public void StopMonitorClient()
        {
            lock (_monitorLock)
            {
                if (_isClientAlive)
                {
                    StopIdleTimer();
                    _logger.WriteLine(_ownerName, "client tracking stopped.");
                }
            }
        }


        /// <summary>
        /// Returns false without logging when the client is down; a true result is meant to be
        /// paired with TryEndReply.
        /// </summary>
        public bool TryBeginReply()
        {
            lock (_communicationLock)
            {
                if (!TryBegin())
                {
                    return false;
                }

                _logger.WriteLine(_ownerName, String.Format("Begining reply, total concurent reply count is: {0}", PendingReplyCount));
                return true;
            }
        }


        public bool TryEndReply()
        {
            lock (_communicationLock)
            {
                if (!TryEnd())
                {
                    return false;
                }

                _logger.WriteLine(_ownerName, String.Format("Ending reply, total concurent reply count is: {0}", PendingReplyCount));
                return true;
            }
        }


        /// <summary>
        /// Changes only the flag; the timer and the pending count are not touched.
        /// </summary>
        public void InformClientDown()
        {
            lock (_flagLock)
            {
                SetIsClientAliveFlag(false);
            }
        }


        public void InformClientUp()
        {
            lock (_flagLock)
            {
                SetIsClientAliveFlag(true);
            }
        }
        /// <summary>
        /// Forwards synchronously while _communicationLock is held; throws
        /// InvalidOperationException if Init was never called.
        /// </summary>
        public void ReceiveBeginConnection(bool pollingEnabled, double pollingInterval)
        {
            lock (_communicationLock)
            {
                if (_listener == null)
                {
                    throw new InvalidOperationException("Cannot start connection, client monitor not initialized.");
                }
                    
                _listener.NotifyRemoteServiceBeginCommunication(pollingEnabled, pollingInterval);
            }
        }


        /// <summary>
        /// Handles a poll as a begin and end with nothing in between, which restarts the idle
        /// countdown when no other replies are pending.
        /// </summary>
        public void IsAlive()
        {
            bool result;
            lock (_communicationLock)
            {
                // Because && short-circuits, TryEnd runs only after TryBegin succeeded, so a
                // failed begin leaves the count untouched.
                result = TryBegin() && TryReceiveIsAlive() && TryEnd();
            }

            // The exception is thrown after the lock is released.
            if (result == false)
            {
                Trace.TraceError("Unable to respond to Polling request, remote service is flagged as down!");
                throw new CallbackServiceUnavailableException("Unable to respond to Polling request, remote service is flagged as down!");
            }
        }

        public void ReceiveEndConnection()
        {
            lock (_communicationLock)
            {
                if (_listener == null)
                {
                    throw new InvalidOperationException("Cannot stop connection, client monitor not initialized.");
                }
                    
                _listener.NotifyRemoteServiceEndCommunication();
            }
        }


        public void ReceiveConnected()
        {
            lock (_communicationLock)
            {
                if (_listener == null)
                {
                    throw new InvalidOperationException("Cannot confirm connect, client monitor not initialized.");
                }
                
                // Unlike the begin and end messages, the listener call is wrapped in an
                // AsyncExecuter and started with ExecuteAsynch.
                var asyncSignalConnected = new AsyncExecuter(() => _listener.NotifyRemoteServiceConnected(), "NotifyRemoteServiceConnected");
                asyncSignalConnected.ExecuteAsynch();
            }
        }


        public void ReceiveDisconnected()
        {
            lock (_communicationLock)
            {
                if (_listener == null)
                {
                    throw new InvalidOperationException("Cannot confirm disconnect, client monitor not initialized.");
                }
                
                // Same handling as ReceiveConnected, for the disconnected notification.
                var asyncSignalDisconnected = new AsyncExecuter(() => _listener.NotifyRemoteServiceDisconnected(), "NotifyRemoteServiceDisconnected");
                asyncSignalDisconnected.ExecuteAsynch();
            }
        }
        #endregion //Implementation of IClientMonitor

        #region Implementation of IDisposable

        /// <summary>
        /// The only caller of Dispose(bool), always passing true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
