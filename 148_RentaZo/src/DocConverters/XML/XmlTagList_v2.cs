using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.DocConverters.XML
{
  /// <summary>
  /// Collection of XML tags
  /// </summary>
  [Serializable]
  public class XmlTagList_v2
  {
    private ArrayList tags = new ArrayList();

    /// <summary>
    /// Add a tag to the list, and give its start position
    /// </summary>
    /// <param name="name">Name of tag</param>
    /// <param name="attributes">Attributes, as a set of strings</param>
    /// <param name="beginLine">Position of tag start</param>
    /// <param name="endLine">Position of tag end</param>
    /// <param name="inline">Whether the tag is inline</param>
    /// <returns>The tag</returns>
    public XmlTag_v2 AddTag(string name, String[] attributes, int beginLine, int endLine, bool inline)
    {
      // Tags are merged by exact, case-sensitive name: a repeat adds its attributes and occurrence
      // to the existing entry. Inline stays true once any occurrence was inline.
      foreach (XmlTag_v2 tag in tags)
      {
        if (tag.Name == name)
        {
          tag.AddAttributes(attributes);
          tag.AddOccurence(beginLine, endLine);
          if (inline) tag.Inline = true;
          return tag;
        }
      }
      // The first occurrence creates the entry, and the list keeps first-seen order.
      XmlTag_v2 t = new XmlTag_v2(name);
      t.AddAttributes(attributes);
      t.AddOccurence(beginLine, endLine);
      t.Inline = inline;
      tags.Add(t);
      return t;
    }

    /// <summary>
    /// Update a tag's end position after it has been parsed
    /// </summary>
    /// <param name="name">Tag name</param>
    /// <param name="line">New end position</param>
    public void AddEndOccurence(string name, int line)
    {
      // Only the first tag with this name is updated; an unknown name is silently ignored.
      foreach (XmlTag_v2 tag in tags)
        if (tag.Name == name)
        {
          tag.AddEndOccurence(line);
          return;
        }
    }


    /// <summary>
    /// Get an iterator through all the tags
    /// </summary>
    /// <returns>The iterator</returns>
    public System.Collections.IEnumerator GetEnumerator()
    {
      return tags.GetEnumerator();
    }
  }

}
