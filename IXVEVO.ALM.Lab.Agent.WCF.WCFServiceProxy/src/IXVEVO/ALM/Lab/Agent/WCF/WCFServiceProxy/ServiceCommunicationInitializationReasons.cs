/*
 * Lists why communication started; RemoteConnect is the only defined reason.
 */
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy
{
    public enum ServiceCommunicationInitializationReasons
    {
        RemoteConnect,
    }
}
