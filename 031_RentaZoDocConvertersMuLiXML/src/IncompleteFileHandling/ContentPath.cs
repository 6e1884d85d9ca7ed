using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  /// <summary>
  /// This class encapsulates a path to a content node and a flag which tells whether the content node is a source node.
  /// </summary>
  internal class ContentPath
  {
    /// <summary>
    /// The path to a content node.
    /// </summary>
    public readonly PathToNode Path;

    /// <summary>
    /// This flag is true if the content node is a source node.
    /// </summary>
    public readonly bool IsSource;

    /// <summary>
    /// Creates an instance with a given path and a isSource flag.
    /// </summary>
    /// <param name="path">Path to a content node.</param>
    /// <param name="isSource">True if the content node is a source node.</param>
    public ContentPath(PathToNode path, bool isSource)
    {
      Path = path;
      IsSource = isSource;
    }

    /// <summary>
    /// Takes the first num nodes of the path.
    /// </summary>
    /// <param name="num">The number of nodes to take.</param>
    /// <returns>The path with the first num nodes.</returns>
    public ContentPath Take(int num)
    {
      return new ContentPath(Path.Take(num), IsSource);
    }

    /// <summary>
    /// Creates a new ContentPath from this by subtracting otherPath from the beginning of path.
    /// </summary>
    /// <param name="otherPath">The path to subtract.</param>
    /// <returns>A new ContentPath leaving out otherPath.</returns>
    public ContentPath SubtractFromStart(PathToNode otherPath)
    {
      // The prefix must not be longer than the path itself. A prefix of equal length yields an
      // empty path.
      if (otherPath == null || otherPath.Length > Path.Length)
      {
        throw new Exception("Path subtraction failed.");
      }

      List<ContentNode> newPath = new List<ContentNode>();
      int i;
      // Content node names before otherPath.Length should be equal to otherPath.
      for (i = 0; i < otherPath.Length; ++i)
      {
        // Prefix matching compares names only, not node identity.
        if (Path[i].Name != otherPath[i].Name)
        {
          throw new Exception("Path subtraction failed.");
        }
      }

      // Content node names after otherPath.Length (not inclusive) are part of the new path.
      for (; i < Path.Length; ++i)
      {
        newPath.Add(Path[i]);
      }

      return new ContentPath(new PathToNode(newPath), IsSource);
    }
  }
}
