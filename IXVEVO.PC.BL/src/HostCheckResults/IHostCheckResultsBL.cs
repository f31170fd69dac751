using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.HostCheckResults
{
    /// <summary>
    /// Saved host check results.
    /// </summary>
    public interface IHostCheckResultsBL : IEntityBL<IHostCheckResults>
    {
    }
}
