/*
 * Reference-counts a shared SessionScope, so several callers can open and close it and only the
 * last close ends the session. OpenSession creates the scope on the first call and counts up after
 * that. CloseSession counts down and disposes the scope when the count reaches zero, while Dispose
 * ends it at once whatever the count. Every change to the scope and the count happens under
 * _locker. The unlocked null checks only choose a branch and are repeated inside the lock.
 */
using System;
using IXVEVO.LT.Logger;
using System.Threading;

namespace IXVEVO.PC.BL.Authentication
{
    public class SessionScopeWrapper : IDisposable
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SessionScopeWrapper));

        private object _locker = new object();
        /// <summary>
        /// Number of open calls not yet matched by a close. It means something only while
        /// _sessionScope is non-null.
        /// </summary>
        private int _referenceCount;

        private SessionScope _sessionScope;

        public void OpenSession()
        {
            _logger.Entry("OpenSession");
            if (_sessionScope == null)
            {
                lock (_locker)
                {
                    if (_sessionScope == null)
                    {
                        // A SessionScope may open no session at all if the context already has a
                        // token, but the count still starts at 1.
                        _sessionScope = new SessionScope();
                        _referenceCount = 1;
                        _logger.Debug(()=>
                            string.Format("Session was opened, reference count = {0}. Thread Id = {1}", _referenceCount,
                                Thread.CurrentThread.ManagedThreadId));
                    }
                    else
                    {
                        _referenceCount++;
                        _logger.Debug(() =>
                            string.Format("Open session, session already opened, reference count = {0}. Thread Id = {1}", _referenceCount,
                                Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
            else
            {
                // Incremented under the lock, so it cannot race with CloseSession reaching zero at
                // the same moment; the scope is recreated if that close already disposed it.
                lock (_locker)
                {
                    if (_sessionScope == null)
                    {
                        _sessionScope = new SessionScope();
                        // Reset to 0 so that the increment below leaves it at 1 for the recreated
                        // scope.
                        _referenceCount = 0;
                    }
                    Interlocked.Increment(ref _referenceCount);
                }
                _logger.Debug(() =>
                    string.Format("Open session 2, session already opened, reference count = {0}, Thread Id = {1}", _referenceCount,
                        Thread.CurrentThread.ManagedThreadId));
            }
            _logger.Exit("OpenSession");
        }

        public void CloseSession()
        {
            _logger.Entry("CloseSession");
            if (_sessionScope != null)
            {
                lock (_locker)
                {
                    if (_sessionScope != null)
                    {
                        // Once the count has hit zero the scope is null, so further closes do
                        // nothing.
                        _referenceCount--;

                        if (_referenceCount == 0)
                        {
                            // Disposing the scope closes the session only if that scope opened it.
                            _sessionScope.Dispose();
                            _sessionScope = null;
                            _logger.Debug(() =>
                                string.Format("Close session, _referenceCount = 0. Thread Id = {0}",
                                    Thread.CurrentThread.ManagedThreadId));
                        }
                    }
                }
            }
            _logger.Exit("CloseSession");
        }

        /// <summary>
        /// Ends the session whatever the number of outstanding opens. A later OpenSession starts a
        /// fresh scope at count 1.
        /// </summary>
        public void Dispose()
        {
            _logger.Entry("Dispose");
            if (_sessionScope != null)
            {
                lock (_locker)
                {
                    if (_sessionScope != null)
                    {
                        _sessionScope.Dispose();
                        _sessionScope = null;
                        _referenceCount = 0;
                        _logger.Debug(() =>
                            string.Format("Close session in dispose, Thread Id = {0}", Thread.CurrentThread.ManagedThreadId));
                    }
                }
            }
            _logger.Exit("Dispose");
        }
    }
}
