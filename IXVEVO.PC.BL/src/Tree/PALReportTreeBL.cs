/*
 * Fills the generic tree builder with PAL report folders and reports. All three lookups (child
 * folders, child reports and the root folder) go through IPALReportFolderBL, resolved from
 * BLRegistry on each call.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.PALFolders;
using IXVEVO.PC.BL.Tree.Model;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Tree
{
    public class PALReportTreeBL : TreeBL<IPALReportFolder, IPALReport>, IPALReportTreeBL
    {
        #region Protected methods

        protected override void FillItem(IPALReport entity, Item node)
        {
            // The base sets ID and Name; the node Type then comes from the report's ResourceType.
            base.FillItem(entity, node);
            node.Type = entity.ResourceType;
        }


        protected override IList<IPALReportFolder> GetChildFolders(int parentId)
        {
            PALFolders.IPALReportFolderBL folderBL = BLRegistry.Resolve<PALFolders.IPALReportFolderBL>();
            return folderBL.GetChildFolders(parentId);
        }

        protected override IList<IPALReport> GetChildEntities(int parentId)
        {
            PALFolders.IPALReportFolderBL folderBL = BLRegistry.Resolve<PALFolders.IPALReportFolderBL>();
            return folderBL.GetChildReports(parentId);
        }

        protected override IPALReportFolder GetRootFolder(int id)
        {
            PALFolders.IPALReportFolderBL folderBL = BLRegistry.Resolve<PALFolders.IPALReportFolderBL>();
            return folderBL.Get(id);
        }

        #endregion
    }
}
