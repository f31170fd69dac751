/*
 * Stores Data encrypted under "info" and decrypts it on read. Each access creates a new
 * Cryptography instance.
 */
using IXVEVO.PC.BL.Commands;
using Resource = IXVEVO.PC.Rest.Resource;
using IXVEVO.PC.Common.Security;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class SecuredInfo : Resource, ISecuredInfo
    {
        public string Data
        {
            get
            {
                string enc = System.Convert.ToString(this["info"]);
                return new Cryptography().Decrypt(enc);
            }
            set
            {
                this["info"] = new Cryptography().Encrypt(value);
            }
        }
    }
}
