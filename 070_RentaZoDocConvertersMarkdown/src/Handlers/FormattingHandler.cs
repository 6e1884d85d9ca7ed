/*
 * Translates Markdown emphasis in both directions between Markdig inline nodes and the framework's
 * section text. On import, a node's delimiter character and count set flags on a shared
 * FormattingInformation. Depending on the mode, those flags become either per-character bold,
 * italic, superscript and subscript flags or open and close inline tags. Strikethrough, highlight
 * and unrecognised delimiters are always carried as tags. On export, Export walks the section
 * characters once and opens or closes delimiters whenever a character's flags differ from the
 * running state in FormattingExportData, turning inline tags into text and handing links to
 * LinkInlineHandler. Opening delimiters record their output position so that a later closing
 * delimiter that does not match can rewrite them.
 */
using Markdig.Helpers;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal static class FormattingHandler
    {
        /// <summary>
        /// The four delimiters of an mq:mdbasicfmt tag that take part in bold and italic matching;
        /// a two-character entry means bold and a one-character entry means italic.
        /// </summary>
        private static readonly List<string> BoldAndItalicFormattings = new List<string>(4) { "**", "__", "*", "_" };

        /// <summary>
        /// Sets the flags for the node on formattingInformation, then appends opening tags. Basic
        /// formats get tags only in inline mode, while extra formats get tags in both modes. The
        /// returned FormattingType is None for everything except asterisk and underscore emphasis.
        /// </summary>
        public static FormattingType Import(EmphasisInline emphasisInline, SectionText sectionText, FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag, PreviewCreator previewCreator)
        {
            var result = ProcessDelimiterChar(emphasisInline, formattingInformation);

            if (interpretFormattingAsInlineTag)
            {
                AppendBasicFormattingsAsInlineTags(sectionText, previewCreator, SectionTag.Types.Open, formattingInformation);
            }

            // Strikethrough, highlight and other delimiters have no per-character flag, so they
            // are written as tags even when basic formatting is carried on characters.
            AppendExtraFormattingToSectionTextAsInlineTags(sectionText, previewCreator, SectionTag.Types.Open, formattingInformation);

            return result;
        }

        /// <summary>
        /// Only sets flags and never clears them, so flags from earlier calls on the same object
        /// stay set.
        /// </summary>
        private static FormattingType ProcessDelimiterChar(EmphasisInline emphasisInline, FormattingInformation formattingInformation)
        {
            switch (emphasisInline.DelimiterChar)
            {
                case '*':
                    // A count of 1 means italic; any other count, such as 2 or 3, is treated as
                    // bold.
                    if (emphasisInline.DelimiterCount == 1)
                    {
                        formattingInformation.IsItalic = true;
                        return FormattingType.SingleAsterisk;
                    }

                    formattingInformation.IsBold = true;
                    return FormattingType.DoubleAsterisk;
                // Underscores follow the same count rule but set the underline-style variants, so
                // export can tell they came from '_'.
                case '_':
                    if (emphasisInline.DelimiterCount == 1)
                    {
                        formattingInformation.IsItalicWithUnderline = true;
                        return FormattingType.SingleUnderline;
                    }

                    formattingInformation.IsBoldWithUnderline = true;
                    return FormattingType.DoubleUnderline;
                // A single '~' is subscript and any other count is strikethrough; neither case
                // returns a FormattingType.
                case '~':
                    if (emphasisInline.DelimiterCount == 1)
                    {
                        formattingInformation.IsSubscript = true;
                    }
                    else
                    {
                        formattingInformation.IsStrikethrough = true;
                    }

                    break;
                // Superscript is set whatever the delimiter count.
                case '^':
                    formattingInformation.IsSuperscript = true;
                    break;
                case '=':
                    formattingInformation.IsHighlighted = true;
                    break;
                default:
                    formattingInformation.IsOtherFormatting = true;
                    // Rebuilds the literal delimiter run so it can be written back as it was; for
                    // example, '+' with count 2 gives "++".
                    formattingInformation.DelimiterCharForOtherFormatting = new string(Enumerable.Repeat(emphasisInline.DelimiterChar, emphasisInline.DelimiterCount).ToArray());
                    break;
            }

            return FormattingType.None;
        }

        /// <summary>
        /// Builds the Markdown text for a list of section characters in one forward pass. It
        /// returns the text, whether any underlined character was met in basic mode, and the
        /// soft-break count. In inline mode, formatting comes only from mdbasicfmt tags; otherwise
        /// it comes from the per-character flags.
        /// </summary>
        public static FormattingExportResult Export(IList<SectionChar> chars, NumberOfFormattingsUsed numberOfFormattingsUsed, bool interpretFormattingAsInlineTag, EscapeOptions escapeOptions = EscapeOptions.FineTunedEscape, string quoteBlockChars = "")
        {
            // Counts mq:ch tags whose isHard attribute is "false", that is, soft line breaks.
            var offsetBecauseOfNewlines = 0;
            var result = new StringBuilder();
            // Running open or closed state of bold, italic, superscript and subscript, plus where
            // each open delimiter was written; shared by every helper for the whole pass.
            var markdownFormattingExportData = new FormattingExportData();
            var formattingToUseAtExport = new FormattingToUseAtExport(numberOfFormattingsUsed);
            var isUnderlineValuePresent = false;
            // Set by a helper that already wrote the current character while closing a run at the
            // last position, so that the character is not written twice.
            var wasLastCharWritten = false;
            var linkInlineExportInfo = new LinkInlineExportInfo();

            for (var i = 0; i < chars.Count; i++)
            {
                var ch = chars[i];
                if (ch.ITag != null)
                {
                    // In basic mode, the tag position also goes through the formatting logic, so
                    // an open bold or italic run is opened or closed around the tag according to
                    // the tag entry's own flags.
                    if (!interpretFormattingAsInlineTag)
                    {
                        HandleFormattedText(chars, i, result, markdownFormattingExportData, formattingToUseAtExport, ref wasLastCharWritten, escapeOptions);
                    }

                    // A fresh context per tag; HandleInlineTag fills it only for mq:mdlink tags.
                    var linkContext = new LinkContext();
                    var value = HandleInlineTag(chars, ch.ITag, i, result, markdownFormattingExportData, linkContext, out var numberOfNewlineOffset);
                    offsetBecauseOfNewlines += numberOfNewlineOffset;

                    var wasExportHandledAsLinkInlineTag = LinkInlineHandler.ExportInlineTagsTakingLinksIntoAccount(result, ch, value, linkInlineExportInfo,
                                                                                                                   linkContext, interpretFormattingAsInlineTag,
                                                                                                                   markdownFormattingExportData, formattingToUseAtExport, ref wasLastCharWritten, escapeOptions);
                    if (!wasExportHandledAsLinkInlineTag)
                    {
                        // Inline HTML in basic mode is re-emitted character by character with the
                        // tag entry's formatting flags and with unescaping turned off.
                        if (ch.ITag.Name == "mq:mdhtml" &&
                            !interpretFormattingAsInlineTag)
                        {
                            wasLastCharWritten = AppendFormattedValueToResult(ch, value, result, markdownFormattingExportData, formattingToUseAtExport, false, wasLastCharWritten, EscapeOptions.DoNotUnescape);
                        }
                        else
                        {
                            result.Append(value);

                            // After a newline marker inside a quote block, the quote prefix is
                            // repeated so the next line stays in the quote.
                            if (value != null && MarkdownConstants.NewlineMarkers.Contains(value) && !string.IsNullOrEmpty(quoteBlockChars))
                            {
                                result.Append(quoteBlockChars);
                            }

                            if (ch.ITag.Name == "mq:ch")
                            {
                                // HandleInlineTag already put preextra in front of the value;
                                // postextra is written after it.
                                var postextra = ch.ITag.Attributes.Find(att => att.Name == "postextra");
                                result.Append(postextra?.Value);
                            }
                        }
                    }
                }
                else if (!ch.IsStructuralTag)
                {
                    // Reached only for plain characters; structural tag entries produce no output.
                    // Inside a link's text, the character is formatted into that link's own buffer
                    // instead of the main result.
                    if (linkInlineExportInfo.InsideLinkText())
                    {
                        HandleFormattedText(chars, i, linkInlineExportInfo.LinkTexts[linkInlineExportInfo.LinkNumber], markdownFormattingExportData, formattingToUseAtExport, ref wasLastCharWritten, escapeOptions, true);
                    }
                    else if (interpretFormattingAsInlineTag)
                    {
                        // In inline mode, formatting is written by mdbasicfmt tags, so a plain
                        // character needs only escaping.
                        EscapeLogicHandler.AppendCurrentCharToResult(chars, i, result, escapeOptions);
                    }
                    else
                    {
                        HandleFormattedText(chars, i, result, markdownFormattingExportData, formattingToUseAtExport, ref wasLastCharWritten, escapeOptions);
                        // Underline has no delimiter here; it is only reported through the result
                        // flag.
                        if (ch.FmtUnderline)
                        {
                            isUnderlineValuePresent = true;
                        }
                    }
                }
            }

            return new FormattingExportResult(result.ToString(), isUnderlineValuePresent, offsetBecauseOfNewlines);
        }

        #region Import

        /// <summary>
        /// Emits one tag of the given type for each set basic flag, in the fixed order bold,
        /// bold-underline, italic, italic-underline, superscript, subscript.
        /// </summary>
        public static void AppendBasicFormattingsAsInlineTags(SectionText sectionText, PreviewCreator previewCreator, SectionTag.Types type, FormattingInformation formattingInformation)
        {
            if (formattingInformation.IsBold)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.BoldDelimiterString);
            }

            if (formattingInformation.IsBoldWithUnderline)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.BoldWithUnderlineDelimiterString);
            }

            if (formattingInformation.IsItalic)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.ItalicDelimiterString);
            }

            if (formattingInformation.IsItalicWithUnderline)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.ItalicWithUnderlineDelimiterString);
            }

            if (formattingInformation.IsSuperscript)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.SuperscriptDelimiterString);
            }

            if (formattingInformation.IsSubscript)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.SubscriptDelimiterString);
            }
        }

        /// <summary>
        /// Always tag-based and created with isBasicFormatting false; for other formatting, the
        /// stored delimiter run becomes the tag's delimiter.
        /// </summary>
        public static void AppendExtraFormattingToSectionTextAsInlineTags(SectionText sectionText, PreviewCreator previewCreator, SectionTag.Types type, FormattingInformation formattingInformation)
        {
            if (formattingInformation.IsStrikethrough)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.StrikethroughDelimiterString, false);
            }

            if (formattingInformation.IsHighlighted)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, MarkdownConstants.HighlightedDelimiterString, false);
            }

            if (formattingInformation.IsOtherFormatting)
            {
                AppendITagToSectionText(sectionText, previewCreator, type, formattingInformation.DelimiterCharForOtherFormatting, false);
            }
        }

        /// <summary>
        /// In inline mode the text gets no flags because tags hold the formatting. Otherwise either
        /// bold variant maps to bold and either italic variant to italic, underline is always
        /// false, and strikethrough and highlight are not passed because they exist only as tags.
        /// </summary>
        public static void AppendFormattedStringToSectionText(SectionText sectionText, FormattingInformation formattingInformation, string value, bool interpretFormattingAsInlineTag)
        {
            if (interpretFormattingAsInlineTag)
            {
                sectionText.AppendString(value);
            }
            else
            {
                sectionText.AppendString(value, formattingInformation.IsBold || formattingInformation.IsBoldWithUnderline, formattingInformation.IsItalic || formattingInformation.IsItalicWithUnderline, false, formattingInformation.IsSuperscript, formattingInformation.IsSubscript);
            }
        }

        /// <summary>
        /// Same flag mapping as AppendFormattedStringToSectionText, applied to a tag; the tag is
        /// registered with the preview in both modes when a preview creator is given.
        /// </summary>
        public static void AppendSectionTagToSectionText(SectionText sectionText, FormattingInformation formattingInformation, bool interpretFormattingAsInlineTag, SectionTag sectionTag, PreviewCreator previewCreator)
        {
            if (interpretFormattingAsInlineTag)
            {
                sectionText.AppendITag(sectionTag);
            }
            else
            {
                sectionText.AppendITag(sectionTag, formattingInformation.IsBold || formattingInformation.IsBoldWithUnderline, formattingInformation.IsItalic || formattingInformation.IsItalicWithUnderline, false, formattingInformation.IsSuperscript, formattingInformation.IsSubscript);
            }

            previewCreator?.AddMarkdownInlineTagPreviewInfo(sectionTag);
        }
        #endregion

        #region Export

        /// <summary>
        /// Writes a tag's text value and returns the updated wasLastCharWritten. A null value
        /// writes nothing, and inline mode appends the value unchanged.
        /// </summary>
        public static bool AppendFormattedValueToResult(SectionChar ch, string value, StringBuilder result,
                                                        FormattingExportData markdownFormattingExportData,
                                                        FormattingToUseAtExport formattingToUseAtExport,
                                                        bool interpretFormattingAsInlineTag,
                                                        bool wasLastCharWritten, EscapeOptions escapeOptions,
                                                        bool insideLinkText = false)
        {
            if (value == null)
            {
                return wasLastCharWritten;
            }

            if (interpretFormattingAsInlineTag)
            {
                result.Append(value);
                return wasLastCharWritten;
            }

            // Each character of value takes the formatting flags of the tag entry ch. Because this
            // list ends where value ends, the last-character rules in HandleFormattedText close
            // any run at its end; for example, a bold value "ab" is written as the opening
            // delimiter, ab, then the closing delimiter.
            var charList = value.Select(c => SectionChar.CreateChar(c, ch.FmtBold, ch.FmtItalic, ch.FmtUnderline, ch.FmtSuper, ch.FmtSub)).ToList();
            for (var index = 0; index < charList.Count; index++)
            {
                HandleFormattedText(charList, index, result, markdownFormattingExportData, formattingToUseAtExport, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            return wasLastCharWritten;
        }

        /// <summary>
        /// Creates a tag for the delimiter, appends it, and registers it with the preview when a
        /// preview creator is given.
        /// </summary>
        private static void AppendITagToSectionText(SectionText sectionText, PreviewCreator previewCreator, SectionTag.Types type, string delimiter, bool isBasicFormatting = true)
        {
            var sectionTag = SectionTagFactory.CreateSectionTag(delimiter, type, true, isBasicFormatting);
            sectionText.AppendITag(sectionTag);
            previewCreator?.AddMarkdownInlineTagPreviewInfo(sectionTag);
        }

        /// <summary>
        /// Picks the opening delimiter for a bold or italic run starting at position i and records
        /// it as the current opening.
        /// </summary>
        private static string GetStartingDelimiterChar(bool isBold, FormattingExportData formattingExportData, FormattingToUseAtExport formattingToUseAtExport, IList<SectionChar> chars, int i)
        {
            var delimiter = isBold ? formattingToUseAtExport.FormattingTypeForBoldText.AsString() : formattingToUseAtExport.FormattingTypeForItalicText.AsString();

            // When the nearest preceding character is neither whitespace nor ASCII punctuation,
            // the plain bold or italic constant replaces the configured style.
            if (CheckIfTheStartingDelimiterIsIntraword(chars, i - 1))
            {
                delimiter = isBold ? MarkdownConstants.BoldDelimiterString : MarkdownConstants.ItalicDelimiterString;
            }

            if (isBold)
            {
                formattingExportData.StartingBold = delimiter;
                // Toggles rather than sets; HandleFormattedText calls this only while the flag is
                // false, so the flag ends up true.
                formattingExportData.WasBoldWritten = !formattingExportData.WasBoldWritten;
            }
            else
            {
                formattingExportData.StartingItalic = delimiter;
                formattingExportData.WasItalicWritten = !formattingExportData.WasItalicWritten;
            }

            return delimiter;
        }

        /// <summary>
        /// Picks the closing delimiter for the run, reconciles it with the recorded opening, and
        /// clears that opening.
        /// </summary>
        private static string GetEndingDelimiterChar(bool isBold, FormattingExportData formattingExportData, FormattingToUseAtExport formattingToUseAtExport, StringBuilder result, IList<SectionChar> chars, int i)
        {
            var delimiter = isBold ? formattingToUseAtExport.FormattingTypeForBoldText.AsString() : formattingToUseAtExport.FormattingTypeForItalicText.AsString();
            var startingDelimiter = isBold ? formattingExportData.StartingBold : formattingExportData.StartingItalic;
            var startingDelimiterIndex = isBold ? formattingExportData.StartingBoldIndex : formattingExportData.StartingItalicIndex;

            // i is the first character after the run, or chars.Count when the run ends the list,
            // in which case the check finds nothing and returns false.
            if (CheckIfTheEndingDelimiterIsIntraword(chars, i))
            {
                delimiter = isBold ? MarkdownConstants.BoldDelimiterString : MarkdownConstants.ItalicDelimiterString;
            }

            // May rewrite the opening already in result, or may return the opening's form, so that
            // both ends match.
            delimiter = CheckTheStartingAndEndingDelimiters(startingDelimiter, delimiter, result, startingDelimiterIndex);

            if (isBold)
            {
                // Clears the recorded opening so the next run starts fresh; -1 marks that no
                // opening is pending.
                formattingExportData.StartingBold = string.Empty;
                formattingExportData.StartingBoldIndex = -1;
                formattingExportData.WasBoldWritten = !formattingExportData.WasBoldWritten;
            }
            else
            {
                formattingExportData.StartingItalic = string.Empty;
                formattingExportData.StartingItalicIndex = -1;
                formattingExportData.WasItalicWritten = !formattingExportData.WasItalicWritten;
            }

            return delimiter;
        }

        /// <summary>
        /// Looks at the nearest character at or after i, stepping past tag entries. Returns true
        /// for a word character, false for whitespace or ASCII punctuation, and false when the end
        /// of the list is reached.
        /// </summary>
        private static bool CheckIfTheEndingDelimiterIsIntraword(IList<SectionChar> chars, int i)
        {
            while (i < chars.Count)
            {
                var isPunctuationOrWhitespace = IsDelimiterIntraword(chars[i]);

                if (isPunctuationOrWhitespace != null)
                {
                    return isPunctuationOrWhitespace.Value;
                }

                if (IsTag(chars[i]))
                {
                    i += 1;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of the ending check: walks backwards from i past tag entries and returns false
        /// when it runs past the start, for example when a run begins the text.
        /// </summary>
        private static bool CheckIfTheStartingDelimiterIsIntraword(IList<SectionChar> chars, int i)
        {
            while (i >= 0)
            {
                var isPunctuationOrWhitespace = IsDelimiterIntraword(chars[i]);

                if (isPunctuationOrWhitespace != null)
                {
                    return isPunctuationOrWhitespace.Value;
                }

                if (IsTag(chars[i]))
                {
                    i -= 1;
                }
            }

            return false;
        }

        private static bool IsTag(SectionChar ch)
        {
            return ch.ITag != null || ch.IsStructuralTag;
        }

        /// <summary>
        /// Returns true for a character that is neither whitespace nor ASCII punctuation, false for
        /// one that is, and null when the entry holds no character.
        /// </summary>
        private static bool? IsDelimiterIntraword(SectionChar ch)
        {
            if (ch.Char != null && (!CharHelper.IsWhitespace(ch.Char.Value) && !CharHelper.IsAsciiPunctuation(ch.Char.Value)))
            {
                return true;
            }

            if (ch.Char != null && (CharHelper.IsWhitespace(ch.Char.Value) || CharHelper.IsAsciiPunctuation(ch.Char.Value)))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Makes the two ends of a run use the same form. If the opening is the underline variant
        /// and the ending is not, the written opening is overwritten with '*' characters and the
        /// ending is kept. If only the ending is the underline variant, the opening's form is
        /// returned instead.
        /// </summary>
        private static string CheckTheStartingAndEndingDelimiters(string startingDelimiter, string endingDelimiter, StringBuilder result, int startingDelimiterIndex)
        {
            // The opening's length decides whether the bold or the italic underline variant is
            // compared; an empty opening counts as single.
            var isDoubleDelimiter = startingDelimiter.Length == 2;
            if (!startingDelimiter.Equals(endingDelimiter))
            {
                if (startingDelimiter.Equals(isDoubleDelimiter ? MarkdownConstants.BoldWithUnderlineDelimiterString : MarkdownConstants.ItalicWithUnderlineDelimiterString))
                {
                    // Relies on startingDelimiterIndex pointing at the opening inside result; the
                    // second character is rewritten only for a two-character delimiter.
                    result[startingDelimiterIndex] = '*';
                    if (isDoubleDelimiter)
                    {
                        result[startingDelimiterIndex + 1] = '*';
                    }

                    return endingDelimiter;
                }

                if (endingDelimiter.Equals(isDoubleDelimiter ? MarkdownConstants.BoldWithUnderlineDelimiterString : MarkdownConstants.ItalicWithUnderlineDelimiterString))
                {
                    return startingDelimiter;
                }
            }

            return endingDelimiter;
        }

        /// <summary>
        /// Returns the text to write for an inline tag, which starts as its val attribute. Bold and
        /// italic mdbasicfmt tags are matched here as openings and closings, using the same
        /// intraword and reconciling rules as the flag-based path.
        /// </summary>
        private static string HandleInlineTag(IList<SectionChar> chars, SectionTag iTag, int i, StringBuilder result, FormattingExportData formattingExportData, LinkContext linkContext, out int offsetBecauseOfNewlines)
        {
            offsetBecauseOfNewlines = 0;
            var value = iTag.Attributes.Find(att => att.Name.Equals("val"))?.Value;

            // Only the four bold and italic delimiters are matched; other mdbasicfmt values, such
            // as superscript, fall through and are returned as stored.
            if (iTag.Name == "mq:mdbasicfmt" && value != null)
            {
                if (BoldAndItalicFormattings.Contains(value))
                {
                    var isBoldDelimiter = value.Length == 2;
                    if (iTag.TagType == SectionTag.Types.Open)
                    {
                        // An opening tag checks the character before it, at i - 1, and switches to
                        // the plain constant when that character is part of a word.
                        if (CheckIfTheStartingDelimiterIsIntraword(chars, i - 1))
                        {
                            value = isBoldDelimiter ? MarkdownConstants.BoldDelimiterString : MarkdownConstants.ItalicDelimiterString;
                        }

                        if (isBoldDelimiter)
                        {
                            formattingExportData.StartingBold = value;
                            // Records the output length as the place where the returned opening is
                            // expected to be written, so that the closing tag can rewrite it.
                            formattingExportData.StartingBoldIndex = result.Length;
                        }
                        else
                        {
                            formattingExportData.StartingItalic = value;
                            formattingExportData.StartingItalicIndex = result.Length;
                        }

                        return value;
                    }

                    // A closing tag checks what follows it, starting at i + 1.
                    if (CheckIfTheEndingDelimiterIsIntraword(chars, i + 1))
                    {
                        value = isBoldDelimiter ? MarkdownConstants.BoldDelimiterString : MarkdownConstants.ItalicDelimiterString;
                    }

                    if (isBoldDelimiter)
                    {
                        value = CheckTheStartingAndEndingDelimiters(formattingExportData.StartingBold, value, result, formattingExportData.StartingBoldIndex);

                        formattingExportData.StartingBold = string.Empty;
                        formattingExportData.StartingBoldIndex = -1;
                    }
                    else
                    {
                        value = CheckTheStartingAndEndingDelimiters(formattingExportData.StartingItalic, value, result, formattingExportData.StartingItalicIndex);

                        formattingExportData.StartingItalic = string.Empty;
                        formattingExportData.StartingItalicIndex = -1;
                    }

                    return value;
                }
            }

            switch (iTag.Name)
            {
                case "mq:ch":
                    var preextra = iTag.Attributes.Find(att => att.Name == "preextra");
                    // String concatenation treats null as empty, so with neither preextra nor val
                    // present the value becomes "" rather than null.
                    value = preextra?.Value + value;
                    var isHardStr = iTag.Attributes.Find(att => att.Name == "isHard")?.Value;
                    // bool.Parse accepts only true or false, ignoring case and surrounding
                    // whitespace, and throws a FormatException for any other text.
                    if (isHardStr != null && !bool.Parse(isHardStr))
                    {
                        offsetBecauseOfNewlines += 1;
                    }

                    break;
                case "mq:mdlink":
                    // Link tags keep their val text and only fill linkContext, which
                    // LinkInlineHandler then uses.
                    LinkInlineHandler.HandleLinkInlineTag(iTag, linkContext);
                    break;
                case "mq:mdCodeSpan":
                    value = CodeInlineHandler.Export(iTag);
                    break;
                case "mq:mdfootnote":
                    value = FootnoteHandler.ExportFootnoteLink(iTag);
                    break;
                case "mq:mdfootnotedef":
                    value = FootnoteHandler.ExportFootnoteDefinition(iTag);
                    break;
                case "mq:mdemoji":
                    value = EmojiHandler.Export(iTag);
                    break;
                case "mq:mdautolink":
                    value = AutolinkInlineHandler.Export(iTag);
                    break;
            }

            return value;
        }

        /// <summary>
        /// Writes character i with any delimiter changes it causes. It opens bold, closes bold,
        /// opens italic, closes italic, then toggles superscript and subscript, in that order. It
        /// then appends the character unless a closing helper already wrote it.
        /// </summary>
        public static void HandleFormattedText(IList<SectionChar> chars, int i, StringBuilder result, FormattingExportData formattingExportData, FormattingToUseAtExport formattingToUseAtExport, ref bool wasLastCharWritten, EscapeOptions escapeOptions, bool insideLinkText = false)
        {
            var ch = chars[i];
            if (ch.FmtBold && !formattingExportData.WasBoldWritten)
            {
                HandleBoldOrItalicFormattedText(true, true, result, formattingExportData, formattingToUseAtExport, chars, i, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            // Closes bold before a non-bold character, or after the last character when that
            // character is still bold. Because the opening check above may just have set
            // WasBoldWritten, a bold last character that opens a run also closes it in the same
            // call; for example, a lone bold "x" at the end gives the opening, x, then the
            // closing.
            if ((!ch.FmtBold && formattingExportData.WasBoldWritten) || (ch.FmtBold && formattingExportData.WasBoldWritten && i == chars.Count - 1))
            {
                HandleBoldOrItalicFormattedText(true, false, result, formattingExportData, formattingToUseAtExport, chars, i, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            if (ch.FmtItalic && !formattingExportData.WasItalicWritten)
            {
                HandleBoldOrItalicFormattedText(false, true, result, formattingExportData, formattingToUseAtExport, chars, i, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            if ((!ch.FmtItalic && formattingExportData.WasItalicWritten) || (ch.FmtItalic && formattingExportData.WasItalicWritten && i == chars.Count - 1))
            {
                HandleBoldOrItalicFormattedText(false, false, result, formattingExportData, formattingToUseAtExport, chars, i, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            // Superscript uses the same delimiter to open and close, so every change of state, and
            // the end of the list, appends it and toggles the state.
            if ((ch.FmtSuper && !formattingExportData.WasSuperWritten) ||
                (!ch.FmtSuper && formattingExportData.WasSuperWritten) || (ch.FmtSuper && formattingExportData.WasSuperWritten && i == chars.Count - 1))
            {
                HandleSuperOrSubFormattedText(true, ch, result, formattingExportData, i, chars, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            if ((ch.FmtSub && !formattingExportData.WasSubWritten) ||
                (!ch.FmtSub && formattingExportData.WasSubWritten) || (ch.FmtSub && formattingExportData.WasSubWritten && i == chars.Count - 1))
            {
                HandleSuperOrSubFormattedText(false, ch, result, formattingExportData, i, chars, ref wasLastCharWritten, escapeOptions, insideLinkText);
            }

            // Skipped when a closing helper already wrote this character at the last position.
            if (!wasLastCharWritten)
            {
                EscapeLogicHandler.AppendCurrentCharToResult(chars, i, result, escapeOptions, insideLinkText);
            }

            // Reset so that the flag covers only the current character.
            wasLastCharWritten = false;
        }

        /// <summary>
        /// Appends the opening delimiter before character i, or the closing delimiter for the run;
        /// at the last position, a still-formatted character is written before its closing
        /// delimiter.
        /// </summary>
        private static void HandleBoldOrItalicFormattedText(bool isBold, bool isStarting, StringBuilder result, FormattingExportData formattingExportData, FormattingToUseAtExport formattingToUseAtExport, IList<SectionChar> chars, int i, ref bool wasLastCharWritten, EscapeOptions escapeOptions, bool insideLinkText = false)
        {
            if (isStarting)
            {
                var delimiter = GetStartingDelimiterChar(isBold, formattingExportData, formattingToUseAtExport, chars, i);
                if (isBold)
                {
                    // Remembers where the opening is written so that a closing delimiter that does
                    // not match can rewrite it.
                    formattingExportData.StartingBoldIndex = result.Length;
                }
                else
                {
                    formattingExportData.StartingItalicIndex = result.Length;
                }

                result.Append(delimiter);
            }
            else
            {
                var ch = chars[i];
                // At the last position the character belongs inside the run, so it is written
                // before the closing delimiter; wasLastCharWritten prevents a second write when
                // italic also closes there.
                if (i == chars.Count - 1)
                {
                    if ((isBold && ch.FmtBold) || (!isBold && ch.FmtItalic))
                    {
                        if (!wasLastCharWritten)
                        {
                            EscapeLogicHandler.AppendCurrentCharToResult(chars, i, result, escapeOptions, insideLinkText);
                            wasLastCharWritten = true;
                        }
                    }
                }

                // Passes chars.Count at the end of the list so that the intraword check finds
                // nothing following.
                var delimiter = GetEndingDelimiterChar(isBold, formattingExportData, formattingToUseAtExport, result, chars, i != chars.Count - 1 ? i : chars.Count);
                result.Append(delimiter);
            }
        }

        /// <summary>
        /// Appends a superscript or subscript delimiter and flips its state. At the last position,
        /// a character still carrying that format is written first, preceded by an opening
        /// delimiter if none was open.
        /// </summary>
        private static void HandleSuperOrSubFormattedText(bool isSuper, SectionChar ch, StringBuilder result, FormattingExportData formattingExportData, int i, IList<SectionChar> chars, ref bool wasLastCharWritten, EscapeOptions escapeOptions, bool insideLinkText = false)
        {
            if (i == chars.Count - 1)
            {
                if ((isSuper && ch.FmtSuper) || (!isSuper && ch.FmtSub))
                {
                    if (!wasLastCharWritten)
                    {
                        if ((isSuper && !formattingExportData.WasSuperWritten) || (!isSuper && !formattingExportData.WasSubWritten))
                        {
                            result.Append(isSuper ? MarkdownConstants.SuperscriptDelimiterString : MarkdownConstants.SubscriptDelimiterString);
                        }

                        EscapeLogicHandler.AppendCurrentCharToResult(chars, i, result, escapeOptions, insideLinkText);
                        wasLastCharWritten = true;
                    }
                }
            }

            // Written in every call; whether it acts as an opening or a closing depends on the
            // state before the toggle below.
            result.Append(isSuper ? MarkdownConstants.SuperscriptDelimiterString : MarkdownConstants.SubscriptDelimiterString);

            if (isSuper)
            {
                formattingExportData.WasSuperWritten = !formattingExportData.WasSuperWritten;
            }
            else
            {
                formattingExportData.WasSubWritten = !formattingExportData.WasSubWritten;
            }
        }
        #endregion
    }
}
