namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
    /// <summary>
    /// Tracks the connectivity of a client..
    /// </summary>
    public interface IClientConnectivityTracker
    {
        /// <summary>
        /// Initializes the client connectivity tracker with a listener
        /// </summary>
        /// <param name="clientConnectivityTrackerListener">The client connectivity tracker listener</param>
        void Init(IClientConnectivityTrackerListener clientConnectivityTrackerListener);

        /// <summary>
        /// Begins the communication with a remote client, setting the idle behaviour of the client to true and the idle interval
        /// </summary>
        /// <param name="enableIdle">A flag indicating if the idle behaviour is enabled</param>
        /// <param name="idleInterval">The client idle interval in miliseconds</param>
        void BeginCommunication(bool enableIdle, double idleInterval);

        /// <summary>
        /// Ends the communication with a remote client.
        /// </summary>
        void EndCommunication();

        /// <summary>
        /// Starts tracking the connectivity of the client on the service.
        /// </summary>
        void StartTrackingClientConnectivity();

        /// <summary>
        /// Stops tracking the connectivity of the client on the service.
        /// </summary>
        void StopTrackingClientConnectivity();

        /// <summary>
        /// Informs the tracker that the client is down.
        /// </summary>
        void InformClientDown();

        /// <summary>
        /// Informs the tracker that the client is up.
        /// </summary>
        void InformClientUp();

        /// <summary>
        /// The client idle interval in miliseconds.
        /// </summary>
        double IdleInterval { get; }

        /// <summary>
        /// A flag indicating if the client is alive
        /// </summary>
        bool IsClientAlive { get; }

        /// <summary>
        /// A flag indicating if the idle is enabled 
        /// </summary>
        bool IdleEnabled { get; }

        /// <summary>
        /// A flag indicating if the tracker is initialized
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// The number of replies to pending requests from the client.
        /// </summary>
        int PendingReplyCount { get; }
    }
}
