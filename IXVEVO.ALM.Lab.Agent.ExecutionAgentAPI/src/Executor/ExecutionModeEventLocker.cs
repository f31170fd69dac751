namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor
{
    using System;
    using System.Diagnostics;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading;
    using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
    using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;
    using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;

    /// <summary>
    /// Sets and releases the Global execution-mode event.
    /// If the lock is acquired, other sessions will wait until it is released.
    /// </summary>
    public class ExecutionModeEventLocker : IExecutionModeEventLocker, IDisposable
    {
        // Maximum limitm time to wait for the lock.
        private const int Timeout = 30 * 1000;

        // Used for locking the event, only one session can change the event state at a time.
        private Mutex _globalMutex;

        // Event used by ALM client to lock the computer, after client has updated the computer.
        private EventWaitHandle _lockEvent;

        // Event used by agent to check wether wait for aother session or not.
        private EventWaitHandle _waitEvent;

        // Semaphore used to allow multiple sessions to lock and encrease them.
        private Semaphore _multiSessionSemaphore;

        // Indicates wether it is locked by this session or not.
        private bool _isLocked;

        /// <summary>
        /// Creates a new instance of ExecutionModeEventLocker. Locks and releases the event, which allows or prevents
        /// other processes to work in the mutex too.
        /// </summary>
        /// <param name="eventNameToLock">The event name which will be locked, and other processes will be denied to work.</param>
        /// <param name="eventNameToWait">Wchile this event is locked, other sessions will wait while it is unlocked.</param>
        /// <param name="multiSessionSemaphoreName">The multi session semaphore name used by all mulit sessions that can work together.</param>
        public ExecutionModeEventLocker(string eventNameToLock, string eventNameToWait, string multiSessionSemaphoreName)
        {
            // One named mutex in the Global namespace serializes Lock and Release across all
            // sessions on the machine, not only this process.
            _globalMutex = new Mutex(false, @"Global\executionModeEventMutex");
            // Full control for Everyone lets processes in any session or account open the same
            // events.
            EventWaitHandleSecurity eventSecurity = GetEventHandleSecurity();
            bool resetCreatedEvent;
            // Both events start signaled (unlocked) when created here; if they already exist, the
            // existing state is kept.
            _lockEvent = new EventWaitHandle(
                true, EventResetMode.ManualReset, eventNameToLock, out resetCreatedEvent, eventSecurity);
            _waitEvent = new EventWaitHandle(
                true, EventResetMode.ManualReset, eventNameToWait, out resetCreatedEvent, eventSecurity);
            // Created with a count of Int32.MaxValue, so every Lock takes one slot and a count
            // back at the maximum means no session still holds it.
            _multiSessionSemaphore = new Semaphore(Int32.MaxValue, Int32.MaxValue, multiSessionSemaphoreName);
        }

        /// <summary>
        /// Sets the event lock. Signals ALM, that agent is working and update not allowed.
        /// Throws exceptions if the try has ended with failure, pass + finally will be execute anyway.
        /// </summary>
        public void Lock()
        {
            bool acquired = false;
            try
            {
                // Waits up to 30 seconds; a false result means another session held the mutex for
                // the whole timeout.
                try
                {
                    acquired = _globalMutex.WaitOne(Timeout);
                }
                catch (AbandonedMutexException)
                {
                    acquired = true;
                    throw;
                }
                // Lock the event only if this session has been able to acquire the mutex.
                if (acquired)
                {
                    // A zero timeout only tests the wait event; when another session has reset it,
                    // Lock fails at once instead of blocking.
                    if (_waitEvent.WaitOne(0))
                    {
                        _lockEvent.Reset();
                        // Never blocks in practice, since the count starts at Int32.MaxValue and
                        // drops by one per active lock.
                        _multiSessionSemaphore.WaitOne();

                        _isLocked = true;
                    }
                    else
                    {
                        throw new FailedToObtainEventLockException();
                    }
                }
                else
                {
                    throw new TimeoutException(AgentMessages.TimeoutException);
                }
            }
            catch (Exception ex)
            {
                // The timeout and lock exceptions shouldn't be wrapped.
                if (ex is TimeoutException || ex is FailedToObtainEventLockException)
                {
                    throw;
                }

                // Any other failure, including AbandonedMutexException, is wrapped with the method
                // name.
                throw new Exception(string.Format(AgentMessages.FatalError, "ExecutionModeEventLocker.Lock"), ex);
            }
            finally
            {
                // Runs on every path, so the mutex is released even when Lock throws.
                ReleaseMutex(acquired);
            }
        }

        /// <summary>
        /// Realeases the event lock. Releases the lock that was set by "Lock()", 
        /// if this session succeed in setting it.
        /// Signals ALM, that agent has been finished work, and update is allowed, must be called at the end.
        /// "Release()" method is safe.
        /// </summary>
        public void Release()
        {
            // Does nothing when this instance never locked, so calling it twice or after a failed
            // Lock is harmless.
            if (_isLocked)
            {
                bool acquired = false;
                try
                {
                    try
                    {
                        acquired = _globalMutex.WaitOne(Timeout);
                    }
                    catch (AbandonedMutexException)
                    {
                        // This thread owns the mutex even though its last owner ended without
                        // releasing it, so the release goes on.
                        acquired = true;
                    }
                    if (acquired)
                    {
                        // Release from the smaphore and know whether all session where released.
                        int lastCount = _multiSessionSemaphore.Release();
                        _isLocked = false;

                        // all sessions were released
                        if (lastCount + 1 == Int32.MaxValue)
                        {
                            // Release returns the count before the increment, so a count of
                            // MaxValue - 1 means this was the last holder; only then is the lock
                            // event signaled again.
                            _lockEvent.Set();
                            _isLocked = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Releae should be "safe".
                    Trace.TraceError(string.Format("Fatal error occured during ExecutionModeEventLocker.Release(), exception: {0}", ex.Message));
                }
                finally
                {
                    // Releasing the mutex is skipped when the wait timed out, since ReleaseMutex
                    // throws for a mutex the thread does not own.
                    ReleaseMutex(acquired);
                }
            }
        }

        /// <summary>
        /// Dispose the disposible object that are owned by this class.
        /// </summary>
        public void Dispose()
        {
            // Handles are closed but the lock is not released; call Release first, or the lock
            // event stays reset for other sessions.
            if (_lockEvent != null)
            {
                _lockEvent.Dispose();
            }

            if (_waitEvent != null)
            {
                _waitEvent.Dispose();
            }

            if (_globalMutex != null)
            {
                _globalMutex.Dispose();
            }

            if (_multiSessionSemaphore != null)
            {
                _multiSessionSemaphore.Dispose();
            }
        }

        // Gets the "EveryOne" group and allows him full control over the event.
        private EventWaitHandleSecurity GetEventHandleSecurity()
        {
            // create our "Everyone" identity
            SecurityIdentifier everyone = CryptoHelpers.GetEveryoneAccount();

            // create the accessrule
            // note FullControl with None for both propagation and inheritance flags
            EventWaitHandleRights permission = EventWaitHandleRights.FullControl;
            // No inheritance or propagation flags, because events are not containers.
            EventWaitHandleAccessRule fullControlEveryone = new EventWaitHandleAccessRule(
                                                                everyone, permission, AccessControlType.Allow);

            // create a new EventWaitHandleSecurity
            EventWaitHandleSecurity security = new EventWaitHandleSecurity();

            // add the everyone rule, which if you know s-ddl and the rights should equal to "D:(A;;0x1f0003;;;WD)"
            security.AddAccessRule(fullControlEveryone);
            return security;
        }

        // Release the mutex if it is acquried.
        private void ReleaseMutex(bool signaled)
        {
            try
            {
                if (signaled)
                {
                    // Must run on the thread that acquired the mutex; otherwise it throws, which
                    // is logged here, not rethrown.
                    _globalMutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(string.Format("Failed to release mutext, exception: {0}", ex.Message));
            }
        }
    }
}
