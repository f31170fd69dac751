/*
 * Wraps an action name and a permission flag stored under the same-named indexer keys.
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class ActionAllowed : Resource, IActionAllowed
    {
        public string ActionName
        {
            get { return System.Convert.ToString(this["ActionName"]); }
            set { this["ActionName"] = value; }
        }

        public bool HasPermission
        {
            // If the indexer yields null, Convert.ToBoolean returns false.
            get { return System.Convert.ToBoolean(this["HasPermission"]); }
            set { this["HasPermission"] = value; }
        }
    }
}
