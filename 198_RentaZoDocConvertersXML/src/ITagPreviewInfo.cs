/*
 * Records one inline tag for the HTML preview. A numbered pair of start and end markers is made
 * for the tag. Later, the text that a transformation leaves between those markers becomes the
 * tag's preview value. Save writes the tag, rendered as markup text, and its preview value into an
 * XML element. Load reads such an element back into an instance that holds only the rendered tag
 * string and the value. Compare renders a tag the same way and checks it against that string, so
 * matching depends on the exact format of InlineTag2String.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using System.Xml;

namespace RentaZo.DocConverters.XML
{
    class ITagPreviewInfo
    {
        #region Constants

        private const string DelimiterStart = "MMQITP";
        private const string DelimiterEnd = "PTIQMM";

        private static string Tag_XMLITagPreviewInformation = "XMLITagPreviewInformation";
        private static string Tag_Tag = "Tag";
        private static string Tag_Value = "Value";

        #endregion Constants

        #region Private members
        
        private ITag tag;
        private string value;
        private string tagvalue = string.Empty;

        private string replacementStringStart;
        private string replacementStringEnd;

        #endregion Private members


        #region Public members

        public ITag Tag
        {
            get { return this.tag.Clone(); }
        }

        public string PreviewValue
        {
            get { return this.value; }
        }

        public string StartDelimiter
        {
            get { return this.replacementStringStart; }
        }

        public string EndDelimiter
        {
            get { return this.replacementStringEnd; }
        }
        
        #endregion Public members


        #region Constructors

        /// <summary>
        /// The counter keeps each marker pair distinct, and the "|" stops one pair from matching
        /// inside another: 1 gives "MMQITP1|" and "|1PTIQMM", and neither occurs inside the markers
        /// for 11.
        /// </summary>
        public ITagPreviewInfo(ITag tag, int tagcounter)
        {
            this.tag = tag.Clone();
            foreach (Attr a in this.tag.Attributes)
            {
                a.TextHolderSegment = -1;
            }

            this.replacementStringStart = DelimiterStart + tagcounter.ToString() + "|";
            this.replacementStringEnd = "|" + tagcounter.ToString() + DelimiterEnd;
        }

        /// <summary>
        /// Used only by Load. The tag field stays null here, so Tag must not be read on a loaded
        /// instance. An instance from the public constructor has an empty tagvalue, so Compare
        /// never matches it.
        /// </summary>
        private ITagPreviewInfo(string tagvalue, string htmlchunk)
        {
            this.tagvalue = tagvalue;
            this.value = htmlchunk;
        }

        #endregion Constructors

        #region Serialization

        public static void Save(ITagPreviewInfo itpi, XmlTextWriter file)
        {
            file.WriteStartElement(Tag_XMLITagPreviewInformation);

            file.WriteStartElement(Tag_Tag);
            file.WriteString(InlineTag2String(itpi.Tag));
            file.WriteFullEndElement();

            file.WriteStartElement(Tag_Value);
            string s = itpi.PreviewValue;
            if (s != null) s = s.Replace("class=MsoFootnoteReference", "");
            file.WriteString(s);
            file.WriteFullEndElement();

            file.WriteFullEndElement();
        }

        /// <summary>
        /// A space always comes before the closing bracket. An open tag b with id="x" gives &lt;b
        /// id="x" &gt;, a close tag gives &lt;/b &gt;, and an open-close tag br gives &lt;br /&gt;.
        /// Double quotes in attribute values become &amp;quot;.
        /// </summary>
        private static string InlineTag2String(ITag iTag)
        {
            StringBuilder result = new StringBuilder();
            result.Append("<");
            if (iTag.Type == ITagType.Close)
            {
                result.Append("/");
            }
            result.Append(iTag.Name);
            foreach (Attr temp in iTag.Attributes)
            {
                result.Append(" " + temp.Name);
                result.Append("=\"" + temp.Value.Replace("\"", "&quot;") + "\"");
            }
            result.Append(" ");
            if (iTag.Type == ITagType.OpenClose)
            {
                result.Append("/");
            }
            result.Append(">");

            return result.ToString();
        }

        /// <summary>
        /// Expects the reader to be on the start element. It then reads past the matching end
        /// element, which leaves the reader on the next node so that a caller can loop over sibling
        /// elements.
        /// </summary>
        internal static ITagPreviewInfo Load(XmlTextReader reader)
        {
            if (reader.Name != Tag_XMLITagPreviewInformation)
            {
                throw new ApplicationException();
            }

            if (!reader.ReadToFollowing(Tag_Tag))
            {
                throw new ApplicationException();
            }

            string tag = reader.ReadString();

            if (!reader.ReadToFollowing(Tag_Value))
            {
                throw new ApplicationException();
            }

            string htmlchunk = reader.ReadString();

            ITagPreviewInfo result = new ITagPreviewInfo(tag, htmlchunk);

            while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == Tag_XMLITagPreviewInformation))
            {
                reader.Read();
            }

            reader.ReadEndElement();

            return result;
        }

        #endregion Serialization

        internal bool Compare(ITag it)
        {
            string tag = InlineTag2String(it);
            return tag == this.tagvalue;
        }

        internal string ExtractInformation(string trans)
        {
            int start = trans.IndexOf(this.StartDelimiter);
            int end = trans.IndexOf(this.EndDelimiter);

            // Only a start marker found before the end marker yields a value;
            // the fragment and both markers are removed from the text.
            if (start >= 0 && start < end) 
            {
                // Example: in "abMMQITP3|xy|3PTIQMMcd", start is 2 and end is 12. The value is
                // then the 2 characters from index 10, "xy". Removing 18 characters from index 2
                // leaves "abcd".
                this.value = trans.Substring(start + this.StartDelimiter.Length, end -  (start + this.StartDelimiter.Length));
                trans = trans.Remove(start, end - start + this.EndDelimiter.Length);
            }
            else
            {
                this.value = string.Empty;
                trans = trans.Replace(this.StartDelimiter, "");
                trans = trans.Replace(this.EndDelimiter, "");
            }
            return trans;
        }
    }
}
