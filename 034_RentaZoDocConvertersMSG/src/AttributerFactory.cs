using System;

namespace RentaZo.DocConverters.MSG
{
  /// <summary>
  /// Picks the attributer matching the concrete tree class; any other IEmailDomTree implementation
  /// throws NotImplementedException.
  /// </summary>
  internal class AttributerFactory
  {
    /// <summary>
    /// Gets the simple attributer.
    /// </summary>
    /// <param name="tree">The tree.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException">Unknown tree type!</exception>
    internal static IDomTreeAttributer GetSimpleAttributer(IEmailDomTree tree)
    {
      // Order of the type checks matters only if one tree class derives from the other; the first
      // match wins.
      if (tree is HtmlDomTree)
      {
        return new SimpleHtmlDomTreeAttributer();
      }
      else if (tree is PlainTextDomTree)
      {
        return new SimplePlainTextDomTreeAttributer();
      }
      else
      {
        throw new NotImplementedException("Unknown tree type!");
      }
    }

    /// <summary>
    /// Gets the ierarchical attributer.
    /// </summary>
    /// <param name="tree">The tree.</param>
    /// <returns></returns>
    /// <exception cref="System.NotImplementedException">Unknown tree type!</exception>
    internal static IDomTreeAttributer GetHierarchicalAttributer(IEmailDomTree tree) 
    {
      // Same dispatch as GetSimpleAttributer, but returns the hierarchical variants.
      if (tree is HtmlDomTree)
      {
        return new HierarchicalHtmlDomTreeAttributer();
      }
      else if (tree is PlainTextDomTree)
      {
        return new HierarchicalPlainTextDomTreeAttributer();
      }
      throw new NotImplementedException("Unknown tree type!");
    }
  }
}
