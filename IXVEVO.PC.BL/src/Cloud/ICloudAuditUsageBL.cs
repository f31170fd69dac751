using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    /// <summary>
    /// Cloud audit usages.
    /// </summary>
    public interface ICloudAuditUsageBL : IEntityBL<ICloudAuditUsage>
    {
    }
}
