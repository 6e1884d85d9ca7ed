using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  /// <summary>
  /// This class wraps a list of ancestor ContentNodes.
  /// </summary>
  internal class PathToNode
  {
    /// <summary>
    /// A list of ancestors of a given ContentNode up to but not including the root note.
    /// </summary>
    public List<ContentNode> Path;

    /// <summary>
    /// Create an empty path to node collection. Functionally identical to Path = new List&lt;ContentNode&gt;().
    /// </summary>
    public PathToNode()
    {
      Path = new List<ContentNode>();
    }

    /// <summary>
    /// Create a new instance from an existing list of content nodes. Functionally equivalent to Path = path.
    /// </summary>
    /// <param name="path">An existing list fo nodes to build the object from.</param>
    public PathToNode(List<ContentNode> path)
    {
      Path = path;
    }

    /// <summary>
    /// Allows access to individual elements of the collection a an array would.
    /// </summary>
    /// <param name="index">The index of the node to return.</param>
    /// <returns>The node at the specified position of the collection.</returns>
    public ContentNode this[int index]
    {
      // Out-of-range indexes throw, just as List does.
      get { return Path[index]; }
    }

    /// <summary>
    /// Insert a new node at the selected position of the collection, shifting all other nodes down.
    /// Functionally equivalent to Path.Insert(index, node).
    /// </summary>
    /// <param name="index">The position to insert the new node at.</param>
    /// <param name="node">The node to insert.</param>
    public void Insert(int index, ContentNode node)
    {
      Path.Insert(index, node);
    }

    /// <summary>
    /// The number of nodes in the collection.
    /// </summary>
    public int Length
    {
      get { return Path.Count; }
    }

    /// <summary>
    /// The first node of the collection. Functionally identical to Path.First().
    /// </summary>
    public ContentNode First
    {
      // First and Last throw on an empty path.
      get { return Path.First(); }
    }

    /// <summary>
    /// The last node of the collection. Functionally identical to Path.Last().
    /// </summary>
    public ContentNode Last
    {
      get { return Path.Last(); }
    }

    /// <summary>
    /// Skips the first n nodes of the collection.
    /// </summary>
    /// <param name="num">The number of nodes to skip.</param>
    /// <returns>The shortened path Skipping the first n nodes.</returns>
    public PathToNode Skip(int num)
    {
      // Skip and Take return new lists. The ContentNode instances themselves are shared with this
      // path.
      return new PathToNode(Path.Skip(num).ToList());
    }

    /// <summary>
    /// Takes the first n nodes of the collection.
    /// </summary>
    /// <param name="num">The number of nodes to take.</param>
    /// <returns>The shortened path Taking the first n nodes.</returns>
    public PathToNode Take(int num)
    {
      return new PathToNode(Path.Take(num).ToList());
    }

    /// <summary>
    /// <para>Compare the collection to another instance.</para>
    /// <para>Two collections are considered the same if they are of the same length and contain the same node names in the same order, other members of the node class are ignored.</para>
    /// </summary>
    /// <param name="otherPath">The other collection of nodes to compare to.</param>
    /// <returns>True if the collections are considered the same.</returns>
    public bool IsSamePath(PathToNode otherPath)
    {
      // A null otherPath makes the lengths unequal, so the result is false.
      if (Length != otherPath?.Length)
      {
        return false;
      }
      for (int i = 0; i < Length; ++i)
      {
        if (Path[i].Name != otherPath[i].Name)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Compare the collection to another instance.
    /// Two collections are considered the same if the shorter one of them is contained within the beginning of the longer one.
    /// </summary>
    /// <param name="otherPath">The other collection of nodes to compare to.</param>
    /// <returns>True if the shorter collection is contained in the longer one.</returns>
    public bool ContainsPath(PathToNode otherPath)
    {
      // This compares from the end backwards, so it actually tests whether otherPath is a suffix
      // of this path. If this path is the shorter one and all its names match, it also returns
      // true.
      int indexInOtherPath = otherPath.Length - 1;
      for (int i = Length - 1; i >= 0; --i)
      {
        if (indexInOtherPath < 0)
        {
          return true;
        }
        if (Path[i].Name != otherPath[indexInOtherPath].Name)
        {
          return false;
        }
        --indexInOtherPath;
      }

      return true;
    }

    /// <summary>
    /// Create an XPath query from this object.
    /// <para />
    /// Functionally equivalent to string.Join("/", Path).
    /// </summary>
    /// <returns>An XPath expression.</returns>
    public string ToXPath()
    {
      // The XPath text depends on each ContentNode's ToString.
      return string.Join("/", Path);
    }
  }
}
