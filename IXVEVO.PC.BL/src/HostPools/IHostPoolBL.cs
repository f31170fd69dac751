using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.HostPools
{
    /// <summary>
    /// Host pools.
    /// </summary>
    public interface IHostPoolBL : IEntityBL<IHostPool>
    {
    }
}
