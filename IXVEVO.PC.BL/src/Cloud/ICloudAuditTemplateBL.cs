using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    /// <summary>
    /// Cloud audit templates.
    /// </summary>
    public interface ICloudAuditTemplateBL : IEntityBL<ICloudAuditTemplate>
    {
    }
}
