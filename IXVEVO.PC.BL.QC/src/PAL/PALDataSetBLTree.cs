/*
 * Adapts PALDataSetBL to TreeBL. Child folders, child data sets and the root folder are all read
 * through an IPALDataSetBL taken from BLRegistry. ConvertToNode turns each entity into a Folder or
 * an Item node for the tree.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.QC.PAL
{
    class PALDataSetBLTree : TreeBL<IPALDataSetFolder, IPALDataSet>, IPALDataSetTreeBL
    {
        /// <summary>
        /// This is resolved once, when the tree object is constructed, and reused by every
        /// override.
        /// </summary>
        private readonly IPALDataSetBL dataSetBL = BLRegistry.Resolve<IPALDataSetBL>();

        protected override IList<IPALDataSet> GetChildEntities(int parentId)
        {
            return dataSetBL.GetAllChildEntities(parentId);
        }

        protected override IList<IPALDataSetFolder> GetChildFolders(int parentId)
        {
            return dataSetBL.GetAllChildFolders(parentId);
        }

        protected override IPALDataSetFolder GetRootFolder(int id)
        {
            return dataSetBL.Get(id);
        }

        public override Node ConvertToNode(IXVEVO.PC.BL.Api.INamedEntity entity)
        {
            Node node;

            var dataSet = entity as PALDataSet;

            // Only a PALDataSet whose IsNode is false becomes a Folder. Any other entity,
            // including one that is not a PALDataSet, becomes an Item typed "PAL Data Set".
            if (dataSet != null && !dataSet.IsNode)
            {
                node = new Folder();
                node.Name = entity.Name;
                node.ID = entity.ID;
            }
            else
            {
                node = new Item();
                node.ID = entity.ID;
                node.Name = entity.Name;
                node.Type = "PAL Data Set";
            }

            return node;
        }
    }
}
