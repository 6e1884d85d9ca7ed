/*
 * Builds an HTML preview of how regex-based text conversion splits input into paragraphs and
 * parts, sending all markup through a write delegate supplied by the caller. Calls are expected in
 * this order: WriteHtmlHead, then for each paragraph ParagraphGroupsRead with the rule's group
 * positions, PreviewPartRead for each part and ParagraphReadEnded to flush it, and finally
 * WriteHtmlTail. Parts are buffered in one paragraph string. Position#length keys record each
 * part's type and the sub-ranges that hold raw text, so raw text is HTML-escaped at flush time
 * while span tags inserted for context and comment groups are left as they are. Trailing tabs cut
 * from one paragraph are carried over and prepended to the next, and the CSS and the warning
 * listener live in static fields shared by all instances.
 */
namespace RentaZo.DocConverters.RegexText;

using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

// Summary:
//     Provides methods to generate Preview.
//
// Remarks:
//     This class is in internal use relates to regex text converter.
internal class RegexTextConverterPreviewHelper
{
    #region fields

    /// <summary>
    /// Cached CSS text, loaded on the first GetCss call and shared by every instance and by the
    /// static builders.
    /// </summary>
    private static string css;
    /// <summary>
    /// Static, so the listener passed to the four-argument constructor replaces any earlier one for
    /// all instances, while the pretty print constructor leaves it unchanged; only
    /// EscapeAndReplaceElements uses it, to warn about out-of-order ranges.
    /// </summary>
    private static IProgressContext progressListener;

    internal delegate void WriteContentDelegate(string content);

    internal delegate void ClearContentDelegate();

    private WriteContentDelegate writeContent;
    internal ClearContentDelegate ClearContent;

    /// <summary>
    /// Output of the paragraph being built, holding each part's text including any inserted span
    /// tags; flushed and emptied by ParagraphReadEnded.
    /// </summary>
    private string paragraph = string.Empty;

    /// <summary>
    /// Tabs cut from the end of a paragraph's last part by removeEndingTabsAndNewlines; they are
    /// prepended to the next paragraph's first part or to the next skipped paragraph.
    /// </summary>
    private string beginigTabs = string.Empty;

    private RegexTextFilterConfiguration config;

    /// <summary>
    /// Group positions "position#length" relative to the paragraph start; the list passed to
    /// ParagraphGroupsRead is held by reference and consumed from its front as parts are read.
    /// </summary>
    private List<string> groupInfos = [];

    /// <summary>
    /// Indexes of groups referenced by a content group's Context or Comment, rebased so the
    /// smallest across both lists is 0; Contains(0) then tells whether groupInfos[0] gets a context
    /// span, a comment span, or both.
    /// </summary>
    private List<int> contextGroupInfoIndexes = [];
    private List<int> commentGroupInfoIndexes = [];

    private bool insideTheParagraph;

    /// <summary>
    /// Sum of the raw lengths of parts read since ParagraphGroupsRead, used to turn
    /// paragraph-relative group positions into positions within the current part.
    /// </summary>
    private int paragraphPartOffset;
    /// <summary>
    /// True only when built by the three-argument constructor; then imported content is written as
    /// text rather than as LAB placeholders.
    /// </summary>
    private bool prettyPrintMode;

    /// <summary>
    /// Maps "start#length" within paragraph to each part's type; keys must be unique within a
    /// paragraph, since Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<string, RegexTextConverter.PartType> paragraphPartPositions =
        new();

    /// <summary>
    /// For each part key, ranges "position#length" relative to that part's own text that hold raw
    /// input to escape; text outside them is markup and is written unchanged.
    /// </summary>
    private Dictionary<string, List<string>> paragraphPartEscapeRanges = new();

    /// <summary>
    /// Queue of "index#length" entries consumed in order by ParagraphReadEnded outside pretty print
    /// mode; it is not reset between paragraphs, so unused entries carry over.
    /// </summary>
    private List<string> segPartIndexesAndLengths = [];

    #endregion

    #region methods

    // Summary:
    //     Gets an empty pretty print.
    //
    // Returns:
    //     The pretty print as a string.
    internal static string GetEmptyPrettyPrint()
    {
        // Matches what WriteHtmlHead followed by WriteHtmlTail writes, except that no line break
        // follows the html tag, giving a complete page with an empty table.
        StringBuilder b = new();
        _ = b.Append(
            "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");
        _ = b.Append("<html>");
        _ = b.Append("<head>\r\n<style type=\"text/css\">\r\n<!--\r\n");
        _ = b.Append(GetCss());
        _ = b.Append("\r\n-->\r\n</style>\r\n");
        _ = b.Append("</head>\r\n<body>\r\n");
        _ = b.Append("<table style='width: 100%'>");
        _ = b.Append("</table>");
        _ = b.Append("</body>\r\n");
        _ = b.Append("</html>");
        return b.ToString();
    }

    // Summary:
    //     Creates a RegexTextConverterPreviewHelper object.
    //
    // Parameters:
    //   config:
    //     the regex text filter configuration
    //
    //   writeContent:
    //     WriteContentDelegate
    //
    //   clearContent:
    //     ClearContentDelegate
    //
    //   progressListener:
    //     IProgressContext
    internal static RegexTextConverterPreviewHelper CreatePreviewHelper(
        RegexTextFilterConfiguration config,
        WriteContentDelegate writeContent,
        ClearContentDelegate clearContent,
        IProgressContext progressListener)
    {
        // Uses the constructor that stores the progress listener and leaves prettyPrintMode false,
        // so imported content is rendered as LAB placeholders.
        return new RegexTextConverterPreviewHelper(config, writeContent, clearContent,
            progressListener);
    }

    // Summary:
    //     Creates a RegexTextConverterPreviewHelper object.
    //
    // Parameters:
    //   config:
    //     the regex text filter configuration
    //
    //   writeContent:
    //     WriteContentDelegate
    //
    //   clearContent:
    //     ClearContentDelegate
    internal static RegexTextConverterPreviewHelper CreatePreviewHelper(
        RegexTextFilterConfiguration config,
        WriteContentDelegate writeContent,
        ClearContentDelegate clearContent)
    {
        // Uses the constructor that turns on pretty print mode and does not touch the static
        // listener.
        return new RegexTextConverterPreviewHelper(config, writeContent, clearContent);
    }

    // Summary:
    //     Initializes a new instance of the RegexTextConverterPreviewHelper class in
    //     pretty print mode.
    //
    // Parameters:
    //   config:
    //     the regex text filter configuration
    //
    //   writeContent:
    //     WriteContentDelegate
    //
    //   clearContent:
    //     ClearContentDelegate
    private RegexTextConverterPreviewHelper(RegexTextFilterConfiguration config,
        WriteContentDelegate writeContent,
        ClearContentDelegate clearContent)
    {
        this.config = config;
        this.writeContent = writeContent;
        ClearContent = clearContent;
        // Only this constructor sets the flag; the other leaves it false.
        prettyPrintMode = true;
    }

    // Summary:
    //     Initializes a new instance of the RegexTextConverterPreviewHelper class.
    //
    // Parameters:
    //   config:
    //     the regex text filter configuration
    //
    //   writeContent:
    //     WriteContentDelegate
    //
    //   clearContent:
    //     ClearContentDelegate
    private RegexTextConverterPreviewHelper(RegexTextFilterConfiguration config,
        WriteContentDelegate writeContent,
        ClearContentDelegate clearContent, IProgressContext _progressListener)
    {
        this.config = config;
        this.writeContent = writeContent;
        ClearContent = clearContent;
        // Assigns the static field, which affects every instance.
        progressListener = _progressListener;
    }

    // Summary:
    //     Write the head of the html.
    internal void WriteHtmlHead()
    {
        // The table opened at the end is where every paragraph div goes; WriteHtmlTail must follow
        // to close it.
        writeContent.Invoke(
            "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n");

        writeContent.Invoke("<html>\r\n");
        writeContent.Invoke("<head>\r\n<style type=\"text/css\">\r\n<!--\r\n");
        writeContent.Invoke(GetCss());
        writeContent.Invoke("\r\n-->\r\n</style>\r\n");
        writeContent.Invoke("</head>\r\n<body>\r\n");
        writeContent.Invoke("<table style='width: 100%'>");
    }

    // Summary:
    //     Write the tail of the html.
    internal void WriteHtmlTail()
    {
        // Closes the elements opened by WriteHtmlHead, in reverse order.
        writeContent.Invoke("</table>");
        writeContent.Invoke("</body>\r\n");
        writeContent.Invoke("</html>");
    }

    // Summary:
    //     Reads information about a certain paragraph that is about to be read.
    //
    // Parameters:
    //   matchingParagraphRuleIndex:
    //     the index of the paragraph rule which is currently read
    //
    //   groupInfos:
    //     list of group infos in the format "position#length" where position means the group
    //     start position and length means the length of the group
    //
    // Remarks:
    //     Must be called before the content of the corresponding paragraph is read.
    internal void ParagraphGroupsRead(int matchingParagraphRuleIndex,
        List<string> groupInfos)
    {
        // Resets per-paragraph group state only; paragraph and paragraphPartPositions are left as
        // they are.
        contextGroupInfoIndexes = [];
        commentGroupInfoIndexes = [];

        paragraphPartOffset = 0;

        paragraphPartEscapeRanges = new Dictionary<string, List<string>>();

        // Held by reference, so the removals below and the consumption in PreviewPartRead shrink
        // the caller's list.
        this.groupInfos = groupInfos;

        // Each group index i is checked against the $N references in every content group's Context
        // and Comment, where N is i+1 because references are one-based.
        foreach (ContentGroup cg in config.ParagraphSettings.Rules[matchingParagraphRuleIndex]
                     .ContentGroups)
        {
            for (int i = groupInfos.Count - 1; i >= 0; i--)
            {
                if (!string.IsNullOrEmpty(cg.Context))
                {
                    // Turning "\$" into "\$_" puts an underscore between an escaped dollar and its
                    // digits, so the pattern no longer matches it: "$2 \$3" yields only the
                    // reference 2.
                    string context =
                        cg.Context.Replace("\\$", "\\$_");
                    Regex reg = new("\\$(\\d+)");
                    foreach (Match m in reg.Matches(context))
                    {
                        string number = m.Groups[1].Value;
                        // Compared as strings, so "$01" does not match group 1.
                        if (number.Equals((i + 1).ToString()))
                        {
                            // Keeps an index from being added twice when several content groups
                            // reference the same group.
                            if (contextGroupInfoIndexes.Contains(i))
                            {
                                break;
                            }

                            contextGroupInfoIndexes.Add(i);
                            break;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(cg.Comment))
                {
                    string comment = cg.Comment.Replace("\\$", "\\$_");
                    Regex reg = new("\\$(\\d+)");
                    foreach (Match m in reg.Matches(comment))
                    {
                        string number = m.Groups[1].Value;
                        if (number.Equals((i + 1).ToString()))
                        {
                            if (commentGroupInfoIndexes.Contains(i))
                            {
                                break;
                            }

                            commentGroupInfoIndexes.Add(i);
                            break;
                        }
                    }
                }
            }
        }

        // Drops groups that no Context or Comment refers to; walking backward keeps the positions
        // still to be checked valid while removing.
        for (int i = groupInfos.Count - 1; i >= 0; i--)
        {
            if (!contextGroupInfoIndexes.Contains(i) &&
                !commentGroupInfoIndexes.Contains(i))
            {
                groupInfos.RemoveAt(i);
            }
        }

        contextGroupInfoIndexes.Sort();
        commentGroupInfoIndexes.Sort();

        // Rebases both lists so the lowest referenced index becomes 0, which is the first entry
        // left in groupInfos; with both lists empty nothing changes.
        updateContextAndCommentGroupInfoIndexes();
    }

    // Summary:
    //     Reads information about a certain content part as parts of the content are processed.
    //
    // Parameters:
    //   part:
    //     the certain part
    //
    //   type:
    //     the type of the part
    //
    // Remarks:
    //     Must be called when parts of the content are processed.
    internal void PreviewPartRead(string part, RegexTextConverter.PartType type)
    {
        // A skipped paragraph is written at once as its own div, outside the buffered paragraph,
        // and leaves paragraph state untouched apart from the pending tabs.
        if (type == RegexTextConverter.PartType.NotImportedParagraph)
        {
            part = beginigTabs + part;
            beginigTabs = string.Empty;
            // Any tabs at the end are moved into beginigTabs for the next paragraph.
            part = removeEndingTabsAndNewlines(part);
            writeContent("<div class='skipped-paragraph'>");
            writeContent(EscapeAndReplaceElements(part));
            writeContent("</div>");
            return;
        }

        string text = string.Empty;

        // Positions in text, the output being built, that hold raw input to escape at flush time.
        List<string> ranges = [];

        if (type == RegexTextConverter.PartType.NotImportedContent)
        {
            if (groupInfos.Count > 0)
            {
                // Text from position 0 up to the first group's start is recorded as one escape
                // range.
                int start =
                    int.Parse(groupInfos[0].Split('#')[0]) -
                    paragraphPartOffset;
                if (start > 0 && start <= part.Length)
                {
                    ranges.Add($"{0}#{start}");
                }

                int index = 0;
                while (groupInfos.Count > 0)
                {
                    string[] gi = groupInfos[0].Split('#');
                    int startPos = int.Parse(gi[0]) - paragraphPartOffset;
                    int length = int.Parse(gi[1]);

                    // A group running past the end of this part stops the loop; the rest of the
                    // part is appended as an escape range and the group stays queued for the next
                    // part.
                    if (startPos + length > part.Length)
                    {
                        if (index == part.Length)
                        {
                            break;
                        }

                        ranges.Add($"{text.Length}#{part.Length - index}");
                        text = text + part.Substring(index);
                        break;
                    }

                    text = text + part.Substring(index, startPos - index);

                    if (contextGroupInfoIndexes.Contains(0))
                    {
                        text = text + "<span class='context'>";
                    }

                    if (commentGroupInfoIndexes.Contains(0))
                    {
                        text = text + "<span class='comment'>";
                    }

                    // With part "ab123cd", offset 0 and one context group "2#3", the ranges become
                    // 0#2, then 24#3 for "123" after the 22-character span tag, then 34#2 for "cd"
                    // after the closing tag.
                    ranges.Add($"{text.Length}#{length}");
                    text = text + part.Substring(startPos, length);

                    if (contextGroupInfoIndexes.Contains(0))
                    {
                        text = text + "</span>";
                    }

                    if (commentGroupInfoIndexes.Contains(0))
                    {
                        text = text + "</span>";
                    }

                    index = startPos + length;

                    // The consumed group is dropped from the front and the lists rebased, so the
                    // next referenced group is tested as index 0.
                    groupInfos.RemoveAt(0);
                    contextGroupInfoIndexes.Remove(0);
                    commentGroupInfoIndexes.Remove(0);
                    updateContextAndCommentGroupInfoIndexes();

                    // After the last group the tail of the part is appended as an escape range.
                    if (groupInfos.Count == 0 && index != part.Length)
                    {
                        ranges.Add($"{text.Length}#{part.Length - index}");
                        text = text + part.Substring(index);
                    }
                }
            }
            else
            {
                // No range is recorded, and an empty range list later makes the whole part
                // escaped.
                text = part;
            }
        }
        else
        {
            // Parts of other types are never split at group boundaries; they are wrapped whole
            // only when the front group is referenced and has already begun.
            if (contextGroupInfoIndexes.Contains(0) ||
                commentGroupInfoIndexes.Contains(0))
            {
                string[] gi = groupInfos[0].Split('#');
                int startPos = int.Parse(gi[0]) - paragraphPartOffset;
                int length = int.Parse(gi[1]);

                // startPos is at most 0 when the group began at this part's first character or in
                // an earlier part.
                if (startPos <= 0)
                {
                    if (contextGroupInfoIndexes.Contains(0))
                    {
                        text = text + "<span class='context'>";
                    }

                    if (commentGroupInfoIndexes.Contains(0))
                    {
                        text = text + "<span class='comment'>";
                    }

                    ranges.Add($"{text.Length}#{part.Length}");
                    text = text + part;

                    if (contextGroupInfoIndexes.Contains(0))
                    {
                        text = text + "</span>";
                    }

                    if (commentGroupInfoIndexes.Contains(0))
                    {
                        text = text + "</span>";
                    }

                    // The offset terms cancel, so this tests whether the group ends exactly at
                    // this part's end: a group of length 9 starting a 4-character part is kept
                    // (0+9≠4), and the next 5-character part, with startPos -4, consumes it
                    // (-4+9=5).
                    if (paragraphPartOffset + startPos + length ==
                        paragraphPartOffset + part.Length)
                    {
                        groupInfos.RemoveAt(0);
                        contextGroupInfoIndexes.Remove(0);
                        commentGroupInfoIndexes.Remove(0);
                        updateContextAndCommentGroupInfoIndexes();
                    }
                }
                else
                {
                    ranges.Add($"{text.Length}#{part.Length}");
                    text = part;
                }
            }
            else
            {
                ranges.Add($"{text.Length}#{part.Length}");
                text = part;
            }
        }

        // Raw length, without inserted tags, because group positions refer to the input text.
        paragraphPartOffset += part.Length;

        part = text;

        // The first part of a paragraph also takes the tabs carried over from the previous
        // paragraph, and its key starts at 0 so that it covers those tabs.
        if (!insideTheParagraph)
        {
            paragraph += beginigTabs;
            beginigTabs = string.Empty;
            paragraphPartPositions.Add($"{0}#{paragraph.Length + part.Length}", type);
            paragraphPartEscapeRanges.Add($"{0}#{paragraph.Length + part.Length}", ranges);
            insideTheParagraph = true;
        }
        else
        {
            // Later parts are keyed by where their text starts in paragraph.
            paragraphPartPositions.Add($"{paragraph.Length}#{part.Length}", type);
            paragraphPartEscapeRanges.Add($"{paragraph.Length}#{part.Length}",
                ranges);
        }

        paragraph += part;
    }

    // Summary:
    //     Indicates the read of the paragraph has ended.
    //
    // Remarks:
    //     Must be called when paragraph has really ended and will be written to outputfile.
    internal void ParagraphReadEnded()
    {
        if (insideTheParagraph)
        {
            // A paragraph of whitespace only is not written, but its state is still reset below;
            // inserted span tags count as non-whitespace.
            bool empty = true;
            string tempParagraph = paragraph;
            foreach (char a in tempParagraph)
            {
                if (char.IsWhiteSpace(a))
                {
                    continue;
                }

                empty = false;
                break;
            }

            if (!empty)
            {
                writeContent("<div class='paragraph'>");
                foreach (KeyValuePair<string, RegexTextConverter.PartType> pair in paragraphPartPositions)
                {
                    string[] indexAndLength = pair.Key.Split('#');
                    int p = int.Parse(indexAndLength[0]);
                    int pl = int.Parse(indexAndLength[1]);
                    string text = paragraph.Substring(p, pl);
                    // Only the last part is trimmed, which may also set beginigTabs for the next
                    // paragraph; a range starting inside the shortened text but running past its
                    // end is cut to fit in EscapeAndReplaceElements.
                    if (p + pl == paragraph.Length)
                    {
                        text = removeEndingTabsAndNewlines(text);
                    }

                    // This call empties the part's range list.
                    text = EscapeAndReplaceElements(text,
                        paragraphPartEscapeRanges[pair.Key]);

                    // Any part type without a case here writes nothing.
                    switch (pair.Value)
                    {
                        case RegexTextConverter.PartType.NotImportedContent:
                            writeContent("<span class='not-imported-content'>" + text +
                                         "</span>");
                            break;
                        case RegexTextConverter.PartType.ExcludedContent:
                            writeContent("<span class='excluded-content'>" + text +
                                         "</span>");
                            break;
                        case RegexTextConverter.PartType.ImportedContent:
                            if (prettyPrintMode)
                            {
                                writeContent("<span class='imported-content'>" + text +
                                             "</span>");
                            }
                            else
                            {
                                // The part's text is not written; queued segment parts are written
                                // as LAB placeholders while their summed lengths fit in pl, so
                                // with pl 10 and entries 0#4, 1#6, 2#5, LAB0 and LAB1 are written
                                // and 2#5 waits for a later part.
                                int index = 0;
                                while (segPartIndexesAndLengths.Count > 0)
                                {
                                    string[] indexes =
                                        segPartIndexesAndLengths[0].Split('#');
                                    int segPartLength = int.Parse(indexes[1]);

                                    if (index + segPartLength > pl)
                                    {
                                        break;
                                    }

                                    writeContent("<span class='imported-content'>" +
                                                 "<span data-labIdx=\"" + indexes[0] +
                                                 "\">" + "LAB" + indexes[0] +
                                                 "</span></span>");
                                    segPartIndexesAndLengths.RemoveAt(0);
                                    index += segPartLength;
                                }
                            }

                            break;
                    }
                }

                writeContent("</div>");
            }

            // Runs even for an empty paragraph; beginigTabs and segPartIndexesAndLengths are kept
            // for what follows.
            insideTheParagraph = false;
            paragraph = string.Empty;
            paragraphPartPositions =
                new Dictionary<string, RegexTextConverter.PartType>();
            paragraphPartEscapeRanges = new Dictionary<string, List<string>>();
        }
    }

    // Summary:
    //     Add segment part index and length to be used in pretty print.
    //
    // Parameters:
    //   segPartIndex:
    //     The index of the part in the segment content
    //
    //   segPartLength:
    //     The length of the part in the segment content
    internal void AddSegPartIndexAndLength(int segPartIndex, int segPartLength)
    {
        // Stored as a string and parsed back when consumed.
        segPartIndexesAndLengths.Add($"{segPartIndex}#{segPartLength}");
    }

    // Summary:
    //     Remove tabs and newlines from the end of the part.
    //
    // Parameters:
    //   part:
    //     The part to be changed
    //
    // Returns:
    //     The changed part
    private string removeEndingTabsAndNewlines(string part)
    {
        // With a custom regex separator the part is returned unchanged and no tabs are carried
        // over.
        if (config.GeneralSettings.ParagraphSeparator.SeparatorType ==
            ParagraphSeparator.ParagraphSeparatorType.CustomRegex)
        {
            return part;
        }

        // In .NET, $ also matches before a final \n, so "x\t\t\n" gives beginigTabs "\t\t" and
        // Remove drops both the tabs and the newline; tabs before a trailing "\r\n" are not
        // matched, so "x\t\r\n" ends as "x\t".
        Regex reg = new("(\t+)$");
        Match m = reg.Match(part);
        if (m.Success)
        {
            // Replaces any tabs held from before rather than adding to them.
            beginigTabs = part.Substring(m.Index, m.Length);
            part = part.Remove(m.Index);
        }

        // Removes every trailing "\r\n" pair; a lone trailing "\r" or "\n" stays.
        while (part.EndsWith("\r\n"))
        {
            if (part.EndsWith("\r\n"))
            {
                part = part.Remove(part.Length - 2);
            }
            else
            {
                part = part.Remove(part.Length - 1);
            }
        }

        return part;
    }

    // Summary:
    //     Updates the context and comment group info indexes with the beginning index of
    //     the lists.
    private void updateContextAndCommentGroupInfoIndexes()
    {
        // Subtracting the smallest index over both lists keeps their spacing and makes the next
        // group to handle index 0; with both lists empty the loops never read indexes[0].
        List<int> indexes = [];
        indexes.AddRange(contextGroupInfoIndexes);
        indexes.AddRange(commentGroupInfoIndexes);
        indexes.Sort();
        for (int i = 0; i < contextGroupInfoIndexes.Count; i++)
        {
            contextGroupInfoIndexes[i] -= indexes[0];
        }

        for (int i = 0; i < commentGroupInfoIndexes.Count; i++)
        {
            commentGroupInfoIndexes[i] -= indexes[0];
        }
    }

    // Summary:
    //     Replaces elements of text.
    //
    // Parameters:
    //   text:
    //     Text to be replaced
    //
    // Returns:
    //     The replaced text
    internal static string EscapeAndReplaceElements(string text)
    {
        // Ampersands go first so that the entities added below are not escaped again.
        text = text.Replace("&", "&amp;");
        text = text.Replace("<", "&lt;");
        text = text.Replace(">", "&gt;");
        text = text.Replace("\"", "&quot;");
        text = text.Replace("'", "'");
        // CRLF is replaced before a lone CR or LF so that a pair gives a single break.
        text = text.Replace("\r\n", "<br/>");
        text = text.Replace("\r", "<br/>");
        text = text.Replace("\n", "<br/>");
        // Tabs become three non-breaking spaces before spaces are replaced, and those entities
        // contain no spaces, so they are not changed again.
        text = text.Replace("\t", "&nbsp;&nbsp;&nbsp;");
        text = text.Replace(" ", "&nbsp;");

        return text;
    }

    // Summary:
    //     Escapes text from specified ranges.
    //
    // Parameters:
    //   text:
    //     the text to be escaped
    //
    //   escapeRanges:
    //     the ranges in format "position#length"
    //
    // Returns:
    //     The modified text
    internal static string EscapeAndReplaceElements(string text,
        List<string> escapeRanges)
    {
        // Without ranges the whole text is escaped.
        if (escapeRanges == null || escapeRanges.Count == 0)
        {
            return EscapeAndReplaceElements(text);
        }

        // Duplicates are removed in place, and the loop below then empties the caller's list.
        List<string> temp = new(escapeRanges);
        escapeRanges.Clear();
        escapeRanges.AddRange(temp.Distinct());

        string result = string.Empty;
        int index = 0;
        while (escapeRanges.Count > 0)
        {
            string[] escapeRange = escapeRanges[0].Split('#');
            int pos = int.Parse(escapeRange[0]);
            int length = int.Parse(escapeRange[1]);

            // A range starting before the end of the previous one is reported, and processing
            // continues.
            if (progressListener != null && index > pos)
            {
                progressListener.LogWarningLocalized(
                    ExceptionMessageSources.DefaultErrorMessages,
                    "RegexTextFilter.Preview.EscapeRangesMessedUp");
            }

            // Text between ranges is copied unescaped, which is how inserted span tags pass
            // through; a negative gap copies nothing, and the count is capped at what is left of
            // the text.
            result = result +
                     text.Substring(index,
                         Math.Min(pos - index >= 0 ? pos - index : 0,
                             text.Length - index));
            result = result +
                     EscapeAndReplaceElements(text.Substring(pos,
                         Math.Min(length, text.Length - pos)));

            // index moves to the range end even when the range ran past the text, and then the
            // tail check below copies nothing.
            index = pos + length;
            escapeRanges.RemoveAt(0);
        }

        // Text after the last range is copied unescaped.
        if (index < text.Length)
        {
            result = result + text.Substring(index);
        }

        return result;
    }

    // Summary:
    //     Gets the css.
    //
    // Returns:
    //     The css as a string.
    internal static string GetCss()
    {
        if (css == null)
        {
            // Read once; later calls return the cached string.
            Assembly assembly = Assembly.GetExecutingAssembly();
            using Stream s =
                assembly.GetManifestResourceStream(
                    "RentaZo.DocConverters.RegexText.Preview.css");
            using StreamReader sr = new(s);
            css = sr.ReadToEnd();
        }

        return css;
    }

    /// <summary>
    /// Empties the buffered paragraph and the carried-over tabs without writing anything; group
    /// state, the part offset and the segment queue are kept.
    /// </summary>
    internal void ClearParagraphRelatedFields()
    {
        insideTheParagraph = false;
        paragraph = string.Empty;
        beginigTabs = string.Empty;
        paragraphPartPositions =
            new Dictionary<string, RegexTextConverter.PartType>();
        paragraphPartEscapeRanges = new Dictionary<string, List<string>>();
    }

    /// <summary>
    /// Only clears the flag, so the next PreviewPartRead keys its part from 0 over the text already
    /// buffered plus its own, and also prepends any carried-over tabs.
    /// </summary>
    internal void ClearInsideTheParagraph()
    {
        insideTheParagraph = false;
    }

    #endregion
}
