using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: TestSets.
    /// </summary>
    public interface ITestSetsTreeBL : ITreeBL
    {
    }
}
