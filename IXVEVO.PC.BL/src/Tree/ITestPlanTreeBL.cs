using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: TestPlan.
    /// </summary>
    public interface ITestPlanTreeBL : ITreeBL
    {
    }
}
