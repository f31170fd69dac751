/*
 * Reads target-ip entries from the 'target-ips' resource. GetByProjectPropertiesID filters on the
 * parent id, so only the entries of one project-properties record are returned, with the id sent
 * as a decimal string.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.QC.Api;
using System.Collections.Specialized;

namespace IXVEVO.PC.BL.QC.Projects
{
    public class TargetIPsBL : EntityBL<ITargetIPs, TargetIPs>, ITargetIPsBL
    {
        public TargetIPsBL()
            : base("target-ips")
        { }

        public System.Collections.Generic.IList<ITargetIPs> GetByProjectPropertiesID(int projectPropertiesID)
        {
            NameValueCollection query = new NameValueCollection(1);
            query.Add(PARENT_ID, projectPropertiesID.ToString());
            Filter queryFilter = new Filter
            {
                Query = query
            };

            return Get(queryFilter, false, "");
        }
    }
}
