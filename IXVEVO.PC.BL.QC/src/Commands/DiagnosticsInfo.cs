/*
 * Extends Info with two validation flags, so a DiagnosticsInfo also carries Data under the "info"
 * key.
 */
using IXVEVO.PC.BL.Commands;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class DiagnosticsInfo : Info, IDiagnosticsInfo
    {
        public bool NeedsMediatorValidation
        {
            // If a flag's value is null, Convert.ToBoolean reports false.
            get { return System.Convert.ToBoolean(this["NeedsMediatorValidation"]); }
            set { this["NeedsMediatorValidation"] = value; }
        }

        public bool NeedsServerValidation
        {
            get { return System.Convert.ToBoolean(this["NeedsServerValidation"]); }
            set { this["NeedsServerValidation"] = value; }
        }
    }
}
