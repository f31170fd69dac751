using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutHosts
{
    /// <summary>
    /// AUT hosts.
    /// </summary>
    public interface IAutHostBL : IEntityBL<IAutHost>
    {
    }
}
