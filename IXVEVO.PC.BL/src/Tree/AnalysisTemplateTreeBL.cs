/*
 * Supplies analysis-template data to the resource tree: child templates and child template folders
 * of a folder id both come from IResourceFolderBL, while root lookup and item typing are inherited
 * from ResourcesTreeBL.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.AnalysisTemplates;
using IXVEVO.PC.BL.ResourceFolders;

namespace IXVEVO.PC.BL.Tree
{
    public class AnalysisTemplateTreeBL : ResourcesTreeBL<IAnalysisTemplate>, IAnalysisTemplateTreeBL
    {
        /// <summary>
        /// Get templates from db
        /// </summary>
        /// <param name="parentId">parent</param>
        /// <returns></returns>
        protected override IList<IAnalysisTemplate> GetChildEntities(int parentId)
        {
            // Resolved anew on each call, so every tree level asks the registry again.
            IResourceFolderBL folderBL = BLRegistry.Resolve<IResourceFolderBL>();

            return folderBL.GetChildAnalysisTemplates(parentId);
        }

        /// <summary>
        /// Get folders from db
        /// </summary>
        /// <param name="id">parent</param>
        /// <returns></returns>
        protected override IList<IResourceFolder> GetChildFolders(int id)
        {
            IResourceFolderBL folderBL = BLRegistry.Resolve<IResourceFolderBL>();
            return folderBL.GetChildAnalysisTemplateFolders(id);
        }
    }
}
