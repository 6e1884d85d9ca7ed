/*
 * Base for email DOM trees. It creates a root node named "root" with no parent, and it keeps the
 * source text and a thread count that attributers set. GetAllRealNode returns the root's
 * descendants without the root itself.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.MSG
{
    abstract class EmailDomTreeBase : IEmailDomTree
    {
        public abstract DomTreeType TreeType { get; }

        protected EmailDomTreeBase()
        {
            RootNode = new EmailDomNodeBase { Name = "root", ParentNode = null };
        }

        protected EmailDomTreeBase(string source) : this()
        {
            SourceText = source;
        }

        #region IEmailDomTree Members

        public IEmailDomNode RootNode { get; }

        /// <summary>
        /// Set only through the constructor that takes a source; the parameterless constructor
        /// leaves it null.
        /// </summary>
        public string SourceText { get; }

        public int ThreadCount { get; set; }

        public virtual List<IEmailDomNode> GetAllRealNode()
        {
            if (RootNode != null)
            {
                return RootNode.DescendantNodesWithoutSelf();
            }
            else
            {
                return new List<IEmailDomNode>();
            }
        }

        public virtual List<TextNode> GetAllTextNode()
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
