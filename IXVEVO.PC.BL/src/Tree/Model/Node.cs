/*
 * Abstract base for tree nodes, holding an id, a name, a general children list, separate folder
 * and item child lists, and a property bag. Every constructor chain ends in the parameterless one,
 * which creates Properties and records the concrete subclass's type name under "type". HasChildren
 * and the two Has flags read protected fields that only subclasses can set; assigning the child
 * lists here leaves those flags unchanged. Adding and removing children is left to subclasses.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Tree.Model
{
    public abstract class Node
    {        

        protected int _id;

        protected string _name;
        

        protected bool _hasFolderChildren;

        protected bool _hasItemChildren;

        protected IList<Node> _children = new List<Node>();

        protected IList<Node> _childrenFolder=new List<Node>();

        protected IList<Node> _childrenItem = new List<Node>();

        /// <summary>
        /// Chains through the name constructor to the parameterless one, so Properties exists
        /// before the id is stored.
        /// </summary>
        protected Node(string name, int id):this(name)       
        {            
            _id = id;
        }

        protected Node(String name) :this ()
        {
            _name = name;
        }

        protected Node()
        {
            Properties = new Dictionary<string, object>();
            // GetType returns the runtime subclass, so the entry holds that subclass's name, never
            // "Node".
            Properties.Add("type", GetType().Name);
        }

        /// <summary>
        /// Separate from the "type" entry in Properties, and nothing here sets it.
        /// </summary>
        public string Type { get; set; }

        public IList<Node> Children
        {
            get
            {
                return _children;
            }

            set
            {
                _children = value;
            }
        }

        public IList<Node> ChildrenFolder
        {
            get
            {
                return _childrenFolder;
            }

            set
            {
                _childrenFolder = value;
            }
        }

        public IList<Node> ChildrenItem
        {
            get
            {
                return _childrenItem;
            }

            set
            {
                _childrenItem = value;
            }
        }

        /// <summary>
        /// True when either the folder flag or the item flag is set.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                if((!_hasFolderChildren && !_hasItemChildren))
                {
                    return false;
                }
                return true;
            }
            
        }

        public bool HasFolderChildren
        {
            get
            {
                return _hasFolderChildren;
            }
        }

        public bool HasItemChildren
        {
            get
            {
                return _hasItemChildren;
            }
        }

        public int ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }
        
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Replacing the dictionary also drops the "type" entry added by the constructor.
        /// </summary>
        public IDictionary<string, object> Properties { get; set; }


        public abstract Node AddChildren(Node item);

        public abstract void RemoveChildren(Node item);
    }
}
