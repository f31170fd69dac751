using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: AnalysisTemplate.
    /// </summary>
    public interface IAnalysisTemplateTreeBL : ITreeBL
    {
    }
}
