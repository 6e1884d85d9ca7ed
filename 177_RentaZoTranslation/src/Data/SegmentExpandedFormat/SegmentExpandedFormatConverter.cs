/*
 * Converts a segment to and from an escaped, XML-like text form and records position mappings
 * between the two. ToExpandedFormat walks the segment's characters. It writes a <!b>-style open or
 * close marker whenever a formatting flag changes, writes inline tags with their attributes and
 * structural tags as <!m/>, and escapes <, > and backslash in text. ToSegment cuts the text into
 * tag-like and plain parts with SplitExp and carries the formatting flags from part to part. It
 * rebuilds inline tags through RentaZoXmlReader and the tag definitions, and treats unreadable
 * tags as text. Converted tag parts are cached per converter instance, keyed on the part's text
 * and the definition list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.SegmentExpandedFormat;
using RentaZo.Common;
using Encoding = System.Text.Encoding;
using Segment = RentaZo.CoreStructures.Segment;

/*
 * ! -> formatting tag
 * m -> structural tag
 */
namespace RentaZo.Translation.Data.SegmentExpandedFormat
{
    public class SegmentExpandedFormatConverter : ISegmentExpandedFormatConverter
    {
        /// <summary>
        /// Holds the result of converting one tag-like part, keyed on its raw text and the
        /// definition list. It lives as long as the converter instance, gains one entry per new key
        /// and is never cleared here. Each entry is a one-part segment whose mappings are relative
        /// to position 0.
        /// </summary>
        private readonly Dictionary<TagInformation, TagExpandedToSegmentConversionResult> tagCache = new();

        /// <summary>
        /// Builds the expanded string in one pass and records a mapping for every item that is not
        /// one character for one character. For example, bold "a" followed by plain "b" gives
        /// "&lt;!b&gt;a&lt;/!b&gt;b" with mappings (0,0,0,4) for the opening marker and (1,0,5,5)
        /// for the closing one; the letters map one to one and are not recorded.
        /// </summary>
        public SegmentToTagExpandedConversionResult ToExpandedFormat(Segment segment)
        {
            var sb = new StringBuilder();
            var positionMappings = new List<PositionMapping>();

            // Formatting state of the previous character; the helpers update these through ref, so
            // a marker is written only when a flag changes, not once per character.
            bool previousBold = false,
                previousItalic = false,
                previousUnderline = false,
                previousSuperscript = false,
                previousSubscript = false;

            // Declared outside the loop so that afterwards i equals the text length, the normal
            // position used for the final closing markers.
            int i;
            for (i = 0; i < segment.FinalText.Length; i++)
            {
                // For each flag, closing runs before opening, so a formatting that ends at this
                // character is closed before any new one opens at the same position; the flags are
                // tracked independently and their markers are not nested here.
                var formattedChar = segment.FinalView[i];

                //close previous formattings
                SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, formattedChar.IsFmtBold, ref previousBold, "b", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, formattedChar.IsFmtItalic, ref previousItalic, "i", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, formattedChar.IsFmtUnderline, ref previousUnderline, "u", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, formattedChar.IsFmtSuper, ref previousSuperscript, "sup", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, formattedChar.IsFmtSub, ref previousSubscript, "sub", i);

                //open next formattings (if any)
                SegmentExpandedFormatConverterHelper.HandleFormattingOpening(sb, positionMappings, formattedChar.IsFmtBold, ref previousBold, "b", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingOpening(sb, positionMappings, formattedChar.IsFmtItalic, ref previousItalic, "i", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingOpening(sb, positionMappings, formattedChar.IsFmtUnderline, ref previousUnderline, "u", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingOpening(sb, positionMappings, formattedChar.IsFmtSuper, ref previousSuperscript, "sup", i);
                SegmentExpandedFormatConverterHelper.HandleFormattingOpening(sb, positionMappings, formattedChar.IsFmtSub, ref previousSubscript, "sub", i);

                // Inline tags are written as XML-like tags: the name followed by each attribute,
                // with closing tags as </...> and standalone tags as <.../>.
                if (formattedChar.IsInlineTag)
                {
                    var it = segment.FinalView.GetInlineTagAtPos(i);
                    var expandedAttrs = new StringBuilder(it.Name);

                    foreach (var attr in it.Attributes)
                    {
                        // An attribute that has no GUID row and a null value is written as its
                        // bare name, without ="...".
                        expandedAttrs.Append(" " + attr.Name);
                        // Separately translated attributes are written as @ plus the row GUID;
                        // HandleITag turns @ followed by a parseable GUID back into a GUID
                        // attribute when the definition marks the attribute translatable.
                        if (attr.IsSeparateRowTranslatable)
                            expandedAttrs.Append("=\"@" + attr.ValueRowGuid + "\"");
                        else if (attr.ValueString != null)
                            expandedAttrs.Append("=\"" + SegmentExpandedFormatConverterHelper.ExpandedEscapedAttributeValue(attr.ValueString) + "\"");
                    }

                    // Stays empty for a tag type not listed below; AddExpandedItem then records a
                    // one-to-zero mapping for it.
                    string expandedText = "";
                    switch (it.TagType)
                    {
                        case InlineTagTypes.Opening:
                            expandedText = "<" + expandedAttrs + ">";
                            break;
                        case InlineTagTypes.Closing:
                            expandedText = "</" + expandedAttrs + ">";
                            break;
                        case InlineTagTypes.Standalone:
                            expandedText = "<" + expandedAttrs + "/>";
                            break;
                    }
                    // The whole tag text maps to the single normal position of the tag character.
                    SegmentExpandedFormatConverterHelper.AddExpandedItem(sb, positionMappings, expandedText, i, 1); //store mapping
                }
                else if (formattedChar.IsStructuralTag)
                {
                    // A structural tag becomes the five-character marker <!m/>, which ToSegment
                    // checks for before any cache or XML handling.
                    SegmentExpandedFormatConverterHelper.AddExpandedItem(sb, positionMappings, "<!m/>", i, 1); //store mapping
                }
                else
                {
                    // Only <, > and backslash are escaped in text, giving two expanded characters
                    // and a stored mapping; every other character is copied and left unmapped.
                    char chr = formattedChar.CharValue;
                    SegmentExpandedFormatConverterHelper.AddExpandedItem(sb, positionMappings, SegmentExpandedFormatConverterHelper.ExpandedEscapeString(chr), i, 1); //store mapping
                }
            }

            //closing last formattings
            SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, false, ref previousBold, "b", i);
            // Passing false for every flag closes any formatting still open at the end, at a
            // normal position equal to the text length.
            SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, false, ref previousItalic, "i", i);
            SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, false, ref previousUnderline, "u", i);
            SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, false, ref previousSuperscript, "sup", i);
            SegmentExpandedFormatConverterHelper.HandleFormattingClosing(sb, positionMappings, false, ref previousSubscript, "sub", i);

            return new SegmentToTagExpandedConversionResult(sb.ToString(), new PositionMappings(positionMappings));
        }

        /// <summary>
        /// Rebuilds a segment from expanded text part by part, keeping the five formatting flags as
        /// running state between parts. Each part toggles a flag, adds a structural tag, adds an
        /// inline tag or unknown tag text (from tagCache when the same text and definitions were
        /// seen before), or adds unescaped plain text. The expanded side of every mapping counts
        /// characters of the original input.
        /// </summary>
        public TagExpandedToSegmentConversionResult ToSegment(string? expandedFormat, IEnumerable<TagDefinitionElement> tagDefinitionElements)
        {
            // Materialized once so the same list can be passed to HandleITag and used in every
            // cache key.
            var tagDefinitionElementsList = tagDefinitionElements as IList<TagDefinitionElement> ?? tagDefinitionElements.ToList();
            var posMappings = new PositionMappings(null);
            var builder = new SegmentBuilder();

            bool isBold = false, isItalic = false, isUnderline = false, isSuperscript = false, isSubscript = false;

            // An empty input yields no parts, so nothing is appended and no mapping is stored.
            var splitted = SegmentExpandedFormatConverterHelper.SplitExp(expandedFormat);
            // For each text part of the Exp string...
            int orginalExpandedPosition = 0;
            foreach (SegmentExpandedFormatConverterHelper.SplitResult splittedPart in splitted)
            {
                // Taken from the state before this part, so a formatting marker affects only the
                // parts after it; for example, after <!b> and <!u> the flag is 0x05.
                byte formatFlag = SegmentExpandedFormatConverterHelper.GetFormatFlag(isBold, isItalic, isUnderline, isSuperscript, isSubscript);
                if (splittedPart.MightBeTag)
                {
                    int normalPosition = builder.Length;
                    // A formatting marker adds no characters, only a zero-length normal mapping.
                    // The helper advances orginalExpandedPosition itself, which is why continue
                    // must skip the addition at the end of the loop.
                    if (SegmentExpandedFormatConverterHelper.HandleFormatting(ref isBold, "b", splittedPart.Text, normalPosition, ref orginalExpandedPosition, posMappings) ||
                        SegmentExpandedFormatConverterHelper.HandleFormatting(ref isItalic, "i", splittedPart.Text, normalPosition, ref orginalExpandedPosition, posMappings) ||
                        SegmentExpandedFormatConverterHelper.HandleFormatting(ref isUnderline, "u", splittedPart.Text, normalPosition, ref orginalExpandedPosition, posMappings) ||
                        SegmentExpandedFormatConverterHelper.HandleFormatting(ref isSubscript, "sub", splittedPart.Text, normalPosition, ref orginalExpandedPosition, posMappings) ||
                        SegmentExpandedFormatConverterHelper.HandleFormatting(ref isSuperscript, "sup", splittedPart.Text, normalPosition, ref orginalExpandedPosition, posMappings))
                        continue;

                    // The ordinal comparison means only the exact text <!m/> is a structural tag;
                    // it maps one normal character to five expanded ones.
                    if (splittedPart.Text.Equals("<!m/>", StringComparison.Ordinal))
                    {
                        posMappings.Add(new PositionMapping(builder.Length, 1, orginalExpandedPosition, splittedPart.Text.Length));
                        builder.AppendStructuralTag(formatFlag);
                    }
                    else if (!tagCache.TryGetValue(new TagInformation(splittedPart.Text, tagDefinitionElementsList), out var cacheValue))
                    {
                        // Prepares the part for the XML reader: bare "&" is escaped first, then
                        // backslash-quote becomes "&quot;". HandleITag reverses both replacements
                        // in the opposite order.
                        string noAmp = splittedPart.Text.Replace("&", "&amp;");
                        noAmp = noAmp.Replace("\\\"", "&quot;");

                        // A closing tag is detected by a slash right after the opening bracket.
                        // The slash and any whitespace after it are removed so the reader sees an
                        // opening-tag form, for example </ g> becomes <g>, and the type is forced
                        // to Closing below.
                        bool isCloseTag = false;
                        if (noAmp.Length > 1 && noAmp[1] == '/')
                        {
                            noAmp = noAmp.Remove(1, 1);
                            while (noAmp.Length > 2 && char.IsWhiteSpace(noAmp[1]))
                                noAmp = noAmp.Remove(1, 1);

                            isCloseTag = true;
                        }
                        // The single part is read as its own small XML document from UTF-8 bytes.
                        using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(noAmp)))
                        using (var textReader = new StreamReader(ms))
                        using (var xmlReader = new RentaZoXmlReader(textReader, null, false))
                        {
                            xmlReader.Read(); // We read the tagand the attributes 
                            
                            // The reader state decides whether the part is an inline tag; any
                            // other state means the text is not a recognised tag.
                            if (xmlReader.State == RentaZoXmlReaderStates.ParagraphStarted) // It is an ITag
                            {
                                var attributes = SegmentExpandedFormatConverterHelper.HandleITag(tagDefinitionElementsList, xmlReader.Tag!);
                                // As in ToExpandedFormat, one normal character maps to the whole
                                // part text.
                                var tagType = isCloseTag ? InlineTagTypes.Closing : RentaZoXmlITagTypeExtensions.ConvertToInlineTagTypes(xmlReader.Tag!.Type);
                                var it = new InlineTag(tagType, xmlReader.Tag.Name, attributes.ToArray());
                                posMappings.Add(new PositionMapping(builder.Length, 1, orginalExpandedPosition, splittedPart.Text.Length)); //store mapping
                                builder.AppendInlineTag(it, formatFlag);
                                // A separate one-tag segment is built for the cache, with its
                                // mapping at position 0, so a later hit can shift it to wherever
                                // the tag lands.
                                var actualSegBuilder = new SegmentBuilder();
                                actualSegBuilder.AppendInlineTag(it, formatFlag);
                                tagCache.Add(new TagInformation(splittedPart.Text, tagDefinitionElementsList), new TagExpandedToSegmentConversionResult(actualSegBuilder.ToSegment(), new PositionMappings(new List<PositionMapping> { new PositionMapping(0, 1, 0, splittedPart.Text.Length) })));
                            }
                            else // tag was unknown to ITag => must be unknown xml, handle as text
                            {
                                // Tag-like text the reader does not accept is unescaped as
                                // ordinary text; the mappings ExpToNormal records are relative to
                                // the part and are shifted by the current normal and expanded
                                // offsets when added.
                                List<PositionMapping> itmporaryPosMappings = new List<PositionMapping>();
                                string textNormal = SegmentExpandedFormatConverterHelper.ExpToNormal(splittedPart.Text, false, itmporaryPosMappings);
                                posMappings.Add(itmporaryPosMappings, builder.Length, orginalExpandedPosition); //store mapping
                                builder.AppendString(textNormal, formatFlag);
                                SegmentBuilder tempBuilder = new();
                                tempBuilder.AppendString(textNormal, formatFlag);
                                // The text result is cached as well, so the same unknown text
                                // skips the XML reader on later parts and later calls.
                                tagCache.Add(new TagInformation(splittedPart.Text, tagDefinitionElementsList), new TagExpandedToSegmentConversionResult(tempBuilder.ToSegment(), new PositionMappings(itmporaryPosMappings)));
                            }
                        }
                    }
                    else /* cache hit happened */
                    {
                        // The cached segment still carries the formatting that was in effect when
                        // the part was first converted.
                        posMappings.Add(cacheValue.PositionMappings, builder.Length, orginalExpandedPosition); //store mapping (and adjust for this expanded tag's location)

                        builder.AppendSegment(cacheValue.Segment);

                        // Both calls cover exactly the appended range. The first passes all five
                        // flag bits (0x1F) with false and the second passes the current flag with
                        // true, so the part gets the current formatting instead of the cached one.
                        builder.SetFormatting(builder.Length - cacheValue.Segment.FinalView.Length, cacheValue.Segment.FinalView.Length, SegmentExpandedFormatConverterHelper.GetFormatFlag(true, true, true, true, true), false);
                        builder.SetFormatting(builder.Length - cacheValue.Segment.FinalView.Length, cacheValue.Segment.FinalView.Length, formatFlag, true);
                    }
                }
                else
                {
                    // Plain text between tags: escaped <, > and backslash become single
                    // characters, each recorded as one normal character for two expanded ones.
                    List<PositionMapping> itmporaryPosMappings = new();
                    string textNormal = SegmentExpandedFormatConverterHelper.ExpToNormal(splittedPart.Text, false, itmporaryPosMappings);
                    posMappings.Add(itmporaryPosMappings, builder.Length, orginalExpandedPosition); //store mapping
                    builder.AppendString(textNormal, formatFlag);
                }
                // Counts characters of the original input, including escapes, so mappings point
                // into the string the caller passed in.
                orginalExpandedPosition += splittedPart.Text.Length;
            }

            return new TagExpandedToSegmentConversionResult(builder.ToSegment(), posMappings);
        }
    }

    internal static class RentaZoXmlITagTypeExtensions
    {
        /// <summary>
        /// Maps the reader's tag type onto the segment's inline tag type one to one, and throws for
        /// any value outside the three cases.
        /// </summary>
        public static InlineTagTypes ConvertToInlineTagTypes(this RentaZoXmlITagType value)
        {
            switch (value)
            {
                case RentaZoXmlITagType.Opening:
                    return InlineTagTypes.Opening;
                case RentaZoXmlITagType.Closing:
                    return InlineTagTypes.Closing;
                case RentaZoXmlITagType.Standalone:
                    return InlineTagTypes.Standalone;
                default:
                    throw new Exception("Unable to convert RentaZoXmlITagType to InlineTagTypes");
            }
        }
    }

    internal static class SegmentExpandedFormatConverterHelper
    {
        private const char FormatTagStartChar = '!';

        /// <summary>
        /// Removes backslash escapes. In text mode, \&lt;, \&gt; and \\ each become one character
        /// with a one-to-two mapping; for example, a\&lt;b gives a&lt;b with mapping (1,1,1,2). In
        /// tag mode, \" is also unescaped and nothing is recorded. A backslash before any other
        /// character is kept together with that character, and a trailing lone backslash is kept.
        /// </summary>
        public static string ExpToNormal(string expandedFormat, bool isTag, List<PositionMapping>? mappings = null)
        {
            // Without a caller's list the mappings go to a local list that is thrown away, as when
            // HandleITag unescapes attribute values.
            if (mappings is null)
                mappings = new List<PositionMapping>();

            StringBuilder normalString = new StringBuilder();
            for (int i = 0, len = expandedFormat.Length; i < len; i++)
            {
                char chr = expandedFormat[i];
                if (chr == '\\')
                {
                    if (len - 1 > i)
                    {
                        char next = expandedFormat[i + 1];
                        if (!isTag && (next == '<' || next == '>' || next == '\\'))
                        {
                            mappings.Add(new PositionMapping(normalString.Length, 1, i, 2));
                            normalString.Append(next);
                        }
                        else if (isTag && (next == '<' || next == '>' || next == '\\' || next == '"'))
                            normalString.Append(next);
                        else
                            normalString.Append("\\" + next);
                        // Skips the escaped character in every branch; an unknown escape keeps
                        // both characters, a two-for-two stretch that needs no mapping.
                        i++;
                    }
                    else
                        normalString.Append("\\");
                }
                else
                {
                    normalString.Append(chr);
                }
            }

            return normalString.ToString();
        }

        /// <summary>
        /// Escapes the same characters as text plus the double quote, so the value cannot end the
        /// surrounding ="..." early; HandleITag and tag-mode ExpToNormal undo this.
        /// </summary>
        public static string ExpandedEscapedAttributeValue(string attrValue)
        {
            StringBuilder ret = new StringBuilder();
            string str = attrValue;
            for (int i = 0; i < str.Length; i++)
            {
                char chr = str[i];
                if ((chr == '<') || (chr == '>') || (chr == '\\') || (chr == '"'))
                {
                    ret.Append("\\" + chr);
                }
                else
                {
                    ret.Append(chr);
                }
            }
            return ret.ToString();
        }

        /// <summary>
        /// Escapes the same three characters that SplitExp skips and that text-mode ExpToNormal
        /// undoes.
        /// </summary>
        public static string ExpandedEscapeString(char ch)
        {
            if ((ch == '<') || (ch == '>') || (ch == '\\'))
                return "\\" + ch;

            return ch.ToString();
        }

        /// <summary>
        /// Writes an opening marker such as &lt;!b&gt; when the flag turns on, with a zero-length
        /// normal mapping at the current position, and stores the new state through
        /// previouslyFormatted.
        /// </summary>
        public static void HandleFormattingOpening(StringBuilder sb, List<PositionMapping> positionMappings, bool currentlyFormatted, ref bool previouslyFormatted, string formatTag, int position)
        {
            if (currentlyFormatted && !previouslyFormatted)
            {
                string expandedString = "<" + FormatTagStartChar + formatTag + ">";
                AddExpandedItem(sb, positionMappings, expandedString, position, 0); //store mapping
                previouslyFormatted = true;
            }
        }

        /// <summary>
        /// Counterpart of the opening helper: writes a marker such as &lt;/!b&gt; only when the
        /// flag turns off.
        /// </summary>
        public static void HandleFormattingClosing(StringBuilder sb, List<PositionMapping> positionMappings, bool currentlyFormatted, ref bool previouslyFormatted, string formatTag, int position)
        {
            if ((!currentlyFormatted) && previouslyFormatted)
            {
                string expandedString = "</" + FormatTagStartChar + formatTag + ">";
                AddExpandedItem(sb, positionMappings, expandedString, position, 0); //store mapping
                previouslyFormatted = false;
            }
        }

        /// <summary>
        /// On an opening or closing marker for this formatting, it sets the flag to match, records
        /// a zero-length normal mapping over the whole part and advances expandedPosition by the
        /// part length. Otherwise it returns false and changes nothing.
        /// </summary>
        public static bool HandleFormatting(ref bool formatBool, string formatTag, string expandedSubText, int normalPosition, ref int expandedPosition, PositionMappings mappings)
        {
            if (expandedSubText.StartsWith("<"+FormatTagStartChar + formatTag + ">", StringComparison.Ordinal))
            {
                formatBool = true;
                mappings.Add(new PositionMapping(normalPosition, 0, expandedPosition, expandedSubText.Length)); //mapping to <b>
                expandedPosition += expandedSubText.Length;
                return true;
            }
            if (expandedSubText.StartsWith("</"+FormatTagStartChar + formatTag + ">", StringComparison.Ordinal))
            {
                formatBool = false;
                mappings.Add(new PositionMapping(normalPosition, 0, expandedPosition, expandedSubText.Length)); //mapping to </b>
                expandedPosition += expandedSubText.Length;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends one expanded item and records a mapping only when it is not one character for
        /// one character, so plain characters leave no entry.
        /// </summary>
        public static void AddExpandedItem(StringBuilder sb, List<PositionMapping> positionMappings, string expandedItem, int normalPosition, int normalLength)
        {
            int eLen = expandedItem.Length;
            if (eLen != 1 || normalLength != 1)
                positionMappings.Add(new PositionMapping(normalPosition, normalLength, sb.Length, eLen)); //store mapping
            sb.Append(expandedItem);
        }

        /// <summary>
        /// Packs the flags into bits: bold 0x01, italic 0x02, underline 0x04, superscript 0x08 and
        /// subscript 0x10; for example, bold with underline gives 0x05.
        /// </summary>
        public static byte GetFormatFlag(bool isBold, bool isItalic, bool isUnderline, bool isSuper, bool isSub)
        {
            byte ret = 0;
            if (isBold)
                ret |= 0x01;
            if (isItalic)
                ret |= 0x02;
            if (isUnderline)
                ret |= 0x04;
            if (isSuper)
                ret |= 0x08;
            if (isSub)
                ret |= 0x10;
            return ret;
        }

        /// <summary>
        /// One piece of expanded text and whether it runs from a &lt; to a matching &gt;. Equality
        /// compares both fields while the hash uses only the text, which stays consistent because
        /// equal results have equal text.
        /// </summary>
        public class SplitResult
        {
            private readonly string text;
            public string Text { get => text; }

            private readonly bool mightBeTag;
            public bool MightBeTag { get => mightBeTag; }

            public SplitResult(string text, bool mightBeTag)
            {
                this.text = text;
                this.mightBeTag = mightBeTag;
            }

            public bool Equals(SplitResult? obj)
            {
                if (obj == null)
                    return false;

                return text.Equals(obj.text) && mightBeTag == obj.mightBeTag;
            }

            public override bool Equals(object? obj)
            {
                return this.Equals(obj as SplitResult);
            }

            public override int GetHashCode()
            {
                return text.GetHashCode();
            }

            public override string ToString()
            {
                return text;
            }
        }

        /// <summary>
        /// Cuts expanded text into plain and tag-like parts without dropping characters, so the
        /// part lengths add up to the input length. A tag-like part runs from the last unescaped
        /// &lt; to the next unescaped &gt;; for example, a&lt;b&gt;c gives a, &lt;b&gt; and c, and
        /// x&lt;y&lt;z&gt; gives x&lt;y and &lt;z&gt;.
        /// </summary>
        public static List<SplitResult> SplitExp(string expandedFormat)
        {
            List<SplitResult> ret = new List<SplitResult>();

            int last = -1, tmp = 0;
            for (int i = 0; i < expandedFormat.Length; i++)
            {
                char c = expandedFormat[i];
                // ignore masked <, >
                if (expandedFormat.Length > i + 1 && c == '\\')
                {
                    // An escaped <, > or backslash is skipped as a pair, so it never starts or
                    // ends a part; an escaped quote gets no special treatment and does not affect
                    // splitting.
                    if (expandedFormat[i + 1] == '<' || expandedFormat[i + 1] == '>' || expandedFormat[i + 1] == '\\')
                    {
                        i++;
                        continue;
                    }
                }
                // A later < replaces an earlier unmatched one, which leaves the earlier one inside
                // the preceding plain part.
                if (c == '<')
                {
                    last = i;
                }
                else if (c == '>')
                {
                    // A > with no pending < stays in the plain text.
                    if (last != -1)
                    {
                        if (tmp != last)
                            ret.Add(new SplitResult(expandedFormat.Substring(tmp, last - tmp), false));
                        ret.Add(new SplitResult(expandedFormat.Substring(last, i - last + 1), true));
                        last = -1;
                        tmp = i + 1;
                    }
                }
            }

            // Text after the last tag, including an unmatched <, becomes the final plain part.
            if (tmp != expandedFormat.Length)
                ret.Add(new SplitResult(expandedFormat.Substring(tmp, expandedFormat.Length - tmp), false));

            return ret;
        }

        /// <summary>
        /// Turns the reader's attributes into attribute pairs, using the tag definitions to decide
        /// how each value is handled. Values of undefined or non-translatable attributes are
        /// unescaped in tag mode. A translatable value of @ plus a GUID becomes a GUID attribute,
        /// and any other translatable value is kept as read.
        /// </summary>
        public static List<AttrValPair> HandleITag(IEnumerable<TagDefinitionElement> tagDefinitionElements, RentaZoXmlITag tag)
        {
            var tagDefinitionElementsList = tagDefinitionElements as IList<TagDefinitionElement> ?? tagDefinitionElements.ToList();
            var attrs = new List<AttrValPair>();

            foreach (RentaZoXmlAttr att in tag.Attributes)
            {
                string attTmp = att.Value;
                // A null value skips all handling and is added with null and false at the end of
                // the loop.
                if (attTmp != null)
                {
                    // Undoes the preparation made in ToSegment in reverse order: &quot; back to \"
                    // first, then &amp; back to &.
                    attTmp = attTmp.Replace("&quot;", "\\\"");
                    attTmp = attTmp.Replace("&amp;", "&");
                    // The definition is looked up again for every attribute, and an attribute
                    // counts as defined only when its name matches exactly.
                    var definedTag = TagDefinition.GetTag(tagDefinitionElementsList, tag.Name);
                    TagDefinitionAttribute? tagDefinitionAttribute = null;
                    if (definedTag is not null)
                    {
                        tagDefinitionAttribute = definedTag.Attributes.FirstOrDefault(a => a.Name.Equals(att.Name));
                    }

                    // Undefined attributes land here too; after unescaping they reach the common
                    // addition at the end of the loop.
                    if (tagDefinitionAttribute is null || !tagDefinitionAttribute.Translatable) //handle non-translatable attributes as tags
                    {
                        attTmp = ExpToNormal(attTmp, true);
                    }
                    else if (tagDefinitionAttribute.Translatable)
                    {
                        //If an attribute is translatable, its value has to be a Guid!

                        if (attTmp.Length > 0 && attTmp[0] == '@')
                        {
                            // Only @ followed by a parseable GUID becomes a GUID attribute. Any
                            // other value is added unchanged, without ExpToNormal, and the third
                            // argument is true when the value is empty or all whitespace by
                            // CharType.IsWhiteSpace.
                            if (Guid.TryParse(attTmp.Substring(1), out Guid valueGuid))
                            {
                                attrs.Add(new AttrValPair(att.Name, valueGuid));
                                continue;
                            }
                        }
                        //If non of he above encountered something went wrong and the attribute will be handled as non translatable
                        attrs.Add(new AttrValPair(att.Name, attTmp, attTmp.All(ch => CharType.IsWhiteSpace(ch))));
                        continue;
                    }
                }
                attrs.Add(new AttrValPair(att.Name, attTmp, false));
            }
            return attrs;
        }
    }
}
