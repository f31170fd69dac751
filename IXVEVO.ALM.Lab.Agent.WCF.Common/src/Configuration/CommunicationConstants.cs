namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration
{
    /// <summary>
    /// Timeouts and intervals here are in milliseconds. DEFAULT_POLLING_INTERVAL is 1000 * 60 * 1 =
    /// 60000 ms, which is one minute, and the handshake timeouts are 50000 ms, which is 50 seconds.
    /// </summary>
    public static class CommunicationConstants
    {
        /// <summary>
        /// Default value for CommunicationHandShake
        /// </summary>
        public const bool DEFAULT_INIT_COMMUNICATION_HANDSHAKE_TIMEOUT_ENABLED = true;
        /// <summary>
        /// Default value for CommunicationHandShake 50 seconds
        /// </summary>
        public const int DEFAULT_INIT_COMMUNICATION_HANDSHAKE_TIMEOUT = 50000;
        /// <summary>
        /// Default value for CommunicationHandShake
        /// </summary>
        public const bool DEFAULT_TERMINATE_COMMUNICATION_HANDSHAKE_TIMEOUT_ENABLED = true;
        /// <summary>
        /// Default value for CommunicationHandShake 50 seconds
        /// </summary>
        public const int DEFAULT_TERMINATE_COMMUNICATION_HANDSHAKE_TIMEOUT = 50000;

        /// <summary>
        /// Default value for Polling enabled
        /// </summary>
        public const bool DEFAULT_POLLING_ENABLED = true;
        /// <summary>
        /// Default value for polling interval
        /// </summary>
        public const double DEFAULT_POLLING_INTERVAL = 1000 * 60 * 1;
        /// <summary>
        /// Default value for is idle timeout enabled
        /// </summary>
        public const bool DEFAULT_IDLE_TIMEOUT_ENABLED = false;

        /// <summary>
        /// Polling ratio
        /// </summary>
        public const int POLLING_TO_IDLE__INTERVAL_RATIO = 3;

        /// <summary>
        /// Polling amount in case of failure
        /// </summary>
        public const int POLLING_RETRAY_AMOUNT = 5;
    }
}
