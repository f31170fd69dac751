using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// AUT environment.
    /// </summary>
    public interface IAUTEnvironment : IAUTEnviromentFolderNode
    {
    }
}
