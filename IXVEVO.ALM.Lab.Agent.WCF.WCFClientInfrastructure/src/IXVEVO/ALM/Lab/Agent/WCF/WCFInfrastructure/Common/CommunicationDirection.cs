namespace IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Common
{
    /// <summary>
    /// The side of an endpoint a behaviour is attached to: Send for a client proxy, Incomming for a
    /// service host.
    /// </summary>
    public enum CommunicationDirection
    {
        Send,
        Incomming
    }
}
