/*
 * Binds CloudAccount to the "cloud-audit-accounts" collection through the generic EntityBL base
 * and exposes it as ICloudAccountBL.
 */
using IXVEVO.PC.BL.CloudAccount;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.CloudAccount
{
    public class CloudAccountBL : EntityBL<ICloudAccount, CloudAccount>, ICloudAccountBL
    {
        public CloudAccountBL()
            : base("cloud-audit-accounts")
        {

        }
    }
}
