/*
 * Folder nodes keep each child in a shared children list and also in a folder-only or item-only
 * list, with flags telling whether either typed list is non-empty; adding sets a flag, and
 * removing clears it once its list empties.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Tree.Model
{
    /// <summary>
    /// Node of folder type
    /// </summary>
    public class Folder : Node
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public Folder() : base() { }

        /// <summary>
        /// Constructor with Name
        /// </summary>
        /// <param name="nodeName"></param>
        public Folder(string nodeName, int id) : base(nodeName, id) { }

        /// <summary>
        /// Constructor with Name
        /// </summary>
        /// <param name="nodeName"></param>
        public Folder(string nodeName) : base(nodeName) { }

        /// <summary>
        /// Returns the same node it was given; a node that is neither a Folder nor an Item goes
        /// only into the full list and sets no flag.
        /// </summary>
        public override Node AddChildren(Node item)
        {
            _children.Add(item);

            if (item is Folder)
            {
                _childrenFolder.Add(item);
                _hasFolderChildren = true;
            }

            if (item is Item)
            {
                _childrenItem.Add(item);
                _hasItemChildren = true;
            }

            return item;
        }

        public override void RemoveChildren(Node item)
        {
            if (item is Folder)
            {
                _childrenFolder.Remove(item);
            }

            if (item is Item)
            {
                _childrenItem.Remove(item);
            }

            _children.Remove(item);

            // Both flags are rechecked after every removal, so removing the last folder clears the
            // folder flag while a remaining item keeps the item flag set.
            if (_childrenFolder.Count == 0)
            {
                _hasFolderChildren = false;
            }

            if (_childrenItem.Count == 0)
            {
                _hasItemChildren = false;
            }
        }

        public enum Status
        {
            DoNotDisplayEmpty,
            DisplayEmpty
        }
    }
}
