using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    /// <summary>
    /// Cloud audit operations.
    /// </summary>
    public interface ICloudAuditOperationsBL : IEntityBL<ICloudAuditOperations>
    {
    }
}
