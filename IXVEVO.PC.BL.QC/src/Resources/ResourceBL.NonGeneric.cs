/*
 * Builds single-condition filters on the resource type field for ResourceFolderBL's folder and
 * resource lookups.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Resources;
using System.Collections.Specialized;

namespace IXVEVO.PC.BL.QC.Resources
{
    public class ResourceBL : ResourceBL<IResource, Resource>, IResourceBL
    {
        internal static Filter CreateResourceTypeFilter(string type, bool crossFilter)
        {
            // crossFilter prefixes the key with ENTITY_NAME and a dot, and the type is wrapped in
            // single quotes, so X becomes 'X'.
            string filterKey = crossFilter ? string.Format("{0}.{1}", ENTITY_NAME, Resource.ResourceTypeField) : Resource.ResourceTypeField;
            NameValueCollection query = new NameValueCollection();
            query[filterKey] = string.Format("'{0}'", type);

            return new Filter() { Query = query};
        }
    }
}
