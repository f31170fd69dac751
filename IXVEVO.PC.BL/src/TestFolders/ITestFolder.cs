using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.TestFolders
{
    /// <summary>
    /// Folder of the test plan.
    /// </summary>
    public interface ITestFolder : IHierarchicalEntity
    {
    }
}
