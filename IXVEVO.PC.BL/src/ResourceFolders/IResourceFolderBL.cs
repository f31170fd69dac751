/*
 * Lists what sits under a resource folder ID: child folders, monitors, monitors over firewall,
 * generic resources and analysis templates, with a matching folder lookup where one exists.
 */
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.ResourceFolders
{
    // Enriched interface of base resource folder entity BL
    //
    public interface IResourceFolderBL : IEntityBL<IResourceFolder>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IResourceFolder>
    {
        IList<IResourceFolder> GetChildFolders(int id);

        /// <summary>
        /// Monitors and their folders come from separate calls, so a full tree needs both at each
        /// level.
        /// </summary>
        IList<IMonitorProfile> GetChildMonitors(int id);

        IList<IResourceFolder> GetChildMonitorsFolders(int id);

        IList<IMonitorOverFirewall> GetChildMonitorsOverFirewall(int id);

        IList<IResourceFolder> GetChildMonitorsOverFirewallFolders(int id);

        /// <summary>
        /// Returns the base IResource type rather than one concrete kind.
        /// </summary>
        IList<IResource> GetChildResources(int id);

        IList<IAnalysisTemplate> GetChildAnalysisTemplates(int id);

        IList<IResourceFolder> GetChildAnalysisTemplateFolders(int id);
    }
}
