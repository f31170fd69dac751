namespace IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy
{
    /// <summary>
    /// Every value except Shutdown is passed on to DisconnectedEvent subscribers. RemoteDisconnect
    /// also suppresses the down notifications in TerminateCommunication.
    /// </summary>
    public enum ServiceCommunicationTerminationReasons
    {
        /// <summary>
        /// Disconnection triggered by shutdown of the service.
        /// </summary>
        Shutdown,

        /// <summary>
        ///  Disconnection triggered by an end of communication request from the client.
        /// </summary>
        RemoteDisconnect,

        /// <summary>
        /// Disconnection triggered by polling failure due to unavilble service.
        /// </summary>
        PollingFailure,

        /// <summary>
        /// Disconnection triggered by idle timeout.
        /// </summary>
        IdleTimeout,

        /// <summary>
        /// Disconnection triggered due to unavilble service.
        /// </summary>
        RequestFailure,

        /// <summary>
        /// Disconnection triggered by un-availble service.
        /// </summary>
        RequestCallbackFailure,

        /// <summary>
        /// Disconnection triggered by failure during the remote confirmation.
        /// </summary>
        HandshakeConfirmationFailure,
    }
}
