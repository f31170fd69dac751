/*
 * A timeout raised while waiting for a lock, with a fixed message.
 */
using System;

namespace IXVEVO.PC.Common.Utilities
{
    [Serializable]
    public class LockTimeoutException : TimeoutException
    {
        public LockTimeoutException()
            : base("Timeout waiting for lock")
        {
        }
    }
}
