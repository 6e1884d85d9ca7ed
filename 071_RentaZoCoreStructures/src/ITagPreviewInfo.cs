using System;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Links the preview key text of an inline tag to the HTML that is shown in its place.
    /// </summary>
    public class ITagPreviewInfo : ICompactSerializable
    {
        private InlineTag myTag;
        public InlineTag Tag { get { return myTag; } }
        private string tagKeyValue = String.Empty;
        public string TagKeyValue { get { return tagKeyValue; } }

        private string value;
        public string HtmlValue { get { return value; } }
        /// <summary>
        /// Used by ByteBuffer for serialization
        /// </summary>
        public ITagPreviewInfo(ByteBuffer buf)
        {
            // The reading order must match CompactSave, with the key first and then the value.
            this.tagKeyValue = buf.ReadString();
            this.value = buf.ReadString();
        }
        /// <summary>
        /// This one is for rentaZo preview - we didn't keep the actual InlineTag
        /// object because we aren't sure it's the actual inline tag required, we just create the inline tag html preview string (GetPreviewKeyForInlineTag)
        /// and save that as the key for the replaced html value.
        /// </summary>
        public ITagPreviewInfo(string tagKeyValue, string htmlValue)
        {
            this.tagKeyValue = tagKeyValue;
            this.value = htmlValue;
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteString(tagKeyValue);
            // A null value is saved as an empty string, so after a round trip it reads back as
            // empty rather than null.
            buf.WriteString(value ?? String.Empty);
        }


        public static string GetPreviewKeyForInlineTag(InlineTag iTag)
        {
            var sb = new StringBuilder();
            sb.Append("<");
            if (iTag.TagType == InlineTagTypes.Close)
            {
                sb.Append("/");
            }
            sb.Append(iTag.Name);
            foreach (AttrValPair attr in iTag.Attributes)
            {
                if (!attr.IsSeparateRowTranslatable)
                {
                    sb.Append(" " + attr.Name);
                    // Attributes that are translated in a separate row are left out, so the key
                    // does not change when their text does. Quotes are escaped so that the key
                    // stays well formed.
                    sb.Append("=\"" + (attr.ValueString == null ? "" : attr.ValueString.Replace("\"", "&quot;")) + "\"");
                }
            }
            // There is always a space before ">" or "/>", for example "<b >" or "<br />". Key
            // lookups such as IsStructTagInsideSvg rely on this exact form.
            sb.Append(" ");
            if (iTag.TagType == InlineTagTypes.Empty)
            {
                sb.Append("/");
            }
            sb.Append(">");
            return sb.ToString();
        }

        /// <summary>
        /// Check if this ITagPreviewInfo is the one we need for the input InlineTag
        /// </summary>
        internal bool Compare(InlineTag it)
        {
            return (GetPreviewKeyForInlineTag(it) == this.tagKeyValue);
        }

        internal void XmlSave(XmlTextWriter dest)
        {
            dest.WriteStartElement("itpi");
            dest.WriteAttributeString("itagkey", this.tagKeyValue);
            dest.WriteAttributeString("htmlval", this.HtmlValue);
            dest.WriteEndElement();
        }
    }
}
