using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: PALReport.
    /// </summary>
    public interface IPALReportTreeBL : ITreeBL
    {
    }
}
