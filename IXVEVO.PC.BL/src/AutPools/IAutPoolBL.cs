using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutPools
{
    /// <summary>
    /// AUT host pools.
    /// </summary>
    public interface IAutPoolBL : IEntityBL<IAutPool>
    {
    }
}
