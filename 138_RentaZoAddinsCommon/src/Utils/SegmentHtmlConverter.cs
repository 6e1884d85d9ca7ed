/*
 * Converts a Segment of formatted characters to HTML and back.
 * ConvertSegment2HtmlAndReplaceSpecialChars walks the characters and keeps a stack of open
 * formatting tags. Before each character it closes the formats that character lacks, reopens any
 * tags that had to close only because they were nested inside, and opens the formats that are new.
 * Inline and structural tags become span markers. ConvertHtml2Segment scans the HTML back, turning
 * formatting tags into five on/off flags and span markers into tags. The data-mqitag numbers
 * written on the way out are indexes into the tags list passed on the way back, so that list must
 * be in the same order as the segment's inline tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using RentaZo.Addins.Common.DataStructures;


namespace RentaZo.Addins.Common.Utils
{
    public static class SegmentHtmlConverter
    {
        private const string BoldTagName = "b";
        private const string ItalicTagName = "i";
        private const string UnderlineTagName = "u";
        private const string SupTagName = "sup";
        private const string SubTagName = "sub";
        private const string MQTagName = "span";
        /// <summary>
        /// Written inside each tag span so the element is not empty. ConvertHtml2Segment drops this
        /// character wherever it appears.
        /// </summary>
        private const char TagPlaceholder = '◿';

        // keepBrInFormat (003 passes false): this converter writes no <br> into the formatting, which is what false asks.
        public static string ConvertSegment2Html(Segment segment, bool includeTags, bool insertTagPlaceholder = true, bool keepBrInFormat = false)
        {
            // A null map means every ordinary character goes through HTML encoding.
            return ConvertSegment2HtmlAndReplaceSpecialChars(segment, includeTags, insertTagPlaceholder, null);
        }

        public static string ConvertSegment2HtmlAndReplaceSpecialChars(Segment segment, bool includeTags, bool insertTagPlaceholder, Dictionary<char, string> mandatoryRepresentationOfSpecialChars)
        {
            StringBuilder sb = new StringBuilder();

            // Counts inline tags in segment order and only advances when includeTags is true. The
            // reverse conversion uses this number as an index into its tags list.
            int inlineTagIndex = 0;

            // The top of the stack is the innermost open tag, so closing must pop in this order to
            // keep the HTML properly nested.
            Stack<string> activeFormattings = new Stack<string>(5);
            List<string> formattingsToBeRestored = new List<string>(4);

            for (var i = 0; i < segment.Length; i++)
            {
                FormattedChar ch = segment[i];

                // This list holds tags that were popped only because they sat above a tag that had
                // to close. It is rebuilt for each character.
                formattingsToBeRestored.Clear();

                // Example: with b then i open and a character that is italic but not bold, closing
                // b writes </i></b> and records i. The loop below then writes <i>, giving
                // <b><i>x</i></b><i>y.
                handleFormattingClosing(sb, BoldTagName, ch.IsFmtBold, activeFormattings, formattingsToBeRestored);
                handleFormattingClosing(sb, ItalicTagName, ch.IsFmtItalic, activeFormattings, formattingsToBeRestored);
                handleFormattingClosing(sb, UnderlineTagName, ch.IsFmtUnderline, activeFormattings, formattingsToBeRestored);
                handleFormattingClosing(sb, SupTagName, ch.IsFmtSuper, activeFormattings, formattingsToBeRestored);
                handleFormattingClosing(sb, SubTagName, ch.IsFmtSub, activeFormattings, formattingsToBeRestored);

                // Tags are recorded innermost first, so walking the list backwards reopens the
                // outermost first and rebuilds the same stack order.
                for (int j = formattingsToBeRestored.Count - 1; j >= 0; j--)
                {
                    string formatTagToRestore = formattingsToBeRestored[j];
                    activeFormattings.Push(formatTagToRestore);
                    sb.Append("<" + formatTagToRestore + ">");
                }

                // A tag only opens if it is not already on the stack, so a run of equally
                // formatted characters gets one pair of tags.
                handleFormattingOpening(sb, BoldTagName, ch.IsFmtBold, activeFormattings);
                handleFormattingOpening(sb, ItalicTagName, ch.IsFmtItalic, activeFormattings);
                handleFormattingOpening(sb, UnderlineTagName, ch.IsFmtUnderline, activeFormattings);
                handleFormattingOpening(sb, SupTagName, ch.IsFmtSuper, activeFormattings);
                handleFormattingOpening(sb, SubTagName, ch.IsFmtSub, activeFormattings);

                // When includeTags is false, each tag becomes a single space instead of a span.
                if (ch.IsInlineTag)
                {
                    if (insertTagPlaceholder)
                    {
                        sb.Append(includeTags ? $"<{MQTagName} data-mqitag=\"{inlineTagIndex++}\">{TagPlaceholder}</{MQTagName}>" : " ");
                    }
                    else
                    {
                        sb.Append(includeTags ? $"<{MQTagName} data-mqitag=\"{inlineTagIndex++}\"></{MQTagName}>" : " ");
                    }
                }
                else if (ch.IsStructuralTag)
                {
                    // The attribute value is left empty. The reverse conversion only checks the
                    // prefix and appends a new structural tag, so no tag identity is carried.
                    if(insertTagPlaceholder)
                    {
                        sb.Append(includeTags ? $"<{MQTagName} data-mqstag=\"\">{TagPlaceholder}</{MQTagName}>" : " ");
                    }
                    else
                    {
                        sb.Append(includeTags ? $"<{MQTagName} data-mqstag=\"\"></{MQTagName}>" : " ");
                    }
                }
                
                else if (mandatoryRepresentationOfSpecialChars != null &&
                    mandatoryRepresentationOfSpecialChars.ContainsKey(ch.CharValue))
                {
                    // The mapped text is appended without HTML encoding. It replaces the normal
                    // per-character encoding for that character.
                    sb.Append(mandatoryRepresentationOfSpecialChars[ch.CharValue]);
                }
                else
                {
                    // Characters are encoded one at a time so that <, > and & in the text cannot
                    // be mistaken for markup by the reverse conversion.
                    // Surrogate halves are kept as they are so that pairs stay intact.
                    if (char.IsSurrogate(ch.CharValue))
                    {
                        sb.Append(ch.CharValue);
                    }
                    else
                    {
                        sb.Append(System.Net.WebUtility.HtmlEncode(ch.CharValue.ToString()));
                    }
                }
            }

            // All flags are false here, so every tag still on the stack gets closed. An empty
            // segment returns an empty string.
            handleFormattingClosing(sb, BoldTagName, false, activeFormattings, formattingsToBeRestored);
            handleFormattingClosing(sb, ItalicTagName, false, activeFormattings, formattingsToBeRestored);
            handleFormattingClosing(sb, UnderlineTagName, false, activeFormattings, formattingsToBeRestored);
            handleFormattingClosing(sb, SupTagName, false, activeFormattings, formattingsToBeRestored);
            handleFormattingClosing(sb, SubTagName, false, activeFormattings, formattingsToBeRestored);

            return sb.ToString();
        }

        /// <summary>
        /// Opens the tag only if the character has the format and the tag is not already open,
        /// pushing it so later characters can close it.
        /// </summary>
        private static void handleFormattingOpening(StringBuilder sb, string formatTag,
            bool currentlyFormatted, Stack<string> activeFormattings)
        {
            if (currentlyFormatted && !activeFormattings.Contains(formatTag))
            {
                activeFormattings.Push(formatTag);
                sb.Append("<" + formatTag + ">");
            }
        }

        /// <summary>
        /// Does nothing when the character still has the format or the tag is not open. Otherwise
        /// it pops and writes closing tags down to and including formatTag. The Contains check
        /// keeps Pop from running on a stack that lacks the tag.
        /// </summary>
        private static void handleFormattingClosing(StringBuilder sb, 
            string formatTag, bool currentlyFormatted, Stack<string> activeFormattings,
            List<string> formattingsToBeRestored)
        {
            if (!currentlyFormatted)
            {
                // even if the character is no longer formatted, an active 'outer'
                // formatting tag may require the current formatting to be restored
                // after the current tag is closed
                formattingsToBeRestored.Remove(formatTag);

                if (activeFormattings.Contains(formatTag))
                {
                    string f;

                    do
                    {
                        f = activeFormattings.Pop();
                        sb.Append("</" + f + ">");

                        if (f != formatTag)
                        {
                            formattingsToBeRestored.Add(f);
                        }
                    } while (f != formatTag);
                }
            }
        }

        /// <summary>
        /// Recognizes only b, i, u, sup, sub and span by name. Formatting flags are set on an
        /// opening tag and cleared on a closing one with no nesting count, so in
        /// &lt;b&gt;&lt;b&gt;x&lt;/b&gt;y the y is not bold.
        /// </summary>
        public static Segment ConvertHtml2Segment(string html, IList<InlineTag> tags)
        {
            SegmentBuilder res = new SegmentBuilder();

            StringBuilder sbtext = new StringBuilder();

            bool currentIsBold = false;
            bool currentIsItalic = false;
            bool currentIsUnderline = false;
            bool currentIsSuper = false;
            bool currentIsSub = false;

            for (int i = 0; i < html.Length; i++)
            {
                char ch = html[i];
                if (ch == '<')
                {
                    //next tag found...

                    //first: flush accumulated text
                    res.AppendString(System.Net.WebUtility.HtmlDecode(sbtext.ToString()),
                        currentIsBold, currentIsItalic, currentIsUnderline, currentIsSuper, currentIsSub);
                    // Text is decoded only at flush time, so an entity such as &amp; is decoded as
                    // a whole.
                    sbtext.Clear();

                    //now: find appropriate tag
                    var tagStart = i + 1;
                    var tagEnd = html.IndexOf('>', tagStart);
                    // With no closing '>', the rest of the HTML is appended undecoded, starting
                    // with the four characters &lt; in place of '<', and scanning stops.
                    if (tagEnd == -1)
                    {
                        //not found. flush as-is and hope for the best
                        var remaining = "&lt;" + html.Substring(i + 1);
                        res.AppendString(remaining, currentIsBold, currentIsItalic, currentIsUnderline, currentIsSuper, currentIsSub);
                        break;
                    }
                    var tag = html.Substring(i + 1, tagEnd - tagStart);
                    var opening = tag[0] != '/';
                    if (!opening)
                    {
                        tag = tag.Substring(1);
                    }

                    // The name is the first space-separated part. The span attribute is read from
                    // the second part only.
                    var tagElems = tag.Split(' ');
                    var singleTag = tagElems[0];

                    // the structural tag case shouldn't appear anymore since the treatment of
                    // these tags was eliminated for html
                    switch (singleTag)
                    {
                        case BoldTagName:
                            currentIsBold = opening;
                            break;
                        case ItalicTagName:
                            currentIsItalic = opening;
                            break;
                        case UnderlineTagName:
                            currentIsUnderline = opening;
                            break;
                        case SupTagName:
                            currentIsSuper = opening;
                            break;
                        case SubTagName:
                            currentIsSub = opening;
                            break;

                        // A closing span carries nothing to restore, because the span's content is
                        // only the placeholder.
                        case MQTagName:
                            if (!opening)
                            {
                                break;
                            }

                            var specName = tagElems[1];

                            if (specName.StartsWith("data-mqitag=\""))
                            {
                                // Example: for data-mqitag="3", the part has length 15 and the
                                // prefix has length 13, so Substring(13, 1) gives "3" and tags[3]
                                // is appended.
                                var msn = int.Parse(specName.Substring("data-mqitag=\"".Length,
                                    tagElems[1].Length - "data-mqitag=\"".Length - 1));
                                res.AppendInlineTag(tags[msn]);
                            }
                            else if (specName.StartsWith("data-mqstag"))
                            {
                                // A structural tag that was in the initial Html has been removed when 
                                // the Wysiwyg editor was open; append new 
                                res.AppendStructuralTag();
                            }

                            break;
                        default:
                            // The unknown tag is dropped, but any text between it and its closing
                            // tag is still kept.
                            Bridarix.Utils.Log.WriteWarning("Invalid html tag found during HTML -> Segment conversion: " + tag);
                            break;
                    }

                    //skip all that we just read
                    i = tagEnd;
                    // Setting i to tagEnd lets the loop's increment move past the '>'.
                    continue;
                }
                else if (ch == TagPlaceholder)
                {
                    //ignore
                    continue;
                }
                // Ordinary characters build up here until the next tag or the end of the HTML.
                sbtext.Append(ch);
            }
            //finally: flush out all remainng text
            res.AppendString(System.Net.WebUtility.HtmlDecode(sbtext.ToString()), currentIsBold, currentIsItalic, currentIsUnderline, currentIsSuper, currentIsSub);

            return res.ToSegment();
        }

    }
}
