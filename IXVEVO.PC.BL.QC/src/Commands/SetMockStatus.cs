/*
 * Carries one mock on/off flag under the indexer key "Enabled".
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class SetMockStatus: Resource,ISetMockStatus
    {
        public bool Enabled
        {
            get { return System.Convert.ToBoolean(this["Enabled"]); }
            set { this["Enabled"] = value; }
        }
    }
}
