using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.CloudAccount
{
    /// <summary>
    /// Cloud audit accounts.
    /// </summary>
    public interface ICloudAccountBL : IEntityBL<ICloudAccount>
    {
    }
}
