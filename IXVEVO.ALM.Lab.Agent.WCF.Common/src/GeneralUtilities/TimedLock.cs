using System;
using System.Threading;
using IXVEVO.PC.Common.Utilities;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities
{
    /// <summary>
    /// A lock (Monitor) taken with a time limit, for use in a using block: Lock throws
    /// LockTimeoutException when the lock is not obtained in time, Dispose releases it.
    /// </summary>
    public struct TimedLock : IDisposable
    {
        private readonly object _target;

        private TimedLock(object target)
        {
            _target = target;
        }

        public static TimedLock Lock(object target, int timeoutMilliseconds)
        {
            if (!Monitor.TryEnter(target, timeoutMilliseconds))
            {
                throw new LockTimeoutException();
            }
            return new TimedLock(target);
        }

        public void Dispose()
        {
            Monitor.Exit(_target);
        }
    }
}
