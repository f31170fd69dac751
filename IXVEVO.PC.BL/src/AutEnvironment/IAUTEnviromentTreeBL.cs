using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tree;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// Folder tree of AUT environments and their configurations.
    /// </summary>
    public interface IAUTEnviromentTreeBL : ITreeBL
    {
    }
}
