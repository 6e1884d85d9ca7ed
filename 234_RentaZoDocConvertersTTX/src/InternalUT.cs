/*
 * Models a TTX ut tag as parallel name and value lists plus its inner text, which is still
 * entity-encoded. ConvertToITag turns it into a tw:it inline tag. It reads the tag type from the
 * Type attribute and the display name from DisplayText, decodes entities for the ft attribute and
 * rebuilds the ut markup for val. RemoveTypeAttribute and ClearEmtyTags prune attributes in place.
 * Both rely on attNames[i] and attValues[i] describing the same attribute, so each removal drops
 * the same index from both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
    public class InternalUT
    {
        /// <summary>
        /// Parallel to attValues: index i of each list is one attribute, and the loops here index
        /// both lists with the same i.
        /// </summary>
        public ArrayList attNames = new ArrayList();
        public ArrayList attValues = new ArrayList();
        public string text = string.Empty;

        public InternalUT Clone()
        {
            InternalUT ret = new InternalUT();
            ret.attNames = (ArrayList)this.attNames.Clone();
            ret.attValues = (ArrayList)this.attValues.Clone();
            ret.text = this.text;
            return ret;
        }

        /// <summary>
        /// Unlike Clone, this assigns the UT's lists to the new object instead of copying them.
        /// </summary>
        public static InternalUT UT2InternalUT(UT ut)
        {
            InternalUT ret = new InternalUT();
            ret.attNames = ut.attNames;
            ret.attValues = ut.attValues;
            ret.text = ut.text;

            return ret;
        }

        /// <summary>
        /// Converts this tag to an inline tag.
        /// </summary>
        public Common.ITag ConvertToITag()
        {
            Common.ITag ret = new ITag();

            ret.Type = GetTagType();
            ret.Name = "tw:it";
            ret.PlaceHolder = false;
            
            List<Attr> lstAttr = new List<Attr>();

            Attr attr = new Attr();
            attr.Name = "dt";
            attr.Filtered = false;
            attr.TextHolderSegment = -1;
            attr.Value = GetName();
            lstAttr.Add(attr);

            attr = new Attr();
            attr.Filtered = true;
            attr.Name = "ft";
            attr.TextHolderSegment = -1;
            attr.Value = ReplaceXmlAttEntities(this.text);
            lstAttr.Add(attr);

            attr = new Attr();
            attr.Filtered = true;
            attr.Name = "val";
            attr.TextHolderSegment = -1;
            // Rebuilds the ut markup, escaping attribute values and appending text as is. Example:
            // names Type and DisplayText with values start and b, and text &lt;b&gt;, give <ut
            // Type="start" DisplayText="b">&lt;b&gt;</ut>, while ft gets <b>.
            attr.Value = "<ut";
            for (int i = 0; i < this.attNames.Count; i++)
            {
                attr.Value += ' ' + this.attNames[i].ToString() + "=\"" + ReplaceXmlAttProhibitedChars(this.attValues[i].ToString()) + '"';
            }
            attr.Value += '>';
            attr.Value += this.text;
            attr.Value += "</ut>";
            lstAttr.Add(attr);

            ret.Attributes = lstAttr.ToArray();

            return ret;
        }

        private string ReplaceXmlAttEntities(string ret)
        {
            // "&amp;" is decoded first, so "&amp;lt;" turns into "<" rather than the literal
            // "&lt;".
            ret = ret.Replace(@"&amp;", @"&");
            ret = ret.Replace(@"&apos;", @"'");
            ret = ret.Replace(@"&quot;", "\"");
            ret = ret.Replace(@"&gt;", @">");
            ret = ret.Replace(@"&lt;", @"<");

            return ret;
        }

        private string ReplaceXmlAttProhibitedChars(string ret)
        {
            // & is escaped first, because escaping it later would re-escape the & of every entity
            // the other replacements produce; for example a<b becomes a&lt;b, not a&amp;lt;b.
            ret = ret.Replace(@"&", @"&amp;");
            ret = ret.Replace(@"'", @"&apos;");
            ret = ret.Replace("\"", @"&quot;");
            ret = ret.Replace(@">", @"&gt;");
            ret = ret.Replace(@"<", @"&lt;");

            return ret;
        }

        private ITagType GetTagType()
        {
            // Only the first Type attribute counts: start maps to Open and end to Close, and a tag
            // with no Type attribute is OpenClose.
            for (int i = 0; i < this.attNames.Count; i++)
            {
                if ((string)this.attNames[i] == "Type")
                {
                    switch ((string)this.attValues[i])
                    {
                        case "start" :
                            return ITagType.Open;
                        case "end":
                            return ITagType.Close;
                        default :
                            // Any other Type value is reported as a noncritical exception; if that
                            // call returns, OpenClose is used.
                            Common.AsyncProcessingBase.ProcessingNoncriticalException.Throw(@"Unexpected tagtype.");
                            return ITagType.OpenClose;
                    }
                }
            }

            return ITagType.OpenClose;
        }

        private string GetName()
        {
            // Returns the first DisplayText value, or an empty string when there is none.
            for (int i = 0; i < this.attNames.Count; i++)
            {
                if ((string)this.attNames[i] == "DisplayText")
                {
                    return (string)this.attValues[i];
                }
            }

            return "";
        }

        /// <summary>
        /// Removes type attributes in internalTUs.
        /// </summary>
        internal void RemoveTypeAttribute(List<string> attstoremove)
        {
            // Walks backwards so that RemoveAt only shifts entries that were already checked.
            for (int i = this.attNames.Count - 1; i >= 0; i--)
            {
                if (attstoremove.Contains(this.attNames[i].ToString()))
                {
                    this.attNames.RemoveAt(i);
                    this.attValues.RemoveAt(i);
                }
            }
        }

        internal void ClearEmtyTags()
        {
            bool isEmtyTag = false;

            // The text is still entity-encoded, so a self-closing end shows up as the five
            // characters "/&gt;".
            if (this.text.Length >= 5) //it must be atleast '/&gt;'
            {
                // Tests whether the text ends with /&gt;. Example: &lt;br/&gt; has length 11 and
                // the match starts at 6, which equals 11 - 5.
                if (this.text.LastIndexOf(@"/&gt;") == this.text.Length - 5)
                {
                    isEmtyTag = true;
                }
            }

            if (!isEmtyTag)
            {
                return;
            }

            //empty tag
            for (int i = 0; i < this.attNames.Count; i++)
            {
                //'it' empty tag is wanted
                if (Object.Equals(this.attNames[i], @"RightEdge") || Object.Equals(this.attNames[i], @"LeftEdge"))
                {
                    // A split edge on either side means no attribute is removed at all.
                    if (Object.Equals(this.attValues[i], "split"))
                    {
                        return;
                    }
                }
            }

            //clear
            for (int i = this.attNames.Count - 1; i >= 0; i--)
            {
                // Removes edge attributes whose value is angle and Type attributes whose value is
                // start or end; other attributes stay.
                if (Object.Equals(this.attNames[i], @"RightEdge") || 
                    Object.Equals(this.attNames[i], @"LeftEdge"))
                {
                    if (Object.Equals(this.attValues[i], @"angle"))
                    {
                        this.attValues.RemoveAt(i);
                        this.attNames.RemoveAt(i);
                        // After the removal, index i holds the next entry or is past the end, so
                        // the Type check below must not run for this i.
                        continue;
                    }
                }
                if (
                    Object.Equals(this.attValues[i], @"start") ||
                    Object.Equals(this.attValues[i], @"end"))
                {
                    if (Object.Equals(this.attNames[i], @"Type"))
                    {
                        this.attValues.RemoveAt(i);
                        this.attNames.RemoveAt(i);
                    }
                }
            }
        }
    }
}
