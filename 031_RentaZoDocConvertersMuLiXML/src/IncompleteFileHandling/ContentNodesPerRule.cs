using System;
using System.Collections.Generic;
using System.Xml.XPath;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiXML.IncompleteFileHandling
{
  /// <summary>
  /// This class holds lists of XPathItems returned by import rules on use with a single import rule.
  /// </summary>
  internal class ContentNodesPerRule
  {
    /// <summary>
    /// A list of content nodes returned by an import rule.
    /// </summary>
    public readonly List<XPathItem> Contents;

    /// <summary>
    /// A list of context ids returned by an import rule.
    /// </summary>
    public readonly List<XPathItem> Contexts;

    /// <summary>
    /// A list of comments returned by an import rule.
    /// </summary>
    public readonly List<XPathItem> Comments;

    /// <summary>
    /// A list of maximum lengths returned by an import rule.
    /// </summary>
    public readonly List<XPathItem> MaxLengths;

    /// <summary>
    /// Creates a new collection of one set of content nodes, provided by a single import rule.
    /// </summary>
    /// <param name="contents">A list of content nodes returned by an import rule.</param>
    /// <param name="contexts">A list of context ids returned by an import rule.</param>
    /// <param name="comments">A list of comments returned by an import rule.</param>
    /// <param name="maxLengths">A list of max lengths returned by an import rule.</param>
    public ContentNodesPerRule(List<XPathItem> contents, List<XPathItem> contexts, List<XPathItem> comments, List<XPathItem> maxLengths)
    {
      Contents = contents;
      Contexts = contexts;
      Comments = comments;
      MaxLengths = maxLengths;
    }

    /// <summary>
    /// Verify the collection for consistency.
    /// </summary>
    /// <param name="rule">The import rule these results belong to.</param>
    /// <param name="canThrowException">If true then an Exception is thrown when the list is not consistent. If false then a boolean variable is returned instead.</param>
    /// <returns>True if the collection is consistent.</returns>
    public bool IsConsistent(ImportRule rule, bool canThrowException)
    {
      // The checks run in a fixed order, so with throwing enabled the first mismatch decides which
      // error is reported.
      bool isConsistentContext = areNodeListsConsistent(Contents, Contexts);
      if (canThrowException && !isConsistentContext)
      {
        throw new Exception(String.Format(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.UnexpectedNrOfContextIDs.Error"), rule.ContentXPath, Contents.Count,
          rule.ContextXPath, Contexts.Count));
      }

      bool isConsistentComments = areNodeListsConsistent(Contents, Comments);
      if (canThrowException && !isConsistentComments)
      {
        throw new Exception(String.Format(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.UnexpectedNrOfComments.Error"), rule.ContentXPath, Contents.Count,
          rule.CommentXPath, Comments.Count));
      }

      // If there is only one lengthLimit RegEx it applied to all content nodes.
      bool isConsistentMaxLengths = MaxLengths?.Count == 1 || areNodeListsConsistent(Contents, MaxLengths);
      if (canThrowException && !isConsistentMaxLengths)
      {
        throw new Exception(String.Format(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.UnexpectedNrOfLengthRestrictions.Error"), rule.ContentXPath, Contents.Count,
          rule.LengthRestrictionXPath, MaxLengths.Count));
      }

      return isConsistentContext && isConsistentComments && isConsistentMaxLengths;
    }

    /// <summary>
    /// A null other list always counts as consistent. Contents itself must not be null, because its
    /// Count is read.
    /// </summary>
    private bool areNodeListsConsistent(List<XPathItem> contentList, List<XPathItem> otherList)
    {
      // Null lists are ignored
      return otherList == null || otherList.Count == contentList.Count;
    }
  }
}
