namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// The server's host registration (REST ssehostoperations/registerHost); the reply is empty on
    /// success, else the reason it failed.
    /// </summary>
    public interface IHostRegistrator
    {
        string RegisterHost(string name, string publicKey, string hostDetails);
    }
}
