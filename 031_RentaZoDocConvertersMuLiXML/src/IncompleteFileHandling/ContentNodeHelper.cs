using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  /// <summary>
  /// This class provides helper methods for finding missing content nodes within an incomplete XML file.
  /// </summary>
  internal class ContentNodeHelper
  {
    /// <summary>
    /// Collect all available content nodes and try to complete missing nodes. The returned list contains paths to nodes that exist in the XML file but for which
    /// no content node was extracted. Content can be successfully extracted by creating null entries in the related lists.
    /// </summary>
    /// <param name="contentNodes">The content nodes extracted using the import rules.</param>
    /// <returns>A list containing paths to nodes that exist in the XML file but for which no content node was extracted.</returns>
    public static List<string> TryCompleteContentNodes(AllContentNodes contentNodes)
    {
      // Collect first source node of all content lists.
      List<ContentNode> nodes = new List<ContentNode>();
      // Only lists whose first item is a node contribute. Empty lists, null lists and lists
      // starting with an atomic value are skipped here, so they add no path to the ancestor
      // search.
      foreach (ContentNodeList contentNodeList in contentNodes.Nodes)
      {
        if (contentNodeList.Nodes?.Count > 0 && contentNodeList.Nodes[0].IsNode)
        {
          nodes.Add(new ContentNode(((IHasXmlNode)contentNodeList.Nodes[0]).GetNode(), contentNodeList.IsSource));
        }
      }

      // Find first common ancestor of all nodes, all other ancestors are ignored. Content nodes are not complete at lower levels and it is neccessary to go to
      // upper levels for complete content nodes.
      LowestCommonAncestor ancestor = findLowestCommonAncestor(nodes);

      // Find path from root node to first ancestor node.
      PathToNode rootPathToAncestor = FindPathToNode(ancestor.Ancestor);

      // Find all ancestor nodes which have the same node name as the first ancestor node.
      // Those are the relevant nodes which contain the missing content nodes.
      List<ContentNode> fileNodes = getAncestors(contentNodes, rootPathToAncestor);

      // Transform relative paths so that the upper node is the root node.
      RelativeContentPaths relativePaths = new RelativeContentPaths();
      foreach (ContentPath contentPath in ancestor.ContentPaths.Paths)
      {
        relativePaths.Add(contentPath.SubtractFromStart(rootPathToAncestor));
      }
      assertRelativePathConsistency(contentNodes, relativePaths);

      // Complete missing content nodes and return all paths to still remaining missing content nodes.
      return ContentNodeCompletionHelper.CompleteMissingContentNodes(fileNodes, relativePaths);
    }

    /// <summary>
    /// Folds the paths of all collected nodes into one common ancestor. It also records each node's
    /// full path from the document, in input order, for the later relative-path step.
    /// </summary>
    private static LowestCommonAncestor findLowestCommonAncestor(List<ContentNode> contentNodes)
    {
      ContentNode commonAncestor = null;
      PathToNode commonAncestorPath = null;
      bool isFirstIterationForCommonAncestor = true;
      RelativeContentPaths contentPaths = new RelativeContentPaths();

      foreach (ContentNode node in contentNodes)
      {
        PathToNode pathToCurrentNode = FindPathToNode(node);
        // On the first pass commonAncestor is still null, so FindPathToNode returns null and the
        // helper below takes the current node itself as the starting ancestor.
        if (isFirstIterationForCommonAncestor)
        {
          commonAncestorPath = FindPathToNode(commonAncestor);
        }

        ContentNode newCommonAncestor = findLowestCommonAncestor(pathToCurrentNode, commonAncestorPath);
        // The cached ancestor path is recomputed only when the ancestor has changed. If it stayed
        // the same, the old path is reused.
        isFirstIterationForCommonAncestor = newCommonAncestor != commonAncestor;
        commonAncestor = newCommonAncestor;
        contentPaths.Add(new ContentPath(pathToCurrentNode, node.IsSource));
      }

      return new LowestCommonAncestor(commonAncestor, contentPaths);
    }

    /// <summary>
    /// Compares two root-first paths by node name only, position by position, and returns the
    /// deepest node of path1 where the names still agree. For example, doc/a/b/c and doc/a/b/d give
    /// b. It returns null if the first names already differ.
    /// </summary>
    private static ContentNode findLowestCommonAncestor(PathToNode path1, PathToNode path2)
    {
      if (path1 == null)
      {
        return path2.Last;
      }
      if (path2 == null)
      {
        return path1.Last;
      }

      ContentNode lowestCommonAncestor = null;
      int maxIndex = Math.Max(path1.Length, path2.Length);
      for (int i = 0; i < maxIndex; ++i)
      {
        ContentNode node1 = i < path1.Length ? path1[i] : null;
        ContentNode node2 = i < path2.Length ? path2[i] : null;
        // When the paths differ in length, the shorter side yields null here, so the comparison
        // stops at the end of the shorter path.
        if (node1?.Name != node2?.Name)
        {
          break;
        }

        lowestCommonAncestor = path1[i];
      }

      return lowestCommonAncestor;
    }

    /// <summary>
    /// Builds a path ordered from the top down by prepending parents. It stops at root when one is
    /// given, otherwise at the XmlDocument. A null node returns the given path unchanged, which is
    /// null on a fresh call.
    /// </summary>
    internal static PathToNode FindPathToNode(ContentNode node, ContentNode root = null, PathToNode path = null)
    {
      if (node == null)
      {
        return path;
      }
      if (path == null)
      {
        path = new PathToNode();
      }
      path.Insert(0, node);
      // Reference equality on ContentNode. The walk only stops at root if the very same instance
      // is reached through Parent.
      if (node == root || node.Node is XmlDocument)
      {
        return path;
      }
      return FindPathToNode(node.Parent, root, path);
    }

    /// <summary>
    /// The relevant nodes are the element siblings of the common ancestor that share its name, all
    /// under the ancestor's parent. At least two path entries are required so that this parent
    /// exists.
    /// </summary>
    private static List<ContentNode> getAncestors(AllContentNodes contentNodes, PathToNode pathToFirstMatchingAncestor)
    {
      // Get ancestor node from path
      if (pathToFirstMatchingAncestor.Length <= 1)
      {
        throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.LessAncestors.Error"));
      }
      // Length - 2 is the parent of the last entry. For the path doc/root/item, this is root.
      int index = pathToFirstMatchingAncestor.Length - 2;
      ContentNode firstMatchingAncestor = pathToFirstMatchingAncestor[index];

      List<ContentNode> ancestors = new List<ContentNode>();
      foreach (XmlNode xmlNode in firstMatchingAncestor.Node.ChildNodes)
      {
        // Only look at element nodes and not text nodes
        if (xmlNode.NodeType == XmlNodeType.Element)
        {
          // Each child gets a fresh ContentNode wrapper, so these instances are not the ones held
          // in any earlier path.
          ContentNode childOfAncestor = new ContentNode(xmlNode);
          PathToNode childOfAncestorPath = FindPathToNode(childOfAncestor);
          if (pathToFirstMatchingAncestor.Last.Name == childOfAncestorPath.Last.Name)
          {
            ancestors.Add(childOfAncestor);
          }
        }
      }

      // Number of ancestor nodes has to be greater or equal to the maximum number of nodes in one content node list.
      int maxNumberOfNodesPerList = contentNodes.Nodes.Max((n) => n.Nodes?.Count) ?? 0;
      // Every content list must find one sibling per entry. For example, a list with 5 nodes needs
      // at least 5 matching siblings.
      if (ancestors.Count < maxNumberOfNodesPerList)
      {
        throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.LessAncestors.Error"));
      }

      return ancestors;
    }

    /// <summary>
    /// Checks that each content node reaches its sibling ancestor through exactly the expected
    /// relative path. It also checks that no ancestor has target entries without any source entry.
    /// </summary>
    private static void assertRelativePathConsistency(AllContentNodes contentNodes, RelativeContentPaths relativeContentPaths)
    {
      // Every content node list needs one relative path
      if (contentNodes.Nodes.Count != relativeContentPaths.Count)
      {
        throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.RelativePath.Error"));
      }

      // This dictionary uses ContentNode as a key, so grouping depends on how ContentNode defines
      // equality and hashing.
      Dictionary<ContentNode, ContentNodeCount> countPerNode = new Dictionary<ContentNode, ContentNodeCount>();
      // The relative paths are indexed in parallel with contentNodes.Nodes, which is why the count
      // check above has to come first.
      for (int i = 0; i < contentNodes.Nodes.Count; ++i)
      {
        // Nodes being null would throw here. Only lists that passed the earlier filtering are
        // expected to be present.
        foreach (XPathItem xPathItem in contentNodes.Nodes[i].Nodes)
        {
          if (!xPathItem.IsNode)
          {
            throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InvalidXPath.Error"));
          }
          XmlNode contentNode = ((IHasXmlNode)xPathItem).GetNode();
          ContentNode ancestorOfContentNode = getAncestorOfContentNode(new ContentNode(contentNode), relativeContentPaths[i]);
          if (!countPerNode.ContainsKey(ancestorOfContentNode))
          {
            countPerNode.Add(ancestorOfContentNode, new ContentNodeCount(0, 0));
          }
          if (relativeContentPaths[i].IsSource)
          {
            countPerNode[ancestorOfContentNode].Source += 1;
          }
          else
          {
            countPerNode[ancestorOfContentNode].Other += 1;
          }
        }
      }
      foreach (ContentNodeCount count in countPerNode.Values)
      {
        // ContentNodes which have no source nodes, but have other nodes are not supported in this context
        if (count.Source == 0 && count.Other > 0)
        {
          throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.MissingSource.Error"));
        }
      }
    }

    /// <summary>
    /// Climbs up by the relative path length, then checks that the names on the way down match the
    /// expected relative path.
    /// </summary>
    private static ContentNode getAncestorOfContentNode(ContentNode contentNode, ContentPath relativeContentPath)
    {
      ContentNode ancestor = getAncestor(contentNode, relativeContentPath.Path.Length);
      // Skip(1) removes the ancestor itself, so only the part below it is compared.
      PathToNode path = FindPathToNode(contentNode, ancestor).Skip(1);
      if (!relativeContentPath.Path.IsSamePath(path))
      {
        throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.IncompleteFileHandling.RelativePath.Error"));
      }

      return ancestor;
    }

    /// <summary>
    /// Returns null if the root is reached before n steps have been taken.
    /// </summary>
    private static ContentNode getAncestor(ContentNode node, int n)
    {
      ContentNode ancestor = node;
      for (int i = 0; i < n; ++i)
      {
        if (ancestor.Parent == null)
        {
          return null;
        }
        ancestor = ancestor.Parent;
      }
      return ancestor;
    }
  }
}
