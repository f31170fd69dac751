/*
 * Binds CloudAuditHost to the "cloud-audit-hosts" collection through the generic EntityBL base.
 */
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.Cloud
{
  public class CloudAuditHostBL : EntityBL<ICloudAuditHost, CloudAuditHost>, ICloudAuditHostBL
  {
    public CloudAuditHostBL()
      : base("cloud-audit-hosts")
    {
    }
  }
}
