using System;

namespace IXVEVO.PC.BL.Tree.Model
{
    /// <summary>
    /// Node of item type
    /// </summary>
    public class Item : Node
    {
        /// <summary>
        /// Holds whatever the setter last stored; the property does no validation and raises no
        /// change notification.
        /// </summary>
        ScriptsVersionControlStatus _versionControlStatus;
        /// <summary>
        /// Default constructor
        /// </summary>
        public Item() : base() { }

        /// <summary>
        /// Constructor with Name
        /// </summary>
        /// <param name="nodeName"></param>
        public Item(string nodeName, int id) : base(nodeName, id) { }

        /// <summary>
        /// Constructor with Name
        /// </summary>
        /// <param name="nodeName"></param>
        public Item(string nodeName) : base(nodeName) { }

        /// <summary>
        /// Gets or sets the version control status of the node.
        /// </summary>
        public ScriptsVersionControlStatus VersionControlStatus
        {
            get { return _versionControlStatus; }
            set { _versionControlStatus = value; }
        }

        /// <summary>
        /// Item is a leaf: adding or removing a child always throws, so callers must check for
        /// Folder first.
        /// </summary>
        public override Node AddChildren(Node item)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public override void RemoveChildren(Node item)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }
    }
}
