using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// A node of the AUT environment tree: a folder or an environment.
    /// </summary>
    public interface IAUTEnviromentFolderNode : IHierarchicalEntity, ISubTypeEntity
    {
    }
}
