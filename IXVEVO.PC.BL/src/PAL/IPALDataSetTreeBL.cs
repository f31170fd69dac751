using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tree;

namespace IXVEVO.PC.BL.PAL
{
    /// <summary>
    /// Folder tree of PAL data sets.
    /// </summary>
    public interface IPALDataSetTreeBL : ITreeBL
    {
    }
}
