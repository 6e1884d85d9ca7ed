/*
 * Writes a segment as an XML chunk. Plain characters become escaped text, formatting runs become
 * mq:b, mq:i, mq:u, mq:sub and mq:sup elements, structural markers become <mq:ph/>, and inline
 * tags are rebuilt from the segment's tag data. A single pass walks the characters and keeps the
 * previous character's format in activeFormat. At each character it writes only the tags needed to
 * move from that format to the next one. Serialize resets all walk state, so one instance can
 * serialize successive segments, one at a time.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.Addins.Common.DataStructures;
using System;
using System.Text;

namespace RentaZo.AGTPlugin.Logic.Serializers
{
    internal class XmlChunkSerializer : ISegmentSerializer
    {
        private readonly StringBuilder builder = new StringBuilder();
        
        private Segment segment;
        
        /// <summary>
        /// The format in force after the last character written. It starts as None, so the first
        /// character opens whatever formatting it needs.
        /// </summary>
        private CharFormat activeFormat;
        private int currentPosition;
        private FormattedChar currentChar;

        public TextType SupportedTextType => TextType.XmlChunk;

        public string Serialize(Segment segment)
        {
            this.segment = segment;
            this.activeFormat = CharFormat.None;
            this.currentPosition = 0;
            this.currentChar = null;

            builder.Clear();

            return BuildXmlChunk();
        } 

        private string BuildXmlChunk()
        {
            currentPosition = 0;

            while (currentPosition < segment.Length)
            {
                currentChar = segment[currentPosition];

                // Closing runs before opening, and activeFormat is updated only afterwards,
                // because both helpers compare against the previous format. Example: 'a' plain
                // followed by 'b' bold gives a<mq:b>b, and the final close then appends </mq:b>.
                CloseFormattingTags(currentChar.Formatting);
                OpenFormattingTags(currentChar.Formatting);
                this.activeFormat = new CharFormat(currentChar);

                // Markers write no text of their own. A character that is a marker but neither
                // structural nor inline throws.
                if (!currentChar.IsMarker)
                {
                    builder.Append(Escape(currentChar.CharValue, false));
                }
                else if (currentChar.IsStructuralTag)
                {
                    AppendStructuralTag();
                }
                else if (currentChar.IsInlineTag)
                {
                    AppendInlineTag();
                }
                else
                {
                    throw new Exception("Unhandled formatted character type.");
                }

                currentPosition++;
            }

            // Closes every format still active after the last character, so no formatting element
            // is left open at the end of the chunk.
            CloseFormattingTags(CharFormat.None);

            return builder.ToString();
        }

        /// <summary>
        /// Opens tags in the order b, i, u, sub, sup, and only for flags that switch from off to
        /// on.
        /// </summary>
        private void OpenFormattingTags(CharFormat newFmt)
        {
            if (!activeFormat.IsBold && newFmt.IsBold)
            {
                builder.Append("<mq:b>");
            }

            if (!activeFormat.IsItalic && newFmt.IsItalic)
            {
                builder.Append("<mq:i>");
            }

            if (!activeFormat.IsUnderline && newFmt.IsUnderline)
            {
                builder.Append("<mq:u>");
            }

            if (!activeFormat.IsSub && newFmt.IsSub)
            {
                builder.Append("<mq:sub>");
            }

            if (!activeFormat.IsSuper && newFmt.IsSuper)
            {
                builder.Append("<mq:sup>");
            }
        }

        /// <summary>
        /// Closes tags in the reverse order, sup, sub, u, i, b, and only for flags that switch from
        /// on to off.
        /// </summary>
        private void CloseFormattingTags(CharFormat newFmt)
        {
            if (activeFormat.IsSuper && !newFmt.IsSuper)
            {
                builder.Append("</mq:sup>");
            }

            if (activeFormat.IsSub && !newFmt.IsSub)
            {
                builder.Append("</mq:sub>");
            }

            if (activeFormat.IsUnderline && !newFmt.IsUnderline)
            {
                builder.Append("</mq:u>");
            }

            if (activeFormat.IsItalic && !newFmt.IsItalic)
            {
                builder.Append("</mq:i>");
            }

            if (activeFormat.IsBold && !newFmt.IsBold)
            {
                builder.Append("</mq:b>");
            }
        }

        private void AppendStructuralTag()
        {
            builder.Append("<mq:ph/>");
        }

        /// <summary>
        /// Rebuilds the tag stored at this position. Close tags start with '&lt;/', empty tags end
        /// with '/&gt;', and open tags end with '&gt;'. Attributes are written for any tag type
        /// that has them.
        /// </summary>
        private void AppendInlineTag()
        {
            var tag = segment.GetInlineTagAtPos(currentPosition);

            builder.Append('<');

            if (tag.TagType == InlineTagTypes.Close)
            {
                builder.Append('/');
            }

            builder.Append(tag.Name);

            foreach (var a in tag.Attributes)
            {
                AppendAttribute(a);
            }

            if (tag.TagType == InlineTagTypes.Empty)
            {
                builder.Append('/');
            }

            builder.Append('>');
        }

        private void AppendAttribute(AttrValPair attribute)
        {
            var value = new AttributeValue(attribute);

            builder.Append(' ');
            builder.Append(attribute.Name);
            builder.Append('=');
            AppendAttributeValue(value);
        }

        /// <summary>
        /// Values are always wrapped in double quotes. So an inner '"' is escaped to &amp;quot;,
        /// while apostrophes pass through unchanged.
        /// </summary>
        private void AppendAttributeValue(AttributeValue attibuteValue)
        {
            builder.Append('"');
            var value = attibuteValue.Value;

            for (var i = 0; i < value.Length; i++)
            {
                var v = value[i];
                builder.Append(Escape(v, true));
            }

            builder.Append('"');
        }

        /// <summary>
        /// Escapes &amp;, &lt; and &gt;, and writes tab, CR and LF as hex references that
        /// EntityParser decodes back; for example, &amp;#x0a; parses to code 10. '"' is escaped
        /// only when escapeQuotes is set, which only attribute values do; in text it stays literal.
        /// </summary>
        private string Escape(char charValue, bool escapeQuotes)
        {
            switch (charValue)
            {
                case '&': return "&amp;";
                case '<': return "&lt;";
                case '>': return "&gt;";
                case '\t': return "&#x09;";
                case '\r': return "&#x0d;";
                case '\n': return "&#x0a;";
                case '"':
                    {
                        if (escapeQuotes)
                        {
                            return "&quot;";
                        }
                        break;
                    }
            }

            return char.ToString(charValue);
        }
    }
}
