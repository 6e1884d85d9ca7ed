/*
 * Represents a comment marker found in segment markup, and the compact tags that carry such
 * markers between import and export. GetSegmentAndSegmentRangeCommentsFromElement walks a source
 * or target element recursively. It records each x-sdl-comment mrk with its id and character
 * positions, and swaps the element for a copy with those markers unwrapped. GetTag4TransunitsXml
 * writes segment and empty-range markers as small tags that GetCommentList4Export reads back.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
  public class SDLXLIFFMrkComment
  {
    private bool originatesFromSource;

    public string ID { get; set; }
    public string Text { get; set; }
    public bool IsSegmentComment { get; set; }
    public int SegmentIndex { get; set; }
    /// <summary>
    /// Segment markers report Source or Target, range markers SourceRange or TargetRange, by the
    /// side they came from.
    /// </summary>
    public CommentAppliesTo AppliesTo
    {
      get
      {
        if (IsSegmentComment)
        {
          if (originatesFromSource)
            return CommentAppliesTo.Source;
          else
            return CommentAppliesTo.Target;
        }
        else
        {
          if (originatesFromSource)
            return CommentAppliesTo.SourceRange;
          else
            return CommentAppliesTo.TargetRange;
        }
      }
    }
    public int StartPosition { get; set; }
    public int EndPosition { get; set; }

    public SDLXLIFFMrkComment(bool originatesFromSource)
    {
      this.Text = this.ID = string.Empty;
      this.IsSegmentComment = false;
      this.originatesFromSource = originatesFromSource;
    }

    /// <summary>
    /// Positions count text and whitespace characters, one per non-comment element start and one
    /// more after a non-empty one, so &lt;g&gt;ab&lt;/g&gt; takes four; comment mrk elements add
    /// none. A marker stays segment-level only while it is the sole child at every level; sibling
    /// text or elements clear the flag on all markers collected so far.
    /// </summary>
    internal static List<SDLXLIFFMrkComment> GetSegmentAndSegmentRangeCommentsFromElement(ref XmlElement el, ref int currentPos, bool originatesFromSource, bool itCanHoldSegmentComment = true)
    {
      // The shallow clone keeps name and attributes but no children; the loop rebuilds the
      // children and el is replaced by it at the end.
      var tempEl = (XmlElement)el.CloneNode(false);
      var comments = new List<SDLXLIFFMrkComment>();
      foreach (XmlNode node in el.ChildNodes)
      {
        if (node.NodeType == XmlNodeType.Element)
        {
          var childEl = (XmlElement)node;
          bool hasAChildSegLevComment = false;
          SDLXLIFFMrkComment comment = null;
          if (childEl.LocalName == "mrk" && childEl.GetAttribute("mtype") == "x-sdl-comment")
          {
            hasAChildSegLevComment = true;
            comment = new SDLXLIFFMrkComment(originatesFromSource)
            {
              ID = childEl.GetAttribute("sdl:cid"),
              Text = childEl.InnerText,
              StartPosition = currentPos
            };
            comments.Add(comment);
            if (el.ChildNodes.Count == 1 && itCanHoldSegmentComment)
            {
              comments[0].IsSegmentComment = true;
            }
          }
          else
          {
            if (comments.Count > 0)
            {
              if (comments.Count(s => s.IsSegmentComment) > 0 && el.ChildNodes.Count > 1)
              { // not segment-level, an element with segment-level comment contains other text
                foreach (var cmt in comments)
                {
                  cmt.IsSegmentComment = false;
                }
              }
            }
            currentPos++;
          }
          if (!childEl.IsEmpty)
          {
            // Passing childEl by ref lets the recursive call replace it with its cleaned copy, so
            // what is appended below already has inner markers unwrapped.
            comments.AddRange(GetSegmentAndSegmentRangeCommentsFromElement(ref childEl, ref currentPos, originatesFromSource, itCanHoldSegmentComment && el.ChildNodes.Count == 1));
            if (!hasAChildSegLevComment)
            {
              tempEl.AppendChild(childEl.CloneNode(true));
              currentPos++;
            }
            else
            {
              if (comment == null)
                throw new Exception("Comment should not be null!");

              // The end is the position after the marker's content, whose children then take the
              // marker's place.
              comment.EndPosition = currentPos;

              foreach (XmlNode childNode in childEl.ChildNodes)
              {
                tempEl.AppendChild(childNode.CloneNode(true));
              }
            }
          }
          else
          {
            // A self-closing comment marker is dropped and keeps EndPosition 0.
            if (!hasAChildSegLevComment)
              tempEl.AppendChild(node.CloneNode(true));
          }
        }
        else
        {
          if (comments.Count > 0)
          {
            if (comments.Count(s => s.IsSegmentComment) > 0)
            {
              foreach (var cmt in comments)
              {
                cmt.IsSegmentComment = false;
              }
            }
          }

          tempEl.AppendChild(node.CloneNode(true));
          if (node.NodeType == XmlNodeType.Text ||
              node.NodeType == XmlNodeType.Whitespace ||
              node.NodeType == XmlNodeType.SignificantWhitespace)
          {
            currentPos += node.Value.Count();
          }
        }
      }
      el = (XmlElement)tempEl.CloneNode(true);
      return comments;
    }

    /// <summary>
    /// Range markers with text return an empty string; nr comes from the argument, not
    /// SegmentIndex.
    /// </summary>
    internal string GetTag4TransunitsXml(int segmentIndex)
    {
      if (IsSegmentComment)
      {
        return String.Format("<segmentcomment id=\"{0}\" nr=\"{1}\" originatesFromSource=\"{2}\"/>", this.ID, segmentIndex, this.originatesFromSource ? "true" : "false");
      }
      else if(Text.Length == 0)
      {
        return String.Format("<nullrangecomment id=\"{0}\" nr=\"{1}\" originatesFromSource=\"{2}\" startPosition=\"{3}\"/>", this.ID, segmentIndex, this.originatesFromSource ? "true" : "false", this.StartPosition);
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Unknown element names are ignored, and originatesFromSource is true only for the exact text
    /// true. A non-numeric nr or startPosition throws. Restored markers have empty Text and
    /// EndPosition 0.
    /// </summary>
    internal static List<SDLXLIFFMrkComment> GetCommentList4Export(string commentInfoXml)
    {
      List<SDLXLIFFMrkComment> comments = new List<SDLXLIFFMrkComment>();
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.LoadXml(commentInfoXml);
      foreach (XmlElement el in doc.FirstChild.ChildNodes)
      {
        switch(el.LocalName)
        {
          case "segmentcomment":
            comments.Add(new SDLXLIFFMrkComment(el.GetAttribute("originatesFromSource") == "true"){
              ID = el.Attributes["id"].Value,
              IsSegmentComment = true,
              SegmentIndex = Int32.Parse(el.Attributes["nr"].Value),});
            break;
          case "nullrangecomment":
            comments.Add(new SDLXLIFFMrkComment(el.GetAttribute("originatesFromSource") == "true") {
              ID = el.Attributes["id"].Value,
              IsSegmentComment = false,
              SegmentIndex = Int32.Parse(el.Attributes["nr"].Value),
              StartPosition = Int32.Parse(el.GetAttribute("startPosition"))
            });
            break;
          default:
            break;
        }
      }
      return comments;
    }

  }
}
