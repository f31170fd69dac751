/*
 * Base for messages sent to the host reporter. Subclasses supply the actual reporter call and an
 * expiration limit in minutes. This class counts failed attempts and measures expiry from the
 * first attempt.
 */
using System;

using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    public abstract class Message
    {
        /// <summary>
        /// All limits are in minutes and are compared with the time elapsed since the first send
        /// attempt.
        /// </summary>
        protected const int NO_EXPIRATION = 3000;   // 50 hours
        protected const int LONG_EXPIRATION_TIME = 300;
        protected const int SHORT_EXPIRATION_TIME = 30;

        private DateTime? _firstSendTime = null;
        private int _retries;

        public Message(int executionItemId)
        {
            ExecutionItemId = executionItemId;
        }

        protected abstract void Send(ISSEHostReporter reporter);

        public int ExecutionItemId { get; protected set; }

        /// <summary>
        /// Exceptions from the subclass call are caught, returned through error with a false
        /// result, and each one raises the retry count; a null reporter is thrown to the caller,
        /// not caught.
        /// </summary>
        internal bool Send(ISSEHostReporter reporter, out Exception error)
        {
            error = null;
            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            bool isSuccess;
            try
            {
                Send(reporter);
                isSuccess = true;
            }
            catch (Exception e)
            {
                error = e;
                _retries++;
                isSuccess = false;
            }

            // Set first send time only is 'Send' method succeeds or fails.
            if (!_firstSendTime.HasValue)
            {
                _firstSendTime = DateTime.Now;
            }

            return isSuccess;
        }

        internal bool IsExpired
        {
            get
            {
                return HasPassedExpirationTime();
            }
        }

        internal int Retries
        {
            get
            {
                return _retries;
            }
        }
        
        /// <summary>
        /// Never expired before the first attempt; for example, with the 30-minute limit and a
        /// first attempt at time T, it counts as expired once more than 30 minutes have passed
        /// since T.
        /// </summary>
        private bool HasPassedExpirationTime()
        {
            if (!_firstSendTime.HasValue)
            {
                return false;
            }

            var calcMinutes = (DateTime.Now - _firstSendTime.Value).TotalMinutes;
            return calcMinutes > MinutesToExpiration;
        }

        protected abstract int MinutesToExpiration { get; }
    }
}
