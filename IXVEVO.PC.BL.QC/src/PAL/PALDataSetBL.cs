/*
 * Reads PAL data sets from the "pal-data-sets" resource. Folders and data sets are stored as the
 * same entity type, so the children of a parent are split by the is-node field: false gives
 * folders and true gives data sets.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.PAL
{
    class PALDataSetBL : EntityBL<IPALDataSet, PALDataSet>, IPALDataSetBL
    {
        public PALDataSetBL() : base("pal-data-sets")
        {
        }

        public IList<IPALDataSetFolder> GetAllChildFolders(int parentId)
        {
            var filter = GetNodeTypeFilter(false);

            // Folder entries are loaded as PALDataSet and cast to IPALDataSetFolder. Cast throws
            // if a loaded entity does not implement that interface.
            return GetChildren<IPALDataSet, PALDataSet>(parentId, filter).Cast<IPALDataSetFolder>().ToList();
        }

        public IList<IPALDataSet> GetAllChildEntities(int parentId)
        {
            var filter = GetNodeTypeFilter(true);
            
            return GetChildren<IPALDataSet, PALDataSet>(parentId, filter);
        }

        private static Filter GetNodeTypeFilter(bool isNode)
        {
            // bool.ToString produces "True" or "False", and that text is the query value for
            // is-node.
            var nameValue = new NameValueCollection
            {
                { PALDataSet.IS_NODE, isNode.ToString() }
            };

            return new Filter() { Query = nameValue };
        }
    }
}
