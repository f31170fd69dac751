/*
 * Serves the "resource-folders" collection by listing a folder's subfolders and the monitor
 * profiles, monitors over firewall and analysis templates inside it. Subfolder queries use
 * ResourceBL.CreateResourceTypeFilter with crossFilter true and go through
 * GetChildrenHierarchical, so the type condition names a resource field rather than a folder
 * field. Resource queries use the same filter with crossFilter false and go through the protected
 * GetChildResources helper, which reads the "resources" child collection.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.QC.AnalysisTemplates;
using IXVEVO.PC.BL.QC.MonitorProfiles;
using IXVEVO.PC.BL.ResourceFolders;
using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.QC.ResourceFolders
{
    public class ResourceFolderBL : QC.Api.EntityBL<IResourceFolder, ResourceFolder>, IResourceFolderBL
    {
        public ResourceFolderBL() : base("resource-folders")
        {
        }

        /// <summary>
        /// No filter is passed, so subfolders come back whatever resource types they hold.
        /// </summary>
        public IList<IResourceFolder> GetChildFolders(int id)
        {
            return GetChildren<IResourceFolder, ResourceFolder>(id);
        }


        /// <summary>
        /// The monitor-profile type is passed as a cross filter, keyed as ENTITY_NAME plus the type
        /// field, while the returned items are folders.
        /// </summary>
        public IList<IResourceFolder> GetChildMonitorsFolders(int id)
        {
            var filter = Resources.ResourceBL.CreateResourceTypeFilter(MonitorProfile.ResourceTypeValue, true);
            return GetChildrenHierarchical<IResourceFolder, ResourceFolder>(id, filter);
        }

        /// <summary>
        /// Same pattern as GetChildMonitorsFolders, with the monitor-over-firewall type.
        /// </summary>
        public IList<IResourceFolder> GetChildMonitorsOverFirewallFolders(int id)
        {
            var filter = Resources.ResourceBL.CreateResourceTypeFilter(QC.MonitorsOverFirewall.MonitorOverFirewall.ResourceTypeValue, true);
            return GetChildrenHierarchical<IResourceFolder, ResourceFolder>(id, filter);
        }

        public IList<IResourceFolder> GetChildAnalysisTemplateFolders(int id)
        {
            var filter = Resources.ResourceBL.CreateResourceTypeFilter(AnalysisTemplate.ResourceTypeValue, true);
            return GetChildrenHierarchical<IResourceFolder, ResourceFolder>(id, filter);
        }

        public IList<IResource> GetChildResources(int id)
        {
            Filter filter = new Filter();
            // Builds its own subtype-id condition instead of calling CreateResourceTypeFilter. It
            // joins three double-quoted values with Or, giving "Monitor Profile" Or "<firewall
            // type>" Or "Analysis Template", so all three resource kinds return in one list.
            filter.Query = new System.Collections.Specialized.NameValueCollection() {{"subtype-id", string.Format("\"{0}\" Or \"{1}\" Or \"{2}\"", "Monitor Profile", QC.MonitorsOverFirewall.MonitorOverFirewall.RESOURCE_TYPE_VALUE, "Analysis Template")}};

            return GetChildResources<IResource, Resources.Resource>(id, filter);
        }

        public IList<IMonitorProfile> GetChildMonitors(int id)
        {
            // crossFilter false keys the condition on the resource type field itself, because the
            // returned items are the resources.
            var filter = Resources.ResourceBL.CreateResourceTypeFilter(MonitorProfile.ResourceTypeValue, false);
            return GetChildResources<IMonitorProfile, MonitorProfile>(id, filter);
        }

        public IList<IMonitorOverFirewall> GetChildMonitorsOverFirewall(int id)
        {
            Filter filter = Resources.ResourceBL.CreateResourceTypeFilter(QC.MonitorsOverFirewall.MonitorOverFirewall.RESOURCE_TYPE_VALUE, false);

            return GetChildResources<IMonitorOverFirewall, QC.MonitorsOverFirewall.MonitorOverFirewall>(id, filter);
        }

        public IList<IAnalysisTemplate> GetChildAnalysisTemplates(int id)
        {
            Filter filter = Resources.ResourceBL.CreateResourceTypeFilter(AnalysisTemplate.ResourceTypeValue, false);

            return GetChildResources<IAnalysisTemplate, AnalysisTemplate>(id, filter);
        }

        /// <summary>
        /// Reads the folder's "resources" child collection. The constraints require the concrete
        /// type to derive from Resources.Resource, implement the returned interface and have a
        /// parameterless constructor.
        /// </summary>
        protected IList<TEntityResource> GetChildResources<TEntityResource, TResourceResource>(int id, Filter filter)
            where TEntityResource : class, IResource
            where TResourceResource : Resources.Resource, TEntityResource, new()
        {
            return GetChildren<TEntityResource, TResourceResource>(id, "resources", filter);
        }
    }
}
