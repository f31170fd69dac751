namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    /// <summary>
    /// Used to receive events that are raised by a <see cref="IServiceConnectivityTracker"/>.
    /// </summary>
    public interface IServiceConnectivityTrackerListener
    {
        /// <summary>
        /// Called when the service tracker is initialized.
        /// </summary>
        /// <param name="sender">The service tracker</param>
        void OnServiceTrackerInitialized(IServiceConnectivityTracker sender);
        
        /// <summary>
        ///Called when the service tracker is terminated.
        /// </summary>
        /// <param name="sender">The service tracker</param>
        void OnServiceTrackerTerminated(IServiceConnectivityTracker sender);

        /// <summary>
        /// Called when a polling failure occurs. 
        /// </summary>
        /// <param name="sender">The service tracker.</param>
        void OnPollingFailure(IServiceConnectivityTracker sender);

        /// <summary>
        /// Called when a wcf command cannot be sent.
        /// </summary>
        /// <param name="sender">The service tracker.</param>
        void OnCommandUnavailable(IServiceConnectivityTracker sender);
    }
}
