namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
    /// <summary>
    /// Used to receive events that are raised by a <see cref="IClientConnectivityTracker"/>.
    /// </summary>
    public interface IClientConnectivityTrackerListener
    {
        /// <summary>
        /// Called when the client tracker is initialized.
        /// </summary>
        /// <param name="sender">The client tracker</param>
        void OnClientTrackerInitialized(IClientConnectivityTracker sender);
        
        /// <summary>
        ///Called when the client tracker is terminated.
        /// </summary>
        /// <param name="sender">The client tracker</param>
        void OnClientTrackerTerminated(IClientConnectivityTracker sender);
        
        /// <summary>
        /// Called when the remote service begins communication with the client. 
        /// </summary>
        /// <param name="sender">The client tracker</param>
        /// <param name="pollingEnabled">The polling behavior.</param>
        /// <param name="pollingInterval">The remote service polling interval, in miliseconds.</param>
        void OnRemoteServiceBeginCommunication(IClientConnectivityTracker sender, bool pollingEnabled, double pollingInterval);

        /// <summary>
        /// Called when the remote service ends communication with the client.
        /// </summary>
        /// <param name="sender">The client tracker</param>
        void OnRemoteServiceEndCommunication(IClientConnectivityTracker sender);

        /// <summary>
        /// Called when the remote service becomes acknowledges that the client is connected. 
        /// </summary>
        /// <param name="sender">The client tracker.</param>
        void OnRemoteServiceConnected(IClientConnectivityTracker sender);

        /// <summary>
        /// Called when the remote service becomes acknowledges that the client is disconnected. 
        /// </summary>
        /// <param name="sender">The client tracker.</param>
        void OnRemoteServiceDisconnected(IClientConnectivityTracker sender);

        /// <summary>
        /// Called when an idle timout occurs. 
        /// </summary>
        /// <param name="sender">The client tracker.</param>
        void OnClientIdleTimeout(IClientConnectivityTracker sender);

        /// <summary>
        /// Called when callback to the client failed.
        /// </summary>
        /// <param name="sender">The client tracker.</param>
        void OnCallbackUnavailable(IClientConnectivityTracker sender);
    }
}
