/*
 * Generic builder that turns a folder hierarchy into Folder and Item nodes. GetRoot loads the root
 * through GetRootFolder, then GetFullTree expands it level by level. For each node it calls
 * LoadChildren, which chooses GetChildFolders or GetChildEntities by type argument and converts
 * the results through ConvertToNode and FillItem. Root holds the last tree built, and FoldersOnly
 * must be set before GetRoot to skip the entity queries. RemoveEmptyFoldersRecursively prunes a
 * built tree.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree
{
    public abstract class TreeBL<TFolder, TEntity> : ITreeBL<TFolder, TEntity>
        where TFolder : INamedEntity
        where TEntity : class,INamedEntity
    {
        #region Properties

        public Node Root { get; set; }
        public bool FoldersOnly { get; set; }

        #endregion

        #region Abstract methods

        protected abstract IList<TEntity> GetChildEntities(int parentId);

        protected abstract IList<TFolder> GetChildFolders(int parentId);

        protected abstract TFolder GetRootFolder(int id);

        #endregion

        #region Public methods

        public Node GetRoot(int id, TreeDepth depth)
        {
            var rootFolderResource = GetRootFolder(id);

            Root = GetFullTree(rootFolderResource, depth);
            if (Root == null)
            {
                // Fallback folder if an override of GetFullTree returns null; the loaded root
                // folder must then be non-null for its Name.
                Root = new Folder { ID = id, Name = rootFolderResource.Name };
            }
            return Root;
        }
        
        #endregion
        
        #region Protected methods

        public virtual Node ConvertToNode(INamedEntity entity)
        {
            Node node;
            // The type test decides the node kind: a TFolder becomes a Folder with only ID and
            // Name, and anything else is handled as a TEntity item.
            if (entity is TFolder)
            {
                node = new Folder();
                node.Name = entity.Name;
                node.ID = entity.ID;
            }
            else
            {
                node = new Item();
                this.FillItem(entity as TEntity, node as Item);
            }
            return node;
        }

        /// <summary>
        /// Output nodes keep the order of the input list.
        /// </summary>
        protected virtual IList<Node> ConvertToNodes<GEntity>(IList<GEntity> entities) 
            where GEntity : INamedEntity
        {
            IList<Node> nodes = new List<Node>();
            foreach (GEntity entity in entities)
            {
                nodes.Add(ConvertToNode(entity));
            }
            return nodes;
        }

        protected virtual void FillItem(TEntity entity, Item node)
        {
            node.ID = entity.ID;
            node.Name = entity.Name;
        }

        /// <summary>
        /// Breadth-first expansion where each loop pass expands every folder of one tree level, so
        /// the depth value caps the number of levels expanded. For example, a depth of 2 expands
        /// the root and then each of its child folders.
        /// </summary>
        protected virtual Node GetFullTree(TFolder rootFolderResource, TreeDepth depth)
        {

            ICollection<Node> childrenFolders, childrenEntities;
            Node nextRoot;
            Node root = ConvertToNode(rootFolderResource);
            
            Queue<Node> queue = new Queue<Node>();
            int numOfLevels = (int)depth;
            
            queue.Enqueue(root);
            // The postfix decrement tests before counting down. A depth of 1 loads only the root's
            // children, leaving child folders unexpanded, and a depth of 0 returns the root with
            // no children.
            while (queue.Count > 0 && (numOfLevels--) > 0)
            {
                // The folders queued now are this level's; those they queue belong to the next one.
                for (int levelCount = queue.Count; levelCount > 0; levelCount--)
                {
                    nextRoot = queue.Dequeue();
                    childrenFolders = this.LoadChildren<TFolder>(nextRoot);
                    childrenEntities = this.LoadChildren<TEntity>(nextRoot);

                    // Items are attached before child folders for each node.
                    foreach (Node child in childrenEntities)
                    {
                        nextRoot.AddChildren(child);
                    }

                    foreach (Node child in childrenFolders)
                    {
                        // Each child folder is attached now and queued, so the next pass fills it
                        // in place inside the tree.
                        queue.Enqueue(child);
                        nextRoot.AddChildren(child);
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Node-based overloads pass the node's ID to the abstract queries; subclasses can override
        /// them to use more of the node.
        /// </summary>
        protected virtual IList<TEntity> GetChildEntities(Node node)
        {
            return GetChildEntities(node.ID);
        }

        protected virtual IList<TFolder> GetChildFolders(Node node)
        {
            return GetChildFolders(node.ID);
        }

        protected IList<Node> LoadChildren<GEntity>(Node node)
            where GEntity : IEntity
        {
            IList<Node> list = null;

            // The type argument selects the query, and the folder branch is checked first. Any
            // type that is neither TFolder nor TEntity leaves the list null.
            if (typeof(GEntity) == typeof(TFolder))
            {
                IList<TFolder> children = GetChildFolders(node);
                list = ConvertToNodes<TFolder>(children);
            }
            else if (typeof(GEntity) == typeof(TEntity))
            {
                // FoldersOnly yields an empty list rather than null, so GetFullTree's loop over
                // the items still runs.
                if (FoldersOnly)
                {
                    list = new List<Node>();
                }
                else
                {
                    IList<TEntity> childEntities = GetChildEntities(node);
                    list = ConvertToNodes<TEntity>(childEntities);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null when a folder ends up with no folders and no items. Child folders are only
        /// detached when the status is DoNotDisplayEmpty; any other status reports emptiness without changing
        /// the tree.
        /// </summary>
        protected virtual Node RemoveEmptyFoldersRecursively(Node rootFolder, Folder.Status folderStatus)
        {
            IList<Node> folderNodesToRemove = new List<Node>();

            //handle leaves
            if (!rootFolder.HasFolderChildren)
            {
                if (!rootFolder.HasItemChildren)
                {
                    return null;
                }
                if (rootFolder.HasFolderChildren)
                {
                    return rootFolder;
                }
            }

            //all children will be removed recursively
            foreach (Node folderNodeChild in rootFolder.ChildrenFolder)
            {
                // Children are pruned first, so emptiness bubbles up. With DoNotDisplayEmpty, a
                // folder A holding only an empty folder B loses B, becomes empty, returns null and
                // is removed from its own parent in turn.
                if (RemoveEmptyFoldersRecursively(folderNodeChild, folderStatus) == null)
                {
                    // Removal waits until after the loop so ChildrenFolder is not altered while it
                    // is being enumerated.
                    folderNodesToRemove.Add(folderNodeChild);
                }
            }

            //delete al empty folder from the list o child folders
            if (folderStatus == Folder.Status.DoNotDisplayEmpty)
            {
                foreach (Node node in folderNodesToRemove)
                {
                    rootFolder.RemoveChildren(node);
                }

                // Checked again after removal, because a folder that had only empty subfolders is
                // now empty itself.
                if (!rootFolder.HasFolderChildren && !rootFolder.HasItemChildren)
                {
                    rootFolder = null;
                }
            }
            return rootFolder;
        }
        #endregion
    }   
}
