namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// The kind of machine a check tested: an agent (host) or a manager (server).
    /// </summary>
    public enum MACHINE_TYPE
    {
        AGENT,
        MANAGER
    }
}
