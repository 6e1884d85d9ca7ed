using System.Collections.Generic;
using System.Xml.XPath;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  /// <summary>
  /// This class is a wrapper for a list of XmlNodes and a flag which tells if they are source nodes.
  /// </summary>
  internal class ContentNodeList
  {
    /// <summary>
    /// A list of XmlNodes.
    /// </summary>
    public readonly List<XPathItem> Nodes;

    /// <summary>
    /// This flag is set to true if the XmlNodes are source nodes.
    /// </summary>
    public readonly bool IsSource;

    /// <summary>
    /// Creates a new instance omitting the need to set fields separately.
    /// </summary>
    /// <param name="nodes">The contents to initialize a list of content nodes..</param>
    /// <param name="isSource">The source flag.</param>
    public ContentNodeList(List<XPathItem> nodes, bool isSource)
    {
      // The list is stored by reference and is not copied.
      Nodes = nodes;
      IsSource = isSource;
    }
  }
}
