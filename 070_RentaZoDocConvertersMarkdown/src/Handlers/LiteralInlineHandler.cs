using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.IO;
using Markdig.Extensions.TaskLists;
using Markdig.Helpers;
using Markdig.Syntax.Inlines;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    /// <summary>
    /// Splits literal text into per-character segment content on import. On export, replaces part
    /// labels in literal text with the translated segments.
    /// </summary>
    internal static class LiteralInlineHandler
    {
        #region Import
        /// <summary>
        /// Walks the literal's characters. Tabs become standalone tags, and in setext headings line
        /// endings become line break tags, with trailing "  " or "\\" treated as hard breaks.
        /// </summary>
        public static void Import(LiteralInline literalInline, LiteralInlineImportContext literalInlineImportContext)
        {
            int offsetOfFirstCharacter = 0;
            // To avoid unnecessary extra "backslash" at the beginning when exporting back.
            if (literalInline.IsFirstCharacterEscaped && literalInlineImportContext.Configuration.EscapeOptions == EscapeOptions.DoNotUnescape)
            {
                offsetOfFirstCharacter = 1;
            }
            StringSlice lineContent =
                GetLiteralInlineContent(literalInline, offsetOfFirstCharacter);

            string hardLineBreakPreExtraInformation = "";
            bool hardLineBreak = false;
            bool isBackslash = false;

            // Content.End is inclusive, which is why the loop runs up to End + 1.
            for (int i = lineContent.Start; i < lineContent.End + 1; i++)
            {
                char c = lineContent.Text[i];

                switch (c)
                {
                    case '\t':
                        HandleTab(literalInlineImportContext);
                        continue;
                    // There had to be two cases because while normal Windows style newlines are have both "\r" and "\n", carriage return lines only have "\r" and Linux/Mac OS style newlines "\n"
                    case '\r':
                    case '\n':
                        // Line endings outside setext headings are dropped here. Only setext
                        // headings carry them as line break tags inside this literal.
                        if (literalInlineImportContext.IsInSetextHeading)
                        {
                            HandleNewlineInSetextHeading(lineContent, i, hardLineBreakPreExtraInformation, hardLineBreak, isBackslash, literalInlineImportContext);
                        }

                        if (IsCarriageReturnLineFeed(lineContent, i))
                        {
                            // Skips the '\n' of a "\r\n" pair, so one line ending produces one
                            // break.
                            i++;
                        }

                        // The hard break state applies only to the line it ended and must be
                        // cleared before the next line.
                        hardLineBreak = false;
                        hardLineBreakPreExtraInformation = "";
                        isBackslash = false;
                        continue;
                    case '\\':
                        if (literalInlineImportContext.IsInSetextHeading && IsHardLineBreakMarker(lineContent, i))
                        {
                            // A backslash directly before a line ending is a hard break marker,
                            // not text, so it is not added to the segment.
                            isBackslash = hardLineBreak = true;
                            continue;
                        }
                        
                        AppendFormattedStringToSectionText(c, literalInlineImportContext);
                        continue;
                    case ' ':
                        // Two spaces before a line ending are a hard break. They are carried as "
                        // " into the synthetic literal before the break, so export writes them
                        // back.
                        if (literalInlineImportContext.IsInSetextHeading 
                            && lineContent.Text[i + 1] == ' ' 
                            && IsHardLineBreakMarker(lineContent, i + 1)) // From markdig docs: 'Unlike CommonMark where there are more than 2 spaces and a space before a line ending is omitted when rendering to HTML, we preserve this information to be able to roundtrip Markdown text.'
                        {
                            i++;  // skip second space
                            hardLineBreakPreExtraInformation = "  ";
                            hardLineBreak = true;
                            continue;
                        }
                        
                        AppendFormattedStringToSectionText(c, literalInlineImportContext);
                        continue;
                    case '\u000B':  // vertical tab
                    case '\u000C':  // form feed
                        AppendFormattedStringToSectionText(c, literalInlineImportContext);

                        continue;
                    default:
                        AppendFormattedStringToSectionText(c, literalInlineImportContext);
                        break;

                }
            }
        }

        /// <summary>
        /// True when the character after index i is a line ending. The bound check keeps i + 1
        /// within the slice's inclusive End.
        /// </summary>
        private static bool IsHardLineBreakMarker(StringSlice content, int i)
        {
            return i < content.End && (content.Text[i + 1] == '\r' || content.Text[i + 1] == '\n');
        }
        
        private static void AppendFormattedStringToSectionText(char c, LiteralInlineImportContext literalInlineImportContext)
        {
            FormattingHandler.AppendFormattedStringToSectionText(literalInlineImportContext.SectionText, literalInlineImportContext.FormattingInformation, c.ToString(), literalInlineImportContext.InterpretFormattingAsInlineTag);
        }
        
        /// <summary>
        /// Builds a synthetic literal and line break pair and sends it to LineBreakHandler, as if
        /// Markdig had produced a real line break inline.
        /// </summary>
        private static void HandleNewlineInSetextHeading(StringSlice content, int i, string hardLineBreakPreExtraInformation, 
            bool hardLineBreak, bool isBackslash, LiteralInlineImportContext literalInlineImportContext)
        {
            // Create one literalInline and one linebreakInline from this whitespace 
            var literalInline = new LiteralInline { Content = new StringSlice(hardLineBreakPreExtraInformation) };
            var lineBreakInline = new LineBreakInline { NewLine = GetNewLineFromSectionTagName(GetSectionTagName(content, i)), IsHard = hardLineBreak, IsBackslash = isBackslash };
            lineBreakInline.InsertBefore(literalInline);

            // Continue with the LineBreakInlineHandler
            LineBreakImportContext lineBreakImportContext = literalInlineImportContext.ToLineBreakImportContext();
            LineBreakHandler.Import(lineBreakInline, lineBreakImportContext);
            // The line break handler advances the tag id, and the advanced id is copied back so
            // later breaks in this heading get unique ids.
            literalInlineImportContext.LineBreakInlineTagIdNumber = lineBreakImportContext.LineBreakInlineTagIdNumber;
        }

        /// <summary>
        /// Returns a copy of the content slice moved back by the escape offset, trimmed next to
        /// line breaks so indentation and trailing spaces are not translated.
        /// </summary>
        private static StringSlice GetLiteralInlineContent(LiteralInline literalInline, int offsetBecauseFirstCharacterEscaped)
        {
            // Do not change literalInline.Content.Start because it's read by the renderer when outputting HTML
            StringSlice content = new StringSlice(literalInline.Content.Text, literalInline.Content.Start - offsetBecauseFirstCharacterEscaped, literalInline.Content.End, literalInline.Content.NewLine );

            // Trim starting whitespace of a LiteralInline if the previous sibling is a LineBreakInline.
            if (literalInline.PreviousSibling is LineBreakInline) 
            {
                content.TrimStart(); 
            }
            
            // Trailing whitespace is kept on the last literal after a break, since nothing follows
            // to separate it.
            if (literalInline.NextSibling is LineBreakInline lineBreakInline && lineBreakInline.NextSibling != null)
            {
                // Trim ending whitespace of this LiteralInline if next sibling is a LineBreakInline  AND 
                // there is another LiteralInline after it (meaning we're not at the last LiteralInline).
                content.TrimEnd();
            }

            return content;
        }
        
        /// <summary>
        /// Gets the section tag name corresponding to the NewLine structure and starting index of the NewLine character in the whole line of text
        /// </summary>
        private static string GetSectionTagName(StringSlice content, int i)
        {
            string sectionTagNameForNewLine = NewLine.LineFeed.AsString(); // Default is Linux/macOS /n
            char c = content.Text[i];
            if (c == '\r')
            {
                // '\r' followed by '\n' is one CRLF break. A lone '\r' is a classic carriage
                // return.
                sectionTagNameForNewLine = IsCarriageReturnLineFeed(content, i) ? NewLine.CarriageReturnLineFeed.AsString() : NewLine.CarriageReturn.AsString();
            }

            return sectionTagNameForNewLine;
        }
        
        /// <summary>
        /// Gets the index corresponding to the Markdown.NewLine structure
        /// </summary>
        private static NewLine GetNewLineFromSectionTagName(string tagName)
        {
            NewLine newLine;
            switch (tagName)
            {
                case "\r\n":
                    newLine = NewLine.CarriageReturnLineFeed;
                    break;
                case "\n":
                    newLine = NewLine.LineFeed;
                    break;
                case "\r":
                    newLine = NewLine.CarriageReturn;
                    break;
                default:
                    newLine = NewLine.None;
                    break;
            }

            return newLine;
        }
        
        private static bool IsCarriageReturnLineFeed(StringSlice content, int i)
        {
            // "i + 1 < content.End + 1" keeps the look-ahead inside the slice's inclusive end.
            return i + 1 < content.End + 1 && content.Text[i + 1] == '\n';
        }

        /// <summary>
        /// A tab becomes a standalone tag rather than text, so translators cannot edit or drop it,
        /// and it carries no formatting.
        /// </summary>
        private static void HandleTab(LiteralInlineImportContext literalInlineImportContext)
        {
            // Using non escaped content "\t", since this isn't something we want to be translated. Making it so it addes it formatting is also not something we want to do (= LineBreakTab)
            FormattingHandler.AppendSectionTagToSectionText(literalInlineImportContext.SectionText, literalInlineImportContext.FormattingInformation, literalInlineImportContext.InterpretFormattingAsInlineTag, SectionTagFactory.CreateSectionTag("\t", SectionTag.Types.Empty, false, true, "", ""), literalInlineImportContext.ImportContext.PreviewCreator);
        }
        #endregion

        #region Export
        /// <summary>
        /// Writes a literal to the export stream, swapping each part label for its translated
        /// segment. Returns how many extra lines were produced, so later indentation can be
        /// adjusted.
        /// </summary>
        public static int Export(LiteralInline literalInline, LiteralInlineExportContext literalInlineExportContext, TableExportContext tableExportContext = null)
        {
            int offsetBecauseOfNewlines = 0;

            // Since this PreviousSibling remained here after the export, we have to get rid of checkbox's space character after
            // the link reference definition was exported into XLIFF. (not literalInline.Content.Text.Start as it is keept after export)
            if (literalInline.PreviousSibling is TaskList)
            {
                // The literal after a task list checkbox starts with the space that follows "[ ]",
                // and that space is skipped here.
                literalInline.Content.Start++;
            }
            
            string literalInlineText = literalInline.Content.Text.Substring(literalInline.Content.Start, literalInline.Content.End - literalInline.Content.Start + 1);

            // Handle soft line breaks in RentaZoLabels: split lines accordingly
            StreamWriter sw = literalInlineExportContext.ExportContext.ExportFileParams.ExportedFileStreamWriter;

            int indexOfLastSplit = 0;
            MatchCollection matches = MarkdownConstants.RentaZoLabelRegex.Matches(literalInlineText);
            foreach (Match matchRentaZoLabel in matches)
            {
                // handle label between MEMOQLABELFORMARKDOWN_ and _NWODKRAMROFLEBALQOMEM
                int label = int.Parse(matchRentaZoLabel.Value.TrimStart("MEMOQLABELFORMARKDOWN_".ToCharArray()).TrimEnd("_NWODKRAMROFLEBALQOMEM".ToCharArray()));

                // Last split to the end of current RentaZoLabel.
                if (tableExportContext == null || tableExportContext.TableWritingPhase)
                {
                    sw.Write(literalInlineText.Substring(indexOfLastSplit, matchRentaZoLabel.Index - indexOfLastSplit));
                }

                List<SectionChar> chars = literalInlineExportContext.ExportContext.Sections[label - 1].Target.Chars.ToList();
                // Soft breaks are regenerated only when the original part spanned more than one
                // line. A single-line part is written as it is.
                if (literalInlineExportContext.SoftLineBreakOptions ==
                    SoftLineBreakOptions.DoNotImportButGenerateAverageLength &&
                    literalInlineExportContext.LineCountBelongingToOnePartLabel[label] > 1)
                {
                    // Generate soft line breaks as they would break by language
                    GenerateAverageLengthLines(label, chars, literalInlineExportContext);
                    
                    // This complicated piece of code is here because we have to keep the offsetBecauseOfNewLines used in "CollectTextLines.cs" up to date.
                    offsetBecauseOfNewlines += literalInlineExportContext.LineCountBelongingToOnePartLabel[label] - 1;
                }
                else
                {
                    offsetBecauseOfNewlines += WriteResult(chars, literalInlineExportContext, tableExportContext);
                }

                // Skip the rest of this RentaZoLabel, get ready for next one (the last one might not end in a new label)
                indexOfLastSplit = matchRentaZoLabel.Index + matchRentaZoLabel.Length;
            }
            
            // Handle the rest of the markdown. 
            if (tableExportContext == null || tableExportContext.TableWritingPhase)
            {
                sw.Write(literalInlineText.Substring(indexOfLastSplit));
            }

            
            return offsetBecauseOfNewlines;
        }

        /// <summary>
        /// Writes the translated string to the result
        /// </summary>
        /// <param name="chars">the translated string as a list of characters</param>
        /// <param name="literalInlineExportContext">context used for the export</param>
        /// <returns>takes into account extra "\n\n" at the beginning/end in case the text begins/ends in new lines, if the translated string was multiline (in Trados for example).
        ///  This is important when exporting, because we might need to decrease indentation for future lines if we have inserted new lines manually.</returns>
        private static int WriteResult(List<SectionChar> chars, LiteralInlineExportContext literalInlineExportContext, TableExportContext tableExportContext = null)
        {
            StreamWriter sw = literalInlineExportContext.ExportContext.ExportFileParams.ExportedFileStreamWriter;
            
            FormattingExportResult formattingExportResult = FormattingHandler.Export(chars, literalInlineExportContext.NumberOfFormattingsUsed, literalInlineExportContext.InterpretFormattingAsInlineTag, literalInlineExportContext.EscapeOptions, literalInlineExportContext.QuoteBlockChars);
            if (tableExportContext == null)
            {
                sw.Write(formattingExportResult.Result);
            }
            else
            { 
                List<string> resultCellsInRow = tableExportContext.TableCellsContent[tableExportContext.TableRow];
                if (tableExportContext.TableWritingPhase)
                {
                    // In the writing phase the cell text collected in the measuring phase is
                    // written, not the fresh result.
                    sw.Write(resultCellsInRow[tableExportContext.TableColumn]);  // Ie. content in the cell on that position
                }
                else
                {
                    resultCellsInRow.Add(formattingExportResult.Result);
                }
            }
            
            // Underlined text is only logged as a warning. The rest of the export goes on.
            if (formattingExportResult.FoundUnderlinedPieceOfText) // Due to LiteralInlines containing the RentaZoLabelFormarkdown that has to be removed because no formatting is applied there (we then have two literal inlines containing a single session of formatting)
            {
                literalInlineExportContext.ExportContext.ProgressContext.LogWarning(
                    LocalizedMessages.UnderlinedTextAtExportMessage());
            }

            return formattingExportResult.OffsetBecauseOfNewlines;
        }

        /// <summary>
        /// Generates soft line breaks that could be specified in RentaZo, as they would break by language.
        /// </summary>
        /// <param name="label">RentaZo label</param>
        /// <param name="chars">the translated string as a list of characters</param>
        /// <param name="literalInlineExportContext">context used for the export</param>
        private static void GenerateAverageLengthLines(int label, List<SectionChar> chars, LiteralInlineExportContext literalInlineExportContext)
        {
            StreamWriter sw = literalInlineExportContext.ExportContext.ExportFileParams.ExportedFileStreamWriter;
            int numberOfLinesBelongingToOneLabel = literalInlineExportContext.LineCountBelongingToOnePartLabel[label];
            // Integer division. If there are fewer characters than lines, splitAt is 0 and the
            // early lines come out empty.
            int splitAt = chars.Count / numberOfLinesBelongingToOneLabel;
            int lastSplit = 0; // the end of last soft line break

            for (int j = 1; j <= numberOfLinesBelongingToOneLabel; j++)
            {
                // End splitting if j == numberOfLinesBelongingToOneLabel or if j*splitAt > chars.Count
                int splitNow = j == numberOfLinesBelongingToOneLabel || j * splitAt > chars.Count ? chars.Count : j * splitAt;

                // Ensure we're not splitting in the middle of a formatting or HTML tag. If this is the case, look for closest index where we can split.
                if (splitNow != chars.Count && !CanSplit(chars[splitNow]))
                {
                    // If we cannot split at this index
                    int lastSplittingOpportunity = LastIndexWhereWeCouldSplit(chars, lastSplit, splitNow);
                    int nextSplittingOpportunity = FirstIndexWhereWeCouldSplit(chars, splitNow + 1, splitNow + splitAt < chars.Count ? splitNow + splitAt : chars.Count);

                    // Split where the space between splitNow and the splitting opportunity is smaller (i would prefer a longer second line)
                    if (splitNow - lastSplittingOpportunity < (nextSplittingOpportunity - splitNow) && lastSplittingOpportunity != lastSplit) 
                    {
                        // Do not lastSplit (converted to relative indexation) into new lines in case LastSplittingOpportunity would one less (splitNow - LastSplittingOpportunity would be 1 less).
                        splitNow = lastSplittingOpportunity;
                    }
                    else
                    {
                        splitNow = nextSplittingOpportunity;
                    }
                }

                // A tag at the split point stays at the end of the line, since the break goes after it.
                int lineEnd = splitNow < chars.Count && (chars[splitNow].ITag != null || chars[splitNow].IsStructuralTag) ? splitNow + 1 : splitNow;

                if (lastSplit < lineEnd)
                {
                    // No text is written when the split did not move forward, which can happen
                    // when a later opportunity already went past it.
                    WriteResult(chars.GetRange(lastSplit, lineEnd - lastSplit), literalInlineExportContext);
                }

                if (j != numberOfLinesBelongingToOneLabel)
                {
                    sw.WriteLine();
                }

                // The character at splitNow is the split character. Whitespace is dropped because
                // the newline replaces it, and a tag was already written on the line above.
                lastSplit = splitNow + 1;
            }
            
        }

        /// <summary>
        /// Searches backwards from endIndex for a split point. If none is found it returns
        /// startIndex, which the caller treats as no earlier opportunity.
        /// </summary>
        private static int LastIndexWhereWeCouldSplit(List<SectionChar> chars, int startIndex, int endIndex)
        {
            for (int j = endIndex; j >= startIndex && j >= 0 && j < chars.Count; j--)
            {
                if (CanSplit(chars[j]))
                {
                    return j;
                }
            }

            return startIndex;
        }

        /// <summary>
        /// Returns chars.Count when there is no split point, so the line then runs to the end.
        /// </summary>
        private static int FirstIndexWhereWeCouldSplit(List<SectionChar> chars, int startIndex, int endIndex)
        {
            for (int j = startIndex; j <= endIndex && j < chars.Count; j++)
            {
                if (CanSplit(chars[j]))
                {
                    return j;
                }
            }

            return chars.Count;
        }

        /// <summary>
        /// Checks if we can split the translated after this SectionChar. First condition is because we have to count HTML elements as one character, and not have two line breaks with only closing HTML tags after them.
        /// </summary>
        /// <param name="ch">character from the exported target, that we want to check if insering a "\n" after it would break markdown/HTML syntax.</param>
        private static bool CanSplit(SectionChar ch)
        {
            // Tags count as one unit, so a break may go after a whole tag. Otherwise only
            // whitespace may be replaced by a break.
            return (ch.ITag != null || ch.IsStructuralTag) || (ch.Char.HasValue && ch.Char.Value.IsWhitespace());
        }
        #endregion
    }
}
