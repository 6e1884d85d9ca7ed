using RentaZo.Addins.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RentaZo.VelroDex.Helpers
{
    static class SegmentHelper
    {
        /// <summary>
        /// Builds the string which will be sent to the MT API.  Structural and inline tags are replaced by numbered tags such as <0>,
        /// whose originals are stored in the returned dictionary (null for structural tags).  Changes of character formatting are written
        /// as markup tags in front of the character where they occur, any formatting still open at the end is closed, and each literal
        /// &lt; is written as &lt;lt&gt;.
        /// </summary>
        /// <param name="segment">The segment to convert</param>
        /// <param name="tags">The tags replaced by numbered tags, keyed by their number</param>
        /// <returns>The text to send to the MT API</returns>
        public static string getTranslatableContent(Segment segment, out Dictionary<int, InlineTag> tags)
        {
            tags = new Dictionary<int, InlineTag>();
            StringBuilder stringBuilder = new StringBuilder();
            CharFormat charFormat = CharFormat.None;
            for (int i = 0; i < segment.Length; i++)
            {
                FormattedChar currentChar = segment[i];
                if (currentChar.IsStructuralTag)
                {
                    stringBuilder.Append($"<{tags.Count}>");
                    tags.Add(tags.Count, null);
                }
                else if(currentChar.IsInlineTag)
                {
                    stringBuilder.Append($"<{tags.Count}>");
                    tags.Add(tags.Count, segment.GetInlineTagAtPos(i));
                }
                else
                {
                    // Flags that turn off are closed first, then flags that turn on are opened,
                    // so a switch from bold to italic writes a bold close and an italic open.
                    int oldFlags = getFormatFlags(charFormat);
                    int newFlags = getFormatFlags(segment[i].Formatting);
                    if ((oldFlags & ~newFlags) != 0)
                    {
                        stringBuilder.Append(FormatHelper.FormatCloseTags[(byte)(oldFlags & ~newFlags)]);
                    }
                    stringBuilder.Append(getFormatMarkup(currentChar, newFlags & ~oldFlags));
                    if (currentChar.CharValue == '<')
                    {
                        // The '<' itself was already written by getFormatMarkup, so appending
                        // "lt>" turns it into "<lt>", which parseFormatting later strips back to a
                        // single '<'.
                        stringBuilder.Append("lt>");
                    }
                    charFormat = currentChar.Formatting;
                }
                
            }
            // Close tags are written in the order bold, italic, underline, super, sub, the same
            // order the flags are numbered in.
            if (0 != getFormatFlags(charFormat))
            {
                String beforeText = "";
                if (charFormat.IsBold) { beforeText += "</b>"; }
                if (charFormat.IsItalic) { beforeText += "</i>"; }
                if (charFormat.IsUnderline) { beforeText += "</u>"; }
                if (charFormat.IsSuper) { beforeText += "</super>"; }
                if (charFormat.IsSub) { beforeText += "</sub>"; }
                stringBuilder.Append(beforeText);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Packs the formatting into a bit sum: bold 1, italic 2, underline 4, super 8, sub 16, so
        /// bold plus underline gives 5.
        /// </summary>
        public static int getFormatFlags(CharFormat charFormat)
        {
            int flag = 0;
            if (charFormat.IsBold)
                flag++;
            if (charFormat.IsItalic)
                flag += 2;
            if (charFormat.IsUnderline)
                flag += 4;
            if (charFormat.IsSuper)
                flag += 8;
            if (charFormat.IsSub)
                flag += 16;

            return flag;
        }

        public static SegmentBuilder parseTags(string textToParse, Dictionary<int, InlineTag> tags)
        {
            // Only all-digit tags are matched, so markup tags like <b> and <lt> pass through as
            // plain text.
            Regex pattern = new Regex("<([\\d]+)>");
            SegmentBuilder sb = new SegmentBuilder();
            if (pattern.IsMatch(textToParse))
            {
                int index = 0;
                foreach(Match match in pattern.Matches(textToParse)) 
                {
                    if(match.Index > index)
                    {
                        sb.AppendString(textToParse.Substring(index, match.Index - index)); 
                    }

                    // Throws KeyNotFoundException if the translation holds a number that was never
                    // issued, and int.Parse throws on digit runs too long for an int.
                    int tagIndex = int.Parse(match.Groups[1].Value);
                    // A null entry marks a structural tag, as stored by getTranslatableContent.
                    if(tags[tagIndex] == null)
                    {
                        sb.AppendStructuralTag();
                    }else
                    {
                        sb.AppendInlineTag(tags[tagIndex]);
                    }
                    index = match.Index + match.Length;
                }
                if(index < textToParse.Length)
                {
                    sb.AppendString(textToParse.Substring(index));
                }
            }
            else
            {
                sb.AppendString(textToParse);
            }
            return sb;
        }

        public static SegmentBuilder parseFormatting(SegmentBuilder segmentBuilder)
        {
            // Positions found in this string are used directly as indexes into the builder, so
            // each tag must count as one character in TextWithTags for them to line up.
            string lastString = Segment.TextWithTags(segmentBuilder.ToSegment());
            Regex pattern = new Regex("<(b|i|u|super|sub)>");
            SortedDictionary<int, int> deletables = new SortedDictionary<int, int>();
            if (pattern.IsMatch(lastString))
            {
                foreach (Match match in pattern.Matches(lastString))
                {
                    //hold onto this bit for deletion later
                    deletables.Add(match.Index, match.Length);

                    //decide where the new formatting change will start
                    int startIndex = match.Index + match.Length;
                    string attrib = match.Groups[1].Value;
                    //find where the change will end.
                    string closeTag = "</" + match.Groups[1].Value + ">";
                    // The search starts at the open tag, so the first close tag after it ends the
                    // span; nesting of the same tag is not tracked.
                    int endIndex = lastString.IndexOf(closeTag, match.Index);
                    // With no close tag the formatting runs to the end and nothing is marked for
                    // removal at that end.
                    if (endIndex < 0)
                    {
                        endIndex = segmentBuilder.Length;
                        closeTag = "";
                    }

                    // Two matches may record the same position, for example two unclosed tags
                    // both ending at the builder length; the position is kept once.
                    deletables[endIndex] = closeTag.Length;
                    //apply format change
                    switch (attrib)
                    {
                        case "b":
                            segmentBuilder.SetFormatting(startIndex, (endIndex - startIndex), bold: true);
                            break;
                        case "i":
                            segmentBuilder.SetFormatting(startIndex, (endIndex - startIndex), italic: true);
                            break;
                        case "u":
                            segmentBuilder.SetFormatting(startIndex, (endIndex - startIndex), underline: true);
                            break;
                        case "super":
                            segmentBuilder.SetFormatting(startIndex, (endIndex - startIndex), superscript: true);
                            break;
                        case "sub":
                            segmentBuilder.SetFormatting(startIndex, (endIndex - startIndex), subscript: true);
                            break;
                    }
                }

                //Delete the tags
                int deleteOffset = 0;
                // Removal walks positions in ascending order, shifting each by the length already
                // removed so indexes from the unchanged string stay valid.
                foreach (KeyValuePair<int, int> kvp in deletables)
                {
                    int startIndex = kvp.Key - deleteOffset;
                    int deletionLength = kvp.Value;
                    deleteOffset += deletionLength;
                    for (int i = startIndex; i < (startIndex + deletionLength); i++)
                    {
                        segmentBuilder.RemoveAt(startIndex);
                    }
                }
            }


            //And finally, strip out all the <lt> tags while returning the wayward <'s to their rightful place in the translation.
            string testString = segmentBuilder.ToSegment().ToString();
            // Searching from the end backwards means each removal leaves earlier positions
            // untouched; the string is cut short after each hit so the next search only looks
            // before it.
            while (true)
            {
                int ltIndex = testString.LastIndexOf("<lt>");
                if (ltIndex == -1)
                {
                    break;
                }
                // Keeps the '<' and removes the three characters "lt>" after it.
                ltIndex += 1;
                segmentBuilder.RemoveAt(ltIndex);
                segmentBuilder.RemoveAt(ltIndex);
                segmentBuilder.RemoveAt(ltIndex);
                testString = testString.Substring(0, ltIndex);
            }

            return segmentBuilder;
        }

        public static string getFormatMarkup(FormattedChar current, int diff)
        {
            String foundChar = "";
            char temp = current.CharValue;
            foundChar = temp.ToString();
            if (diff > 0)
            {
                // The cast to byte keeps the low eight bits, so the sum from getFormatFlags is
                // used as the lookup key.
                foundChar = FormatHelper.FormatOpenTags[(byte)diff] + foundChar;
            }
            else
            {
                if (diff < 0)
                {
                    foundChar = FormatHelper.FormatCloseTags[(byte)Math.Abs(diff)] + foundChar;
                }
            }

            return foundChar;
        }
    }
}
