using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: Script.
    /// </summary>
    public interface IScriptTreeBL : ITreeBL
    {
    }
}
