/*
 * Wraps XmlNode elements and attributes as ContentNode values that the completion code walks.
 * Children lists attributes before element children, and Parent climbs through OwnerElement for
 * attributes. Equality follows the wrapped XmlNode, so the fresh wrappers built on each property
 * access still compare equal. AllContentNodes holds node lists with a completion flag, and
 * ContentNodeCount holds two counts.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Wmhelp.XPath2;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
    internal class AllContentNodes
    {
        public readonly List<ContentNodeList> Nodes;

        public readonly bool CompletionNeeded;

        public AllContentNodes(List<ContentNodeList> nodesPerType, bool completionNeeded)
        {
            Nodes = nodesPerType;
            CompletionNeeded = completionNeeded;
        }
    }

    /// <summary>
    /// Parent and Children build new instances on every call, so compare wrappers with == or
    /// Equals, not by reference.
    /// </summary>
    internal class ContentNode
    {
        public readonly XmlNode Node;

        public readonly bool IsSource;

        public ContentNode(XmlNode node, bool isSource = false)
        {
            Node = node;
            IsSource = isSource;
        }

        public ContentNode Parent
        {
            get
            {
                XmlNode parent = null;
                // An XmlAttribute's ParentNode is null, so its owner element serves as the parent;
                // a node that has no parent yields null.
                if (Node.NodeType != XmlNodeType.Attribute)
                    parent = Node.ParentNode;
                else
                    parent = (Node as XmlAttribute).OwnerElement;

                if (parent == null)
                    return null;

                return new ContentNode(parent);
            }
        }

        /// <summary>
        /// The attributes of the node followed by its element children.
        /// Attribute nodes have no children.
        /// </summary>
        public List<ContentNode> Children
        {
            get
            {
                List<ContentNode> contentNodes = new List<ContentNode>();

                // An attribute node yields an empty list, since it has no attributes or children
                // to list.
                if (Node.NodeType != XmlNodeType.Attribute)
                {
                    // Add the element's attributes first as we will use a left-to-right order. Also in the XML spec, the attributes should come first
                    // http://www.w3.org/TR/xml/#sec-starttags
                    foreach (XmlAttribute a in Node.Attributes)
                        contentNodes.Add(new ContentNode(a));

                    foreach (XmlNode c in Node.ChildNodes)
                    {
                        // Filter out everything that is not an element node so that white text and comment nodes are eliminated from the content
                        // http://www.w3.org/TR/xml/#Definition
                        if (c.NodeType == XmlNodeType.Element)
                            contentNodes.Add(new ContentNode(c));
                    }
                }

                return contentNodes;
            }
        }

        public string Name
        {
            get
            {
                return Node?.Name;
            }
        }

        public bool IsAttribute
        {
            get
            {
                return Node is XmlAttribute;
            }
        }

        public PathToNode Path
        {
            get
            {
                return ContentNodeHelper.FindPathToNode(this, null, null);
            }
        }

        public static bool operator ==(ContentNode n1, ContentNode n2)
        {
            if (n1 is null)
                return n2 is null;
            return n1.Equals(n2);
        }

        public static bool operator !=(ContentNode n1, ContentNode n2)
        {
            return !(n1 == n2);
        }

        /// <summary>
        /// Two wrappers are equal exactly when they hold the same XmlNode instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ContentNode node) || node == default(ContentNode))
                return false;

            return Node == node.Node;
        }

        /// <summary>
        /// Hashes the wrapped node, so equal wrappers fall in the same dictionary bucket; a null
        /// node hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Node == null)
                return 0;

            return Node.GetHashCode();
        }

        public override string ToString()
        {
            return $"{(IsAttribute ? "@" : "")}{Node?.Name?.ToString()}";
        }
    }

    internal class ContentNodeCount
    {
        public int Source { get; set; }

        public int Other { get; set; }

        public ContentNodeCount(int source, int other)
        {
            Source = source;
            Other = other;
        }
    }
}
