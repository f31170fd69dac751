namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    /// <summary>
    /// A service connectivity tracker
    /// </summary>
    public interface IServiceConnectivityTracker
    {
        /// <summary>
        /// Initializes the client connectivity tracker with a listener
        /// </summary>
        /// <param name="serviceConnectivityTrackerListener">The service connectivity tracker listener</param>
        void Init(IServiceConnectivityTrackerListener serviceConnectivityTrackerListener);

        /// <summary>
        /// Begins the communication with a remote service, setting the idle behaviour of the remote service to true and the idle interval
        /// </summary>
        /// <param name="enablePolling">A flag indicating if polling is enabled</param>
        /// <param name="pollingInterval">The client idle interval in miliseconds</param>
        void BeginCommunication(bool enablePolling, double pollingInterval);

        /// <summary>
        /// Ends the communication with a remote service.
        /// </summary>
        void EndCommunication();

        /// <summary>
        /// Approves the connected state of a service.
        /// </summary>
        void ApproveConnected();

        /// <summary>
        /// Approves the disconnected state of a service.
        /// </summary>
        void ApproveDisconnected();

        /// <summary>
        /// Starts tracking the connectivity of the service on the client.
        /// </summary>
        void StartTrackingServiceConnectivity();

        /// <summary>
        /// Stops tracking the connectivity of the service on the client.
        /// </summary>
        void StopTrackingServiceConnectivity();

        /// <summary>
        /// Informs the tracker that the service is down
        /// </summary>
        void InformServiceDown();

        /// <summary>
        /// Informs the tracker that the service is up
        /// </summary>
        void InformServiceUp();

        /// <summary>
        /// A flag indicating if the service is alive
        /// </summary>
        bool IsServiceAlive { get; }

        /// <summary>
        /// A flag indicating if the polling is enabled
        /// </summary>
        bool PollingEnabled { get; }

        /// <summary>
        /// The client idle interval in miliseconds.
        /// </summary>
        double PollingInterval { get; }

        /// <summary>
        /// A flag indicating if the tracker is initialized
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// The number of requests currently being handled by the service.
        /// </summary>
        int PendingRequestCount { get; }
    }
}
