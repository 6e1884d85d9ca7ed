using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// Node in a tree of keys extracted from a JSON file.
    /// </summary>
    [Serializable]
    public class KeyStructureNode
    {
        /// <summary>
        /// Node name.
        /// </summary>
        private string name;

        /// <summary>
        /// Parent node.
        /// </summary>
        private KeyStructureNode parent;

        /// <summary>
        /// List of direct children.
        /// </summary>
        private List<KeyStructureNode> children;

        /// <summary>
        /// Node options.
        /// </summary>
        private KeyOption options = new KeyOption();

        /// <summary>
        /// Utility for flat view to help with matching key pairs in JSON files to keys in the key structure.
        /// </summary>
        private string fullPath = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyStructureNode"/> class.
        /// </summary>
        public KeyStructureNode()
        {
        }

        /// <summary>
        /// Gets or sets name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets options.
        /// </summary>
        public KeyOption Options
        {
            get { return this.options; }
        }

        /// <summary>
        /// Gets or sets parent.
        /// </summary>
        public KeyStructureNode Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        /// <summary>
        /// Gets or sets children.
        /// </summary>
        public List<KeyStructureNode> Children
        {
            get { return this.children; }
            set { this.children = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyStructureNode"/> class.
        /// Overloaded constructor.
        /// </summary>
        /// <param name="parent">Direct parent of this node.</param>
        /// <param name="children">Direct children of this node.</param>
        /// <param name="name">Name of this node.</param>
        public KeyStructureNode(KeyStructureNode parent, List<KeyStructureNode> children, string name)
        {
            this.name = name;
            this.parent = parent;
            this.children = children;
        }

        /// <summary>
        /// Find a child based on name.
        /// </summary>
        /// <param name="nameToFind">Name of child to find.</param>
        /// <param name="parent">Parent the child must have.</param>
        /// <returns>Null if not found, or the found child if found.</returns>
        public KeyStructureNode GetChildBasedOnName(string nameToFind, KeyStructureNode parent)
        {
            for (int i = 0; i < this.children.Count; i++)
            {
                // Names are compared by ordinal Equals. A child whose name is null throws here.
                if (this.children.ElementAt(i).name.Equals(nameToFind) && this.children.ElementAt(i).Parent == parent)
                {
                    return this.children.ElementAt(i);
                }
            }

            return null;
        }

        /// <summary>
        /// Generate a path starting from root going to this node to make it easy to search structure by key names.
        /// </summary>
        /// <remarks>Used for flat view search.
        /// </remarks>
        /// <returns>Path held together by dots.</returns>
        public string FullPath()
        {
            // The stored path is rebuilt on each call, so it reflects the current parent chain and
            // not an older one.
            this.fullPath = "";
            KeyStructureNode parent = this;
            while (parent != null)
            {
                // The name is prepended from this node up to the root. For example, a node c under
                // b under a gives "a.b.c".
                this.fullPath = parent.Name + this.fullPath;
                if (parent.Parent != null)
                {
                    this.fullPath = "." + this.fullPath;
                }

                parent = parent.Parent;
            }

            return this.fullPath;
        }
    }
}
