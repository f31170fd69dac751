using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.PAL
{
    /// <summary>
    /// Folder of PAL data sets.
    /// </summary>
    public interface IPALDataSetFolder : INamedEntity
    {
    }
}
