/*
 * Creates the XML content nodes that some ancestor elements lack. Relative content paths are first
 * ranked by where they first appear in a pre-order walk of each ancestor's attributes and child
 * elements, and tied ranks are rejected. Each ancestor's subtree is then checked to meet its
 * matched nodes in that ranked order. Last, each path whose final step occurs nowhere below an
 * ancestor is created in the live XmlDocument, placed next to its neighbour in the ranking, and an
 * XPath to each inserted node is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Wmhelp.XPath2;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
    public class ContentNodeCompletionHelper
    {
        /// <summary>
        /// Ranking and the order check both run before any insertion, so their errors throw before
        /// the document is changed. Each result is "//" + ancestor name + [i + 1] + the inserted
        /// prefix in XPath form, where i is the ancestor's position in the list: an inserted prefix
        /// "note" under the second ancestor named "item" becomes //item[2]/ followed by that
        /// prefix.
        /// </summary>
        internal static List<string> CompleteMissingContentNodes(List<ContentNode> ancestors, RelativeContentPaths relativeContentPaths)
        {
            var orderedPaths = sortContentPaths(ancestors, relativeContentPaths);
            foreach (var ancestorNode in ancestors)
            {
                // lastIndex restarts for each ancestor, so order is enforced only within one
                // ancestor's subtree, not across ancestors.
                int lastIndex = -1;
                checkNodeOrder(ancestorNode, orderedPaths, ref lastIndex);
            }
            List<string> missingPaths = new List<string>();
            for (int i = 0; i < ancestors.Count; i++)
            {
                ContentNode ancestor = ancestors[i];
                RelativeContentPaths missingContentPaths = completeMissingNodes(ancestor.Node, orderedPaths);
                foreach (var p in missingContentPaths.Paths)
                {
                    missingPaths.Add(string.Format("//{0}[{1}]/{2}", ancestor.Name, i + 1, p.Path.ToXPath()));
                }
            }
            return missingPaths;
        }

        /// <summary>
        /// Orders the relative content paths by the position points collected
        /// from the children of the ancestors. Throws if two paths get the same points.
        /// </summary>
        private static RelativeContentPaths sortContentPaths(List<ContentNode> ancestors, RelativeContentPaths relativeContentPaths)
        {
            // Every path starts at zero points; Dictionary.Add throws if two paths are equal as
            // keys.
            Dictionary<ContentPath, int> nodePoints = new Dictionary<ContentPath, int>();

            foreach (var path in relativeContentPaths.Paths)
                nodePoints.Add(path, 0);

            foreach (ContentNode ancestor in ancestors)
                calculateContentPoints(ancestor, relativeContentPaths, nodePoints);
            
            // Example: ancestors that first meet paths as [A, B] and [B, A] give A = 0+1 and B =
            // 1+0, a tie that throws, while [A, B] and [B] give A = 0 and B = 1. Paths never met
            // keep zero, so two of them also tie.
            if (nodePoints.GroupBy(n => n.Value).Any(g => g.Count() > 1))                
                throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.TiePoints.Error"));

            List<ContentPath> sortedNodePoints = nodePoints.OrderBy(p => p.Value).Select(p => p.Key).ToList();
            return new RelativeContentPaths(sortedNodePoints);
        }

        private static void calculateContentPoints(ContentNode ancestor, RelativeContentPaths relativeContentPaths, Dictionary<ContentPath, int> nodePoints)
        {
            RelativeContentPaths collectedContentPaths = new RelativeContentPaths();

            collectContentPaths(ancestor, relativeContentPaths, collectedContentPaths);

            // i is the rank at which this ancestor first met the path; paths not met here get
            // nothing added.
            for (int i = 0; i < collectedContentPaths.Count; i++)
            {
                ContentPath contentPath = collectedContentPaths[i];
                nodePoints[contentPath] += i;
            }
        }

        /// <summary>
        /// Pre-order walk that records each path once, at the first node whose path contains it.
        /// Per node only the first matching path in list order counts, even if it is already
        /// recorded and a later path would also match.
        /// </summary>
        private static void collectContentPaths(ContentNode ancestor, RelativeContentPaths relativeContentPaths, RelativeContentPaths collectedContentPaths)
        {
            foreach (var node in ancestor.Children)
            {
                foreach (ContentPath contentPath in relativeContentPaths.Paths)
                {
                    if(node.Path.ContainsPath(contentPath.Path))
                    {
                        if (collectedContentPaths.Paths.Contains(contentPath))
                            break;

                        collectedContentPaths.Add(contentPath);
                        break;
                    }
                }

                collectContentPaths(node, relativeContentPaths, collectedContentPaths);
            }
        }

        /// <summary>
        /// Visits the node itself and then its children in pre-order. The index of the first
        /// ordered path each node contains must never decrease along the walk, and nodes that match
        /// no path leave lastIndex unchanged. With order [A, B], a B node before an A node gives 1
        /// and then 0, which throws.
        /// </summary>
        private static void checkNodeOrder(ContentNode ancestor, RelativeContentPaths orderedContentPaths, ref int lastIndex)
        {
            
            int index = -1;            
            for(int i=0; i<orderedContentPaths.Count; i++)
            {
                if (ancestor.Path.ContainsPath(orderedContentPaths[i].Path))
                {
                    index = i;
                    break;
                }
            }
            
            if (index != -1)
            {
                if (index < lastIndex)
                    throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.WrongOrder.Error"));

                lastIndex = index;
            }
                            
            foreach(var c in ancestor.Children)
            {
                checkNodeOrder(c, orderedContentPaths, ref lastIndex);
            }
        }

        /// <summary>
        /// Missing paths are handled in ranked order against the live document, so nodes inserted
        /// for one path are already there when later paths are walked.
        /// </summary>
        private static RelativeContentPaths completeMissingNodes(XmlNode ancestor, RelativeContentPaths orderedContentNodePaths)
        {
            // Inserts all nodes that are not available in all ancestor nodes at all
            // based on existing node hierarchy        
            RelativeContentPaths fixedPaths = new RelativeContentPaths();
            RelativeContentPaths missingPath = gatherMissingPaths(ancestor, orderedContentNodePaths);

            if (missingPath.Count == 0)
                return fixedPaths;

            foreach (ContentPath missing in missingPath.Paths)
            {
                // With index k, the node goes after path k-1's step when k > 0, otherwise before
                // path k+1's step when one exists. Otherwise the missing path itself is the
                // reference; its step is absent, so the node is appended.
                int closestReferenceNodeIndex = orderedContentNodePaths.Paths.FindIndex(p => p.Path.IsSamePath(missing.Path));
                XmlNode currentNode = ancestor;
                                
                for (int i=0; i < missing.Path.Length; i++)
                {
                    ContentNode node = missing.Path[i];
                    XmlNode xmlNode = getNode(currentNode, node);
                                        
                    if (xmlNode == null)
                    {
                        XmlDocument doc = ancestor.OwnerDocument;
                        if (closestReferenceNodeIndex > 0)
                            xmlNode = insertNode(currentNode, orderedContentNodePaths[closestReferenceNodeIndex - 1], i, doc, node, true);
                        else if (closestReferenceNodeIndex < orderedContentNodePaths.Count - 1)
                            xmlNode = insertNode(currentNode, orderedContentNodePaths[closestReferenceNodeIndex + 1], i, doc, node, false);
                        else
                            xmlNode = insertNode(currentNode, missing, i, doc, node, true);

                        // Only the first absent step is positioned; deeper steps become a bare
                        // chain of elements under it.
                        if (i < missing.Path.Length - 1)
                            completeMissingPath(xmlNode, missing.Path.Skip(i + 1));

                        // Records the prefix up to and including the inserted step, so the
                        // returned XPath points at the node that was placed.
                        fixedPaths.Add(missing.Take(i+1));
                        break;
                    }
                    else
                        currentNode = xmlNode;
                }                
            }
            return fixedPaths;
        }

        private static XmlNode getNode(XmlNode nodeAncestor, ContentNode content)
        {
            // Attributes are found by name on this node. Elements are found by an XPath 2.0 query
            // with the name as the step, which gives the first match or null.
            if (content.IsAttribute)
                return nodeAncestor.Attributes.GetNamedItem(content.Name);
            else
                return nodeAncestor.XPath2SelectSingleNode(content.Name);
        }

        private static RelativeContentPaths gatherMissingPaths(XmlNode ancestor, RelativeContentPaths contentPaths)
        {
            RelativeContentPaths missingPath = new RelativeContentPaths();
            foreach (ContentPath path in contentPaths.Paths)
            {
                // An empty path has no last step to search for, so it is skipped.
                if (path.Path.Length > 0)                
                {
                    var isMissing = isMissingContentPath(ancestor, path);
                    if (isMissing)
                        missingPath.Add(path);
                }                    
            }
            return missingPath;
        }

        private static bool isMissingContentPath(XmlNode ancestor, ContentPath contentPath)
        {
            // Only the last step is checked, anywhere below the ancestor, so a path counts as
            // present even when its final name sits under other intermediate steps. Attribute
            // steps render as "@name", so the first query tests the ancestor itself and the second
            // tests any descendant element.
            if (contentPath.Path.Last.IsAttribute)                
            {
                XmlNode node = ancestor.XPath2SelectSingleNode(contentPath.Path.Last.ToString());
                XmlNode subNode = ancestor.XPath2SelectSingleNode("descendant::*/" + contentPath.Path.Last.ToString());
                return node == null && subNode == null;
            }
            else
                return ancestor.XPath2SelectSingleNode("descendant::" + contentPath.Path.Last?.ToString()) == null;
        }

        private static XmlNode insertNode(XmlNode ancestor, ContentPath referenceContentPath, int pathLevel, XmlDocument doc, ContentNode node, bool after)
        {
            if (node.IsAttribute)
                return insertAttribute(ancestor, referenceContentPath, pathLevel, doc, node, after);
            else
                return insertElement(ancestor, referenceContentPath, pathLevel, doc, node, after);
        }

        private static XmlNode insertAttribute(XmlNode ancestor, ContentPath referenceContentPath, int pathLevel, XmlDocument doc, ContentNode node, bool after)
        {
            XmlAttribute referenceAttribute = null;

            // A shorter reference path has no step at this depth, so the attribute is appended at
            // the end.
            if (pathLevel < referenceContentPath.Path.Length)
                referenceAttribute = ancestor.Attributes.GetNamedItem(referenceContentPath.Path[pathLevel].Name) as XmlAttribute;

            XmlAttribute attr = doc.CreateAttribute(node.Name);

            if (referenceAttribute == null)
                return ancestor.Attributes.Append(attr);

            if (after)
                return ancestor.Attributes.InsertAfter(attr, referenceAttribute);
            else
                return ancestor.Attributes.InsertBefore(attr, referenceAttribute);
        }

        private static XmlNode insertElement(XmlNode ancestor, ContentPath referenceContentPath, int pathLevel, XmlDocument doc, ContentNode node, bool after)
        {
            XmlNode referenceNode = null;

            // The reference is the neighbour path's step at the same depth, looked up under the
            // current node; if it is not found, the element is appended as the last child.
            if (pathLevel < referenceContentPath.Path.Length)
            {
                if (referenceContentPath.Path[pathLevel].IsAttribute)
                    referenceNode = getReferenceNodeFromAttribute(ancestor, referenceContentPath.Path[pathLevel], ref after);
                else
                    referenceNode = ancestor.XPath2SelectSingleNode(referenceContentPath.Path[pathLevel].Name);
            }

            var elem = doc.CreateElement(node.Name);

            if (referenceNode == null)
                return ancestor.AppendChild(elem);

            if (after)
                return ancestor.InsertAfter(elem, referenceNode);
            else
                return ancestor.InsertBefore(elem, referenceNode);
        }

        /// <summary>
        /// Attributes come before child elements in the left-to-right order used for ranking. So if
        /// the attribute sits on the ancestor itself, the new element goes before its first element
        /// child, with after forced to false, or is appended when there is none. If the attribute
        /// is found only deeper, its owner element is returned and after is left as given.
        /// </summary>
        private static XmlNode getReferenceNodeFromAttribute(XmlNode ancestor, ContentNode contentNodeAttr, ref bool after)
        {
            XmlAttribute referenceAttribute = ancestor.XPath2SelectSingleNode(contentNodeAttr.ToString()) as XmlAttribute;

            if (referenceAttribute != null)
            {
                foreach (XmlNode node in ancestor.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        after = false;
                        return node;
                    }
                }

                return null;
            }
            else
            {
                XmlAttribute subReferenceAttribute = ancestor.XPath2SelectSingleNode("descendant::*/" + contentNodeAttr.ToString()) as XmlAttribute;
                if (subReferenceAttribute != null)
                    return subReferenceAttribute.OwnerElement;
            }
            return null;
        }

        /// <summary>
        /// Appends one element per remaining step, each inside the one before: steps a/b under x
        /// give x/a/b.
        /// </summary>
        private static void completeMissingPath(XmlNode ancestor, PathToNode path)
        {
            if (path.Length == 0)
                return;

            var xmlNode = ancestor.AppendChild(ancestor.OwnerDocument.CreateElement(path.First.Name));
            completeMissingPath(xmlNode, path.Skip(1));
        }
    }
}
