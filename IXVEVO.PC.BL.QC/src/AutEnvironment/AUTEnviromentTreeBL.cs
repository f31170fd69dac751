using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.Tree;
using IXVEVO.PC.BL.Tree.Model;
using System.Linq;
namespace IXVEVO.PC.BL.QC.AutEnvironment
{
   /// <summary>
   /// Functionality for displaying topology node using @ID as identifieir
   /// where @Type describes the type of @ID representation
   /// </summary>
    public class AUTEnviromentTreeBL : TreeBL<IAUTEnviromentFolderNode, IAUTEnvironmentConfiguration>, IAUTEnviromentTreeBL
    {
        #region Implement the abstract mehtods

        /// <summary>
        /// Environments and folders share one id space in the tree. Environment ids are shifted up
        /// by this offset, so an id of 1000000 or more means an environment. For example,
        /// environment 5 has node id 1000005.
        /// </summary>
        const int idOffset=1000000;

        /// <summary>
        /// Gets the root entity for a folder based on @id
        /// </summary>
        /// <param name="id">The id of entity</param>
        /// <returns>The node for running tree</returns>
        protected override IAUTEnviromentFolderNode GetRootFolder(int id)
        {
           
            IAUTEnvironmentFolderBL aUTEnvironmentFolderBL = BLRegistry.Resolve<IAUTEnvironmentFolderBL>();

            // Ids at or above the offset are turned back into an environment id before the lookup.
            if (id >= idOffset)
            {
                IAUTEnvironmentBL enviromentBl = BLRegistry.Resolve<IAUTEnvironmentBL>();
                return enviromentBl.Get(id - idOffset);
            }
            return aUTEnvironmentFolderBL.Get(id); 
        }

        /// <summary>
        /// Gets the child entities of the @node
        /// </summary>
        /// <param name="node">The parent node</param>
        /// <returns>The collection of environment configurations</returns>
        protected override IList<IAUTEnvironmentConfiguration> GetChildEntities(Node node)
        {
             

            // The type text must match, exactly, the value set in ConvertToNode. Only environment
            // nodes have configurations.
            if (node.Type == "Enviroment")
            {
                IAUTEnvironmentConfigurationBL configurationsBl = BLRegistry.Resolve<IAUTEnvironmentConfigurationBL>();
                // The offset is removed to get the real environment id.
                return configurationsBl.GetByParentID(node.ID - idOffset).ToList();
            }
            return new List<IAUTEnvironmentConfiguration>();
        }
    

        /// <summary>
        /// Gets the child folders of the @node
        /// </summary>
        /// <param name="node">The parent node</param>
        /// <returns>The collection of child folders and environments</returns>
        protected override IList<IAUTEnviromentFolderNode> GetChildFolders(Node node)
        {
              
            // Environments are leaf folders and never hold child folders.
            if (node.Type == "Enviroment")
            {
                return new List<IAUTEnviromentFolderNode>();
            }
             IAUTEnvironmentFolderBL folderBL = BLRegistry.Resolve<IAUTEnvironmentFolderBL>();
            // Folders here have plain ids, so node.ID is used without the offset.
            var result = folderBL.GetChildren(node.ID);
             IAUTEnvironmentBL environmentBL = BLRegistry.Resolve<IAUTEnvironmentBL>();
            var folders= new List<IAUTEnviromentFolderNode>(result);
            var enviromentsForFolder = environmentBL.GetByParentId(node.ID);
            // Sub-folders and environments are merged into one list, with the folders first.
            folders.AddRange(enviromentsForFolder);
            return folders;
        }
        // TreeBL asks for children by node (above); the id forms are reached only through them.
        protected override IList<IAUTEnvironmentConfiguration> GetChildEntities(int parentId)
        {
            return GetChildEntities(new Folder { ID = parentId });
        }

        protected override IList<IAUTEnviromentFolderNode> GetChildFolders(int parentId)
        {
            return GetChildFolders(new Folder { ID = parentId });
        }

        #endregion

        /// <summary>
        /// Set the node id based on the type of entity to resolve it during runtime
        /// Also define as well the type of node that has to be represented
        /// </summary>
        /// <param name="entity">The Entity that has to be converted to node</param>
        /// <returns>The node version of the entity</returns>
        public override Node ConvertToNode(INamedEntity entity)
        {
            // Environments are shown as folders so that they can be expanded to show their
            // configurations.
            if (entity is IAUTEnvironment || entity is IAUTEnvironmentFolder)
            {
                // define it as folder
                var n= new Folder { Name = entity.Name, ID = entity.ID };

                if (entity is IAUTEnvironment)
                {
                    n.Type = "Enviroment";
                    // The offset keeps environment ids apart from folder ids. GetRootFolder and
                    // GetChildEntities remove it again.
                    n.ID = entity.ID+idOffset;
                }
                return n;
            }
            
            // Every other entity becomes a leaf item, with its id left as it is.
            return new Item() { ID = entity.ID, Name = entity.Name,Type = "EnviromentConfiguration" };
        }
    }
}
