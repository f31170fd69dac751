/*
 * Holds a single site parameter value under the indexer key "Param".
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class GetSiteParam : Resource, IGetSiteParam
    {
        public string Param
        {
            get { return System.Convert.ToString(this["Param"]); }
            set { this["Param"] = value; }
        }
    }
}
