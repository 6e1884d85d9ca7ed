/*
 * Defines the node model for an email document tree and its traversals. Each node links up through
 * ParentNode and down through DescendantNodes, and the ancestor, descendant and text-node queries
 * build new lists recursively over those links. The position, reader-state and sub-mail properties
 * throw in the base class, and RealDomNodeBase gives them storage for the tag, text and RnNode
 * types. TextNodesInBodyOrAllTextNodes narrows text collection to the first body element when one
 * exists.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.DocConverters.MSG
{
    internal interface IEmailDomNode
    {
        string Name { get; set; }
        IEmailDomNode ParentNode { get; set; }

        int BeginningIndex { get; set; }

        int EndingIndex { get; set; }

        RentaZoXmlReaderStates State { get; set; }

        int SubMailNumber { get; set; }

        int HierarchicalDepth { get; set; }

        bool isStartingNewHierarchiaLevel { get; set; }

        List<IEmailDomNode> AncestorNodesAndSelf();

        List<IEmailDomNode> AncestorNodesWithoutSelf();

        List<IEmailDomNode> DescendantNodesAndSelf();

        List<IEmailDomNode> DescendantNodesWithoutSelf();

        List<TextNode> DescendantTextNodes();

        List<TextNode> TextNodesInBodyOrAllTextNodes();

        List<IEmailDomNode> DescendantNodes { get; set; }

        ContentType ContentType { get; set; }
    }

    internal class EmailDomNodeBase : IEmailDomNode
    {
        public string Name { get; set; }

        public IEmailDomNode ParentNode { get; set; }

        /// <summary>
        /// Reading or writing any of these four properties on a node that does not override them
        /// throws NotImplementedException.
        /// </summary>
        public virtual int BeginningIndex { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        public virtual int EndingIndex { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        public virtual RentaZoXmlReaderStates State { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        public virtual int SubMailNumber { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        public int HierarchicalDepth { get; set; }

        public bool isStartingNewHierarchiaLevel { get; set; }

        /// <summary>
        /// The order is self first, then each parent up to the root.
        /// </summary>
        public List<IEmailDomNode> AncestorNodesAndSelf()
        {
            List<IEmailDomNode> nodeList = new List<IEmailDomNode>();
            nodeList.Add(this);

            if (this.ParentNode != null) { nodeList.AddRange(this.ParentNode.AncestorNodesAndSelf()); }

            return nodeList;
        }

        /// <summary>
        /// The nearest parent comes first, and a root node gives an empty list.
        /// </summary>
        public List<IEmailDomNode> AncestorNodesWithoutSelf()
        {
            List<IEmailDomNode> nodeList = new List<IEmailDomNode>();

            if (this.ParentNode != null) { nodeList.AddRange(this.ParentNode.AncestorNodesAndSelf()); }

            return nodeList;
        }

        /// <summary>
        /// Pre-order and depth-first: a node comes before its children, and each child's whole
        /// subtree comes before the next child. Every traversal recurses into each entry's own
        /// DescendantNodes, so the entries act as direct children.
        /// </summary>
        public List<IEmailDomNode> DescendantNodesAndSelf()
        {
            List<IEmailDomNode> nodeList = new List<IEmailDomNode>();
            nodeList.Add(this);

            foreach (var item in this.DescendantNodes)
            {
                nodeList.AddRange(item.DescendantNodesAndSelf());
            }

            return nodeList;
        }

        public List<IEmailDomNode> DescendantNodesWithoutSelf()
        {
            List<IEmailDomNode> nodeList = new List<IEmailDomNode>();

            foreach (var item in this.DescendantNodes)
            {
                nodeList.AddRange(item.DescendantNodesAndSelf());
            }

            return nodeList;
        }

        /// <summary>
        /// Subclasses of TextNode, such as HtmlTextNode and LineBreakNode, are returned as text
        /// nodes too, and a text node's own children are never visited.
        /// </summary>
        public List<TextNode> DescendantTextNodes()
        {
            if (this is TextNode) { List<TextNode> nodeList = new List<TextNode>(); nodeList.Add(this as TextNode); return nodeList; }

            List<TextNode> textNodes = new List<TextNode>();

            foreach (var node in this.DescendantNodes)
            {
                textNodes.AddRange(node.DescendantTextNodes());
            }

            return textNodes;
        }

        /// <summary>
        /// Example: a root has children head (text A) and html, and html holds body (text B). Head
        /// adds A. The search inside html then finds body and sets foundBody, so the list is
        /// cleared and only B is returned. With no body anywhere, the result equals
        /// DescendantTextNodes. Each child must be an EmailDomNodeBase, since the private overload
        /// is called through that cast.
        /// </summary>
        public List<TextNode> TextNodesInBodyOrAllTextNodes()
        {
            if (this is TextNode) { List<TextNode> nodeList = new List<TextNode>(); nodeList.Add(this as TextNode); return nodeList; }

            bool foundBody = false; List<TextNode> textNodes = new List<TextNode>();

            foreach (var node in this.DescendantNodes)
            {
                // Reached only after an earlier child's subtree held the body, so later siblings
                // are not collected.
                if (foundBody)
                {
                    return textNodes;
                }

                if (node.Name.ToLowerInvariant() == "body")
                {
                    textNodes.Clear();
                    textNodes.AddRange(node.DescendantTextNodes());
                    return textNodes;
                    //HTML文書のbody要素（すべての表示されるコンテンツを含んでいる）を見つけたらDescendantのTextnodesのみを、テキストノードのリストに含める。
                }
                var childTextNodes = (node as EmailDomNodeBase).TextNodesInBodyOrAllTextNodes(ref foundBody);
                if (foundBody) { textNodes.Clear(); }
                textNodes.AddRange(childTextNodes);
            }

            return textNodes;
        }

        /// <summary>
        /// The flag is shared across the whole recursion, so once any level finds body, every
        /// enclosing level stops and passes up just the body's text nodes.
        /// </summary>
        private List<TextNode> TextNodesInBodyOrAllTextNodes(ref bool isBody)
        {

            if (this is TextNode) { List<TextNode> nodeList = new List<TextNode>(); nodeList.Add(this as TextNode); return nodeList; }

            List<TextNode> textNodes = new List<TextNode>();

            foreach (var node in this.DescendantNodes)
            {
                if (isBody)
                {
                    return textNodes;
                }

                if (node.Name.ToLowerInvariant() == "body")
                {
                    isBody = true;
                    textNodes.Clear();
                    textNodes.AddRange(node.DescendantTextNodes());
                    return textNodes;
                    //HTML文書のbody要素（すべての表示されるコンテンツを含んでいる）を見つけたらDescendantのTextnodesのみを、テキストノードのリストに含める。
                }
                var childTextNodes = (node as EmailDomNodeBase).TextNodesInBodyOrAllTextNodes(ref isBody);
                // Text gathered from earlier siblings is discarded because the body was found
                // below this child.
                if (isBody) { textNodes.Clear(); }
                textNodes.AddRange(childTextNodes);
            }

            return textNodes;
        }


        /// <summary>
        /// Starts empty, so a leaf ends every traversal.
        /// </summary>
        public List<IEmailDomNode> DescendantNodes { get; set; } = new List<IEmailDomNode>();

        public ContentType ContentType { get; set; } = ContentType.UnKnown;
    }

    internal class HtmlTextNode : TextNode
    {
        public TextNode Orig { get; set; }

        public bool IsNewlyCreated { get; set; }
    }

    internal class LineBreakNode : TextNode
    {
    }

    /// <summary>
    /// A base class that contains the basic properties of all DomTreeNodes that originate from the input stream.
    /// </summary>
    internal abstract class RealDomNodeBase : EmailDomNodeBase
    {
        public override int BeginningIndex { get; set; }

        public override int EndingIndex { get; set; }

        public override RentaZoXmlReaderStates State { get; set; }

        /// <summary>
        /// -1 marks a node not yet given a sub-mail. The per-thread queries filter on numbers from
        /// 0 up, so such a node belongs to no thread.
        /// </summary>
        public override int SubMailNumber { get; set; } = -1;

        protected RealDomNodeBase()
        {
        }
    }

    internal class RnNode : RealDomNodeBase
    {
    }

    internal class TagNode : RealDomNodeBase
    {
    }

    internal class TextNode : RealDomNodeBase
    {
        public string Value { get; set; }

        public int LineIndexInSource { get; set; }
    }
}
