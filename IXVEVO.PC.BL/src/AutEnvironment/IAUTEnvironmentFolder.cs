using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// Folder of AUT environments.
    /// </summary>
    public interface IAUTEnvironmentFolder : IAUTEnviromentFolderNode
    {
    }
}
