using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  /// <summary>
  /// This class wraps a list of relative ContentPaths.
  /// </summary>
  internal class RelativeContentPaths
  {
    /// <summary>
    /// The list of paths.
    /// </summary>
    public readonly List<ContentPath> Paths;

    /// <summary>
    /// Creates a new empty instance.
    /// </summary>
    public RelativeContentPaths()
    {
      Paths = new List<ContentPath>();
    }

    /// <summary>
    /// Creates a new instance using an existing list of paths.
    /// </summary>
    /// <param name="paths">The paths to build the object from.</param>
    public RelativeContentPaths(List<ContentPath> paths)
    {
      // The list is stored by reference, so adding through this object changes the caller's list.
      Paths = paths;
    }

    /// <summary>
    /// Allows access to individual members of the collection as an array would.
    /// </summary>
    /// <param name="index">The index of the path to return.</param>
    /// <returns>The path at the given position of the collection.</returns>
    public ContentPath this[int index]
    {
      get { return Paths[index]; }
    }

    /// <summary>
    /// The number of paths in the collection.
    /// </summary>
    public int Count
    {
      get { return Paths.Count; }
    }

    /// <summary>
    /// Add a new path to the end of the collection.
    /// </summary>
    /// <param name="path">The path to add.</param>
    public void Add(ContentPath path)
    {
      Paths.Add(path);
    }
  }
}
