/*
 * Gives every node of an HTML email tree a ContentType and a sub-mail number. Without thread
 * splitting, all text nodes become main body of sub-mail 0. With splitting, the text nodes are
 * wrapped in a PlainTextDomTree and attributed by PlainTextFromHtmlTreeAttributer, and the results
 * are copied back; an original text node is replaced by several new nodes where that pass split
 * it. Afterwards, element nodes take the common type and number of their children, or UnKnown and
 * -1 when the children differ.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.MSG
{
    class SimpleHtmlDomTreeAttributer : DomTreeAttributerBase
    {
        protected override void VisitHtmlDomTree(HtmlDomTree node)
        {
            if (!Configuration.SplitEmailThread)
            {
                attributeTextNodesAsOneMessage(node);
            }
            else
            {
                PlainTextDomTree pdTree = makePlainTextTreeFromHtmlTree(node);
                attributeHtmlTextNodesFromPlainTextTree(node, pdTree);
            }
            // This must run after the text nodes are typed, because element types are derived from
            // their children.
            attributeHtmlTree(node);
        }

        protected void attributeTextNodesAsOneMessage(HtmlDomTree tree)
        {
            List<TextNode> textNodes = tree.RootNode.TextNodesInBodyOrAllTextNodes();

            foreach (TextNode textNode in textNodes)
            {
                textNode.ContentType = ContentType.MainBody;
                textNode.SubMailNumber = 0;
            }

            tree.ThreadCount = 1;
        }

        protected PlainTextDomTree makePlainTextTreeFromHtmlTree(HtmlDomTree tree)
        {
            List<TextNode> textNodes = tree.RootNode.TextNodesInBodyOrAllTextNodes();
            // The plain-text tree is built from the same text node list plus the tree's message,
            // and its attributer gets this attributer's Configuration.
            PlainTextDomTree plainTextTree = new PlainTextDomTree(textNodes, tree.Message);

            PlainTextFromHtmlTreeAttributer pdAttributer = new PlainTextFromHtmlTreeAttributer();
            pdAttributer.Configuration = Configuration;
            pdAttributer.VisitEmailTree(plainTextTree);

            return plainTextTree;
        }

        protected virtual void attributeHtmlTextNodesFromPlainTextTree(HtmlDomTree htmlTree, PlainTextDomTree plainTextTree)
        {
            // Every child of the plain-text root is cast to HtmlTextNode, so any other node type
            // there throws InvalidCastException.
            htmlTree.ThreadCount = plainTextTree.ThreadCount;

            for (int i = 0; i < plainTextTree.RootNode.DescendantNodes.Count; i++)
            {
                HtmlTextNode currentNode = (HtmlTextNode)plainTextTree.RootNode.DescendantNodes[i];

                // A run of consecutive newly created nodes is treated as the pieces of the first
                // node's original, which they replace at its old position under its parent.
                if (currentNode.IsNewlyCreated)
                {
                    int lastPartOrItself = i;
                    // Extends the run while the following nodes are also newly created; the
                    // lookahead stops at the end of the list.
                    for (int next = lastPartOrItself + 1;
                                      next < plainTextTree.RootNode.DescendantNodes.Count && ((HtmlTextNode)plainTextTree.RootNode.DescendantNodes[next]).IsNewlyCreated;
                                      next++)
                    {
                        lastPartOrItself++;
                    }

                    TextNode origTextNode = currentNode.Orig;

                    IEmailDomNode parent = origTextNode.ParentNode;
                    int indexAtParent = parent.DescendantNodes.IndexOf(origTextNode);

                    parent.DescendantNodes.Remove(origTextNode);

                    List<TextNode> splittedSections = new List<TextNode>();
                    for (int j = i; j <= lastPartOrItself; j++)
                    {
                        HtmlTextNode htn = (HtmlTextNode)plainTextTree.RootNode.DescendantNodes[j];
                        // Each piece copies the parent, state and line index from the original,
                        // and takes its indices, value, type and sub-mail number from the
                        // plain-text piece.
                        TextNode tn = new TextNode
                        {
                            ParentNode = origTextNode.ParentNode,
                            State = origTextNode.State,
                            BeginningIndex = htn.BeginningIndex,
                            EndingIndex = htn.EndingIndex,
                            Name = string.Format("TextNode{0}", j),
                            Value = htn.Value,
                            LineIndexInSource = origTextNode.LineIndexInSource,
                            ContentType = htn.ContentType,
                            SubMailNumber = htn.SubMailNumber
                        };

                        splittedSections.Add(tn);
                    }

                    parent.DescendantNodes.InsertRange(indexAtParent, splittedSections);
                    // Jumps to the end of the run so the loop's increment continues with the first
                    // node after it.
                    i = lastPartOrItself;
                }
                else
                {
                    // An unsplit node only copies its type and number back to the original HTML
                    // text node.
                    currentNode.Orig.SubMailNumber = currentNode.SubMailNumber;
                    currentNode.Orig.ContentType = currentNode.ContentType;
                }
            }
        }

        protected void attributeHtmlTree(HtmlDomTree htmlTree)
        {
            foreach (IEmailDomNode node in htmlTree.RootNode.DescendantNodes)
            {
                attributeNode(node);
            }
        }

        /// <summary>
        /// Only nodes that are UnKnown or have number -1 are processed; a node that already has a
        /// type and a number is kept as is, and its children are not visited.
        /// </summary>
        protected virtual void attributeNode(IEmailDomNode node)
        {
            if (node.ContentType == ContentType.UnKnown || node.SubMailNumber == -1)
            {
                if (node.DescendantNodes.Count == 0)
                {
                    node.ContentType = ContentType.OtherLeaf;
                }

                // Children are resolved first, so the type and number chosen for this node come
                // from children that are already final.
                foreach (IEmailDomNode childNode in node.DescendantNodes)
                {
                    attributeNode(childNode);
                }

                // OtherLeaf children are ignored. If every child is OtherLeaf, or there are no
                // children, the node itself becomes OtherLeaf with -1.
                IEmailDomNode firstWithoutType =
                    node.DescendantNodes.Where(n => n.ContentType != ContentType.OtherLeaf).FirstOrDefault();

                if (firstWithoutType == null)
                {
                    node.ContentType = ContentType.OtherLeaf;
                    node.SubMailNumber = -1;
                    return;
                }

                var firstContentType = firstWithoutType.ContentType;

                IEmailDomNode firstWithoutNum =
                    node.DescendantNodes.Where(n => n.SubMailNumber != -1).FirstOrDefault();
                var firstSubMailNumber = firstWithoutNum == null ? -1 : firstWithoutNum.SubMailNumber;

                node.SubMailNumber = firstSubMailNumber;
                node.ContentType = firstContentType;

                // Children (MainBody,0), (OtherLeaf,-1) and (MainBody,0) leave the node as
                // (MainBody,0), while children (MainBody,0) and (SubMailBody,1) make it
                // (UnKnown,-1).
                foreach (IEmailDomNode childNode in node.DescendantNodes)
                {
                    if (childNode.ContentType != ContentType.OtherLeaf)
                    {
                        if (!(childNode.ContentType == firstContentType && childNode.SubMailNumber == firstSubMailNumber))
                        {
                            node.ContentType = ContentType.UnKnown;
                            node.SubMailNumber = -1;
                            return;
                        }
                    }
                }
            }
        }
    } 
}
