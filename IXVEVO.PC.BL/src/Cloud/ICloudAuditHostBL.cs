using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    /// <summary>
    /// Cloud audit hosts.
    /// </summary>
    public interface ICloudAuditHostBL : IEntityBL<ICloudAuditHost>
    {
    }
}
