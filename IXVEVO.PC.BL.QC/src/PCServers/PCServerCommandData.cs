/*
 * Command input that carries a patch id as a string under the PatchId key.
 */
using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.PCServers
{
    public class PCServerCommandData : Resource
    {
        public string PatchId { get { return this["PatchId"].ToString(); } set { this["PatchId"] = value; } }

    }
}
