using System.Collections.Generic;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Tree for TestPlanTreeBL.
    /// </summary>
    public class TestPlanTreeBL:TreeBL<ITestFolder, ITest>, ITestPlanTreeBL
    {
       
        /// <summary>
        /// The base fill runs first, so the Type set here replaces any Type the base assigned.
        /// ScriptTreeBL overrides this method and calls it, so script nodes get this Type too.
        /// </summary>
        protected override void FillItem(ITest entity, Item node)
        {
            base.FillItem(entity, node);
            node.Type = entity.ResourceType;
        }

        /// <summary>
        /// Returns a list of child tests
        /// </summary>
        /// <param name="parentId">Parent folder ID</param>        
        /// <returns>A list of child tests</returns>
        protected override IList<ITest> GetChildEntities(int parentId)
        {
            // The folder service is resolved from the registry on every call.
            var testFolderBL = BLRegistry.Resolve<ITestFolderBL>();
            return testFolderBL.GetChildTests(parentId);
        }

        /// <summary>
        /// Returns a list of child folders
        /// </summary>
        /// <param name="parentId">Parent folder ID</param>        
        /// <returns>A list of child folders</returns>
        protected override IList<ITestFolder> GetChildFolders(int parentId)
        {
            // ScriptTreeBL overrides this method to list script folders instead.
            var testFolderBL = BLRegistry.Resolve<ITestFolderBL>();
            return testFolderBL.GetChildFolders(parentId);
        }

        /// <summary>
        /// The root is loaded by id from the test folder service; ScriptTreeBL inherits this, so
        /// the script tree gets its root the same way.
        /// </summary>
        protected override ITestFolder GetRootFolder(int id)
        {
            var testFolderBL = BLRegistry.Resolve<ITestFolderBL>();
            return testFolderBL.Get(id);
        }
        
    }
}
