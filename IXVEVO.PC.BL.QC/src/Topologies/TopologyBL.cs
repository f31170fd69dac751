/*
 * Retrieves topologies through the generic entity base, which is built with the collection name
 * "topologies". One Get overload either returns the full record or, when the flag is false, asks
 * for a trimmed field list for a single id. Other methods collect bare ids, gather topologies
 * across several projects by impersonating each project in turn, or fetch the newest entries by
 * last-modified time.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.Topologies;

namespace IXVEVO.PC.BL.QC.Topologies
{
    public class TopologyBL : EntityBL<ITopology, Topology>, ITopologyBL
    {
        /// <summary>
        /// Internal so that TopologyFolderBL can pass the same collection name when it lists the
        /// child topologies of a folder.
        /// </summary>
        internal const string TOPOLOGIES_TYPE = "topologies";

        public TopologyBL()
            : base(TOPOLOGIES_TYPE)
        {

        }

        public ITopology Get(int id, bool withTopologyData)
        {
            if (withTopologyData)
            {
                return Get(id);
            }

            // Filters on the id and requests only the listed fields, so layout data, topology data
            // and monitor sets are left unset on the returned object.
            Filter filter = new Filter
            {
                Query = new NameValueCollection { { "id", id.ToString() } },
                Fields = new List<string> { "id", "name", "description", "sitescope-server", "sitescope-port", "sitescope-ssl", "sitescope-url", "sitescope-groupid", "enable-monitors" }
            };

            return GetUnique(filter);
        }

        public System.Collections.Generic.IList<int> GetRelatedTopologyId(int testId)
        {
            // The query collection stays empty and the field list holds only "id", so each
            // returned topology carries just its id.
            NameValueCollection filterdata = new NameValueCollection(3);
            IList<string> fields = new List<string> { "id" };
            Filter filter = new Filter
            {
                Query = filterdata,
                Fields = fields
            };
            IList<ITopology> top = Get(filter);
            IList<int> topologyIds = new List<int>();
            // When the lookup returns null, the method returns an empty list rather than null.
            if (top != null)
            {
                topologyIds = top.Select(a => a.ID).ToList();
            }
            return topologyIds;
        }

        public IList<ITopology> GetAllSiteTopologies(IList<IProject> projects)
        {
            List<ITopology> topologies = new List<ITopology>();

            foreach (IProject project in projects)
            {
                // Reads each project's topologies inside an impersonation scope for that project's
                // domain and name. The ITopologyBL is resolved inside the scope, and the scope is
                // disposed before the next project is read.
                using (new SystemImpersonationScope(project.Domain, project.Name))
                {
                    ITopologyBL upstreamTopologyBL = BLRegistry.Resolve<ITopologyBL>();
                    IList<ITopology> projectTopologies = upstreamTopologyBL.Get();
                    topologies.AddRange(projectTopologies);
                }
            }
            return topologies;
        }


        public IList<ITopology> GetTopLatest(int top)
        {
            int total;
            // Passes top and 1 to the Get overload with a filter sorted on last-modified in
            // descending order. That overload requires the out total, which this method discards.
            return Get(top, 1, new Filter { Sorting = new List<Filter.Sort> { new Filter.Sort { Field = Topology.LAST_MODIFIED, Order = Filter.Sort.Direction.DESC } } }, out total);
        }
    }
}
