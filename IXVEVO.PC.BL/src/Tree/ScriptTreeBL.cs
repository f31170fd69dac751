using System.Collections.Generic;
using IXVEVO.PC.BL.LoadTests.Wrappers.Collections;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.BL.TestFolders;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Test script tree.
    /// </summary>
    public class ScriptTreeBL : TestPlanTreeBL, IScriptTreeBL
    {
        /// <summary>
        /// Fills the "ScriptType" property.
        /// </summary>
        /// <param name="entity">Test entity.</param>
        /// <param name="node">Script node.</param>
        protected override void FillItem(ITest entity, Item node)
        {
            // TestPlanTreeBL's fill runs first and sets Type, so script nodes carry Type as well
            // as the two properties added below.
            base.FillItem(entity, node);
            node.Properties.Add("ScriptType", entity.ResourceType);
            // The protocol type is worked out from the test entity for each node as it is filled.
            node.Properties.Add("ProtocolType", ScriptsManger.DiscoverProtocolType(entity));
        }

        /// <summary>
        /// Returns a list of child folders.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>        
        /// <returns>A list of child folders.</returns>
        protected override IList<ITestFolder> GetChildFolders(int parentId)
        {
            var testFolderBL = BLRegistry.Resolve<ITestFolderBL>();
            // Only script folders are listed, which replaces the test folder listing of the base
            // tree.
            return testFolderBL.GetChildScriptsFolders(parentId);
        }

        /// <summary>
        /// Returns a list of child entities.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>        
        /// <returns>A list of child test scripts.</returns>
        protected override IList<ITest> GetChildEntities(int parentId)
        {
            var testFolderBL = BLRegistry.Resolve<ITestFolderBL>();
            // Only scripts are returned, not all child tests.
            return testFolderBL.GetChildScripts(parentId);
        }
    }
}
