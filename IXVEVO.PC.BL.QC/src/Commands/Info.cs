/*
 * Exposes the indexer value at "info" as the Data string.
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class Info : Resource, IInfo
    {
        public string Data
        {
            get { return System.Convert.ToString(this["info"]); }
            set { this["info"] = value; }
        }
    }
}
