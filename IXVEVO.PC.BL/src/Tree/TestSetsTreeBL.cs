using System.Collections.Generic;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.TestSetFolders;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Test sets tree.
    /// </summary>
    public class TestSetsTreeBL : TreeBL<ITestSetFolder, ITestSet>, ITestSetsTreeBL
    {
        /// <summary>
        /// Fills the "Type" property.
        /// </summary>
        /// <param name="entity">Test set entity.</param>
        /// <param name="node">Test set node.</param>
        protected override void FillItem(ITestSet entity, Item node)
        {
            // The base fill runs first, so the Type set here replaces any Type the base assigned.
            base.FillItem(entity, node);
            node.Type = entity.ResourceType;
        }

        /// <summary>
        /// Returns a list of child folders.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>        
        /// <returns>A list of child folders.</returns>
        protected override IList<ITestSetFolder> GetChildFolders(int parentId)
        {
            var testSetFolderBL = BLRegistry.Resolve<ITestSetFolderBL>();
            // Only test set folders are listed for this tree.
            return testSetFolderBL.GetPcTestSetsChildFolders(parentId);
        }

        /// <summary>
        /// Returns a list of child entities.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>        
        /// <returns>A list of child test sets.</returns>
        protected override IList<ITestSet> GetChildEntities(int parentId)
        {
            var testSetFolderBL = BLRegistry.Resolve<ITestSetFolderBL>();
            // The folder service is resolved from the registry on every call.
            return testSetFolderBL.GetChildTestSets(parentId);
        }

        /// <summary>
        /// The root is built locally rather than loaded, so no server call is made for it.
        /// </summary>
        protected override ITestSetFolder GetRootFolder(int id)
        {
            // The folder object comes from the registry and is then filled in by hand.
            var folder = BLRegistry.Resolve<ITestSetFolder>();
            folder.ID = id;
            folder.Name = "Root";
            // A parent of -1 marks this node as having no parent folder.
            folder.Parent = -1;
            return folder;
        }
    }
}
