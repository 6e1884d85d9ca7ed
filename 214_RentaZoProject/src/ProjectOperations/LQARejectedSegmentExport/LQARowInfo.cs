/*
 * Captures one rejected row from an LQA review (its one-based row number, its source and target
 * segments, and the errors found in the target) and writes it either as XML with HTML-formatted
 * segment text or into an Excel worksheet with per-character fonts. Errors are read from the
 * item's decoration, their ranges are clamped and mapped to final-text positions, and then they
 * are sorted by end and start; both export paths rely on that order. The Excel path first rebuilds
 * the target with each error's original text, then derives one revised target per error from that
 * rebuilt text. Every cell is rendered through one routine that pairs each output character with a
 * style. The row can also be stored and reloaded in a compact binary form.
 */
using Aspose.Cells;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Translation.Versioning;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using Font = Aspose.Cells.Font;

namespace RentaZo.Project.ProjectOperations.LQARejectedSegmentExport
{
    /// <summary>
    /// The instance is built either from a scope item, optionally with an LQA model, or from a
    /// compact binary buffer, and is then exported through Save or saveToExcel.
    /// </summary>
    public class LQARowInfo : ICompactSerializable
    {
        readonly static Color ExcelTagColor = Color.FromArgb(128, 0, 128);
        readonly static Color ExcelLqaHighlightColor = Color.FromArgb(251, 85, 33);

        /// <summary>
        /// These are flags, so one character can combine a text style with the Tag or LQA markers.
        /// The applied font is worked out from the combined value.
        /// </summary>
        [Flags]
        private enum CharacterStyle
        {
            None = 0,
            Bold = 1,
            Italic = 2,
            Underlined = 4,
            Superscript = 8,
            Subscript = 16,
            Tag = 32,
            LqaError = 64,
            LqaIndex = 128
        }

        public int Row { get; init; }
        public Segment SourceSegment { get; init; }
        public Segment TargetSegment { get; init; }

        private List<LqaError> lqaErrors;
        /// <summary>
        /// The list is created empty on first access, so callers see an empty list rather than null
        /// when no model was given.
        /// </summary>
        public IReadOnlyList<LqaError> LqaErrors => this.lqaErrors ??= new List<LqaError>();

        public LQARowInfo(IScopeItem item, LQAModel model = null)
        {
            // The stored row number is one-based, while RowIndex on the item is used as given.
            Row = item.RowIndex + 1;
            SourceSegment = item.SourceSegment.GetFinalSegmentMarkup();
            TargetSegment = item.TargetSegment.GetFinalSegmentMarkup();

            // Errors are collected only when a model is supplied, because category and severity
            // names come from it.
            if (model != null)
            {
                this.lqaErrors = getLqaErrors(item, model);
            }
        }

        private List<LqaError> getLqaErrors(IScopeItem item, LQAModel model)
        {
            List<LqaError> lqaErrors = new();

            foreach (LQAErrorInfo lqaError in item.Decoration.LQAErrors)
            {
                // An error is linked to its target range through the range's OwnerGuid matching
                // the error's ID. At most the first such range is used.
                SegmentRange targetRange = item.Decoration.TargetSegmentRanges.FirstOrDefault(x => x.OwnerGuid == lqaError.ErrorID);
                // With no linked range, the error gets an empty range at the end of the
                // change-tracked target. Otherwise, start and end are clamped into zero through
                // the target length before conversion. For example, a range from -2 to 50 on a
                // 40-character target becomes 0 to 40.
                IntRange doRepairedRange = targetRange is null ? item.TargetSegment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength((CharIndex)item.TargetSegment.Length, 0))
                    : item.TargetSegment.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartEnd(
                        targetRange.Range.Start < CharIndex.Zero ? CharIndex.Zero : targetRange.Range.Start.Value > item.TargetSegment.Length ? (CharIndex)item.TargetSegment.Length
                        : targetRange.Range.Start,
                        targetRange.Range.End.Value > item.TargetSegment.Length ? (CharIndex)item.TargetSegment.Length
                        : targetRange.Range.End < CharIndex.Zero ? CharIndex.Zero : targetRange.Range.End));
                LqaError.TypeInfo lqaInfo = this.getTypeInfo(lqaError, model);
                lqaErrors.Add(new LqaError(lqaError.OriginalText, lqaError.CorrectedText, lqaError.Comments, lqaInfo, doRepairedRange));
            }
            // Errors are sorted by range end, and by start when ends are equal.
            // generateOriginalTargetSegment walks them in this order and expects each range to
            // begin at or after the previous end.
            lqaErrors.Sort((a, b) => a.Range.End == b.Range.End ? a.Range.Start.CompareTo(b.Range.Start) : a.Range.End.CompareTo(b.Range.End));
            return lqaErrors;
        }

        /// <summary>
        /// Returns null when there is no model. An index of -1 means no subcategory or no severity.
        /// Severity is also left null when the model does not use severity levels. Each name is
        /// escaped for XML before it is stored.
        /// </summary>
        private LqaError.TypeInfo getTypeInfo(LQAErrorInfo lqaError, LQAModel model)
        {
            if (model == null)
            {
                return null;
            }
            string category = model.CategoryNames[lqaError.CategoryIdx];
            string subCategory = lqaError.SubCategoryIdx == -1 ? null
                : model.CategorySubcategories[category][lqaError.SubCategoryIdx];
            string severityLevel = !model.UseSeverityLevels ? null
                : lqaError.SeverityIdx == -1 ? null : model.SeverityLevelNames[lqaError.SeverityIdx];
            return new LqaError.TypeInfo(category: SecurityElement.Escape(category), subcategory: SecurityElement.Escape(subCategory), severity: SecurityElement.Escape(severityLevel));
        }

        /// <summary>
        /// The XML written has RejectedRowInfo containing NumberOfLQAErrors, RowNumber,
        /// SourceSegment and TargetSegment as HTML, and one ErrorDescription per error holding
        /// Correction (OrigText and CorrText), Comment and ErrorType.
        /// </summary>
        public void Save(XmlTextWriter xmlWriter)
        {
            var numberOfLQAErrors = this.LqaErrors?.Count ?? 0;
            xmlWriter.WriteStartElement("RejectedRowInfo");
            xmlWriter.WriteStartElement("NumberOfLQAErrors");
            xmlWriter.WriteValue(numberOfLQAErrors);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("RowNumber");
            xmlWriter.WriteValue(Row);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("SourceSegment");

            xmlWriter.WriteValue(HtmlDiffExporter.SegmentToStringForHtml(SourceSegment, false));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("TargetSegment");

            // Error ranges are in final-text positions. They are converted back to change-tracked
            // positions so that they match what the highlighting exporter expects.
            var ranges = this.LqaErrors?.Select(x => IntRange.CreateFromStartLength(x.Range.Start, x.Range.Length)).ToList() ?? new List<IntRange>();

            xmlWriter.WriteValue(HtmlDiffExporter.SegmentToStringForHtmlWithLqaHighlight(TargetSegment, ranges.Select(r => TargetSegment.FinalRange2ChangeTrackedRange(r)).ToList(), false));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("ErrorDescriptions");
            for (int i = 0; i < numberOfLQAErrors; i++)
            {
                xmlWriter.WriteStartElement("ErrorDescription");
                xmlWriter.WriteStartElement("Correction");
                xmlWriter.WriteStartElement("OrigText");
                xmlWriter.WriteStartElement("Name");
                // A numeric prefix is added only when there are several errors, so the parts of
                // each description can be matched by number.
                if (numberOfLQAErrors > 1)
                {
                    xmlWriter.WriteValue(((i + 1).ToString()) + ".&#160;");
                }
                xmlWriter.WriteValue(HtmlDiffExporter.SegmentToStringForHtml(this.LqaErrors[i].OriginalText, false));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("CorrText");
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue(HtmlDiffExporter.SegmentToStringForHtml(this.LqaErrors[i].CorrectedText, false));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("Comment");
                xmlWriter.WriteStartElement("Name");
                if (numberOfLQAErrors > 1)
                {
                    xmlWriter.WriteValue(((i + 1).ToString()) + ".&#160;");
                }
                xmlWriter.WriteValue(this.saveCommentToHtml(this.LqaErrors[i].CommentsAsString));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("ErrorType");
                xmlWriter.WriteStartElement("Name");
                if (numberOfLQAErrors > 1)
                {
                    xmlWriter.WriteValue(((i + 1).ToString()) + ".&#160;");
                }
                xmlWriter.WriteValue(LqaErrors[i].ErrorType.ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Escaping comes first so that the inserted &lt;br/&gt; tags are not escaped themselves.
        /// </summary>
        private string saveCommentToHtml(string comment)
        {
            return (SecurityElement.Escape(comment)).Replace(Environment.NewLine, "<br/>");
        }

        /// <summary>
        /// Columns are filled as follows: 0 row number, 1 source, 2 target with the original error
        /// texts, 3 revised target, 4 correction, 5 comment, 6 error type. Each error uses its own
        /// worksheet row starting at row. The return value is the number of rows used, at least 1.
        /// For example, three errors fill rows row through row+2 and return 3.
        /// </summary>
        internal int saveToExcel(Worksheet worksheet, int row, Tuple<Style, StyleFlag> rowStyleAndFlag)
        {
            worksheet.Cells[row, 0].PutValue(Row);
            this.saveSegmentToExcelCellWithLqaHighlights(worksheet.Cells[row, 1], this.SourceSegment, new List<IntRange>());
            var (targetSegment, lqaRanges) = this.generateOriginalTargetSegment();
            this.saveSegmentToExcelCellWithLqaHighlights(worksheet.Cells[row, 2], targetSegment, lqaRanges);
            var numberOfLQAErrors = this.LqaErrors?.Count ?? 0;
            for (int i = 0; i < numberOfLQAErrors; i++)
            {
                // Every revised target starts from the same rebuilt original target, so each one
                // shows only its own correction.
                var (correctedSegment, rangesForCorrectedSegment) = this.generateRevisedTargetSegment(Tuple.Create(targetSegment, lqaRanges), i);
                this.saveSegmentToExcelCellWithLqaHighlights(worksheet.Cells[row + i, 3], correctedSegment, rangesForCorrectedSegment);
                this.saveCorrectionToExcelCell(worksheet, row, i);
                worksheet.Cells[row + i, 5].PutValue((numberOfLQAErrors > 1 ? (i + 1).ToString() + ". " : "") + this.LqaErrors[i].CommentsAsString);
                worksheet.Cells[row + i, 6].PutValue((numberOfLQAErrors > 1 ? (i + 1).ToString() + ". " : "") + this.LqaErrors[i].ErrorType.ToString());
            }
            // A row with no errors still takes one worksheet row.
            var mergeCount = numberOfLQAErrors == 0 ? 1 : numberOfLQAErrors;
            this.setRowFormatting(worksheet, row, mergeCount, rowStyleAndFlag);
            return mergeCount;
        }

        private void setRowFormatting(Worksheet worksheet, int row, int mergeCount, Tuple<Style, StyleFlag> lqaStyleAndFlag)
        {
            // The row number, source and original target are shared by all error rows, so those
            // three columns are merged down over them.
            if (mergeCount > 1)
            {
                worksheet.Cells.Merge(row, 0, mergeCount, 1);
                worksheet.Cells.Merge(row, 1, mergeCount, 1);
                worksheet.Cells.Merge(row, 2, mergeCount, 1);
            }
            for (int i = 0; i < mergeCount; i++)
            {
                worksheet.Cells.Rows[row + i].ApplyStyle(lqaStyleAndFlag.Item1, lqaStyleAndFlag.Item2);
                worksheet.AutoFitRow(row + i);
            }
        }

        /// <summary>
        /// This rebuilds the target by putting each error's original text in place of its range and
        /// keeping the text between errors. It also records where each original text lands in the
        /// rebuilt segment. For example, with target "abcdef" and one error over 2..4 whose
        /// original text is "XYZ", the result is "abXYZef" with the range starting at 2 with length
        /// 3. Errors starting past the text length are dropped.
        /// </summary>
        private Tuple<Segment, List<IntRange>> generateOriginalTargetSegment()
        {
            var builder = new SegmentBuilder();
            List<IntRange> lqaRanges = new List<IntRange>();
            var lqaErrors = this.LqaErrors == null ? new List<LqaError>() : this.LqaErrors.Where(x => x.Range.Start <= TargetSegment.Text.Length).ToList();
            if (lqaErrors.Count > 0)
            {
                var index = 0;
                // shiftIndex tracks the write position in the rebuilt segment. index tracks the
                // read position in TargetSegment. They differ once an original text and its range
                // differ in length.
                var shiftIndex = 0;
                for (var i = 0; i < lqaErrors.Count; i++)
                {
                    var lqaError = lqaErrors[i];
                    var errorRange = lqaError.Range;
                    // Indexed through the filtered list, so it matches the current error.
                    var errorSegment = lqaErrors[i].OriginalText;
                    if (errorRange.Start > index)
                    {
                        var segment = TargetSegment.Subsegment(index, errorRange.Start - index);
                        builder.AppendSegment(segment);
                        shiftIndex += segment.Length;
                    }
                    builder.AppendSegment(errorSegment);
                    lqaRanges.Add(IntRange.CreateFromStartLength(shiftIndex, errorSegment.Length));
                    shiftIndex += errorSegment.Length;
                    index = errorRange.End;
                }
                // The tail after the last error is copied only when that error ends before the end
                // of the target.
                if (lqaErrors.Last().Range.End < TargetSegment.Length)
                {
                    builder.AppendSegment(TargetSegment.Subsegment(lqaErrors.Last().Range.End));
                }
            }
            else
            {
                builder.AppendSegment(TargetSegment);
            }
            return new Tuple<Segment, List<IntRange>>(builder.ToSegment(), lqaRanges);
        }

        /// <summary>
        /// Builds the revised target for one error: the original target with only that error's
        /// range replaced by its corrected text. Returns the new range for highlighting, or the
        /// unchanged segment with no ranges if the error has no range in the rebuilt target.
        /// </summary>
        private Tuple<Segment, List<IntRange>> generateRevisedTargetSegment(Tuple<Segment, List<IntRange>> originalTargetSegmentAndLqaRanges, int index)
        {
            var (originalSegment, lqaRanges) = originalTargetSegmentAndLqaRanges;
            // The ranges cover only the errors kept by generateOriginalTargetSegment.
            var lqaError = LqaErrors[index];
            // The error index is remapped to its position among the errors kept by
            // generateOriginalTargetSegment. For example, if error 1 of errors 0 to 2 was dropped,
            // error 2 counts one kept predecessor and uses lqaRanges[1].
            index = LqaErrors.Take(index).Count(x => x.Range.Start <= TargetSegment.Text.Length);
            // The unchanged original is returned when this error was dropped or has no recorded
            // range.
            if (lqaError.Range.Start > TargetSegment.Text.Length || index > lqaRanges.Count - 1)
            {
                return new Tuple<Segment, List<IntRange>>(originalSegment, new List<IntRange>());
            }
            var correctedRange = lqaRanges[index];
            var builder = new SegmentBuilder();
            // The text before and after the recorded range is taken from the rebuilt original, and
            // only the range itself is replaced with the corrected text.
            builder.AppendSegment(originalSegment.Subsegment(0, correctedRange.Start));
            builder.AppendSegment(lqaError.CorrectedText);
            builder.AppendSegment(originalSegment.Subsegment(correctedRange.End));
            var correctedRanges = IntRange.CreateFromStartLength(correctedRange.Start, lqaError.CorrectedText.Length);
            return new Tuple<Segment, List<IntRange>>(builder.ToSegment(), new List<IntRange> { correctedRanges });
        }

        /// <summary>
        /// The cell text is "original → corrected", with a numeric prefix when there are several
        /// errors. highlightStartIdx marks the start of the arrow and corrected part, and there the
        /// structural tag numbering restarts at {1}.
        /// </summary>
        private void saveCorrectionToExcelCell(Worksheet ws, int row, int correctionIndex)
        {
            var originalText = this.LqaErrors[correctionIndex].OriginalText;
            var builder = new SegmentBuilder();
            if (this.LqaErrors.Count > 1)
            {
                builder.AppendString(((correctionIndex + 1).ToString()) + ". ", null);
            }
            builder.AppendSegment(originalText);
            int highlightStartIdx = builder.Length;
            builder.AppendString(" → ", null);
            // The last 3 characters are the space, arrow and space just appended.
            builder.SetFormatting(builder.Length - 3, 3, 31, false);
            builder.AppendSegment(this.LqaErrors[correctionIndex].CorrectedText);
            this.saveSegmentToExcelCell(ws.Cells[row + correctionIndex, 4], builder.ToSegment(), highlightStartIdx);
            // Arrows inside the original text are counted so that the search below can skip them
            // and reach the separator arrow in the rendered cell string.
            var numberOfArrows = originalText.Text.ToString().Count(ch => ch.Equals('→'));
            int arrowCounter = 0;
            int highlightIndex = 0;
            var highlightedString = ws.Cells[row + correctionIndex, 4].StringValue;
            for (int i = 0; i < highlightedString.Length; i++)
            {
                if (highlightedString[i].Equals('→'))
                {
                    if (numberOfArrows == arrowCounter)
                    {
                        highlightIndex = i;
                        break;
                    }
                    else
                    {
                        arrowCounter++;
                    }
                }
            }
            // Only the separator arrow character found above is given the highlight color.
            ws.Cells[row + correctionIndex, 4].Characters(highlightIndex, 1).Font.Color = ExcelLqaHighlightColor;
        }

        private void saveSegmentToExcelCell(Cell cell, Segment segment, int resetStructuralTagCounterAt = 0)
        {
            this.saveSegmentToExcelCellWithLqaHighlights(cell, segment, new List<IntRange>(), resetStructuralTagCounterAt);
        }

        /// <summary>
        /// Each final-text character is turned into display text. Inline tags become &lt;name&gt;,
        /// &lt;/name&gt; for end tags, or &lt;name/&gt; for the Double type. Structural tags become
        /// {1}, {2} and so on. Other characters are written as they are. The characterStyles list
        /// gets one entry per output character, which is the pairing applyFormattingToExcelCell
        /// depends on.
        /// </summary>
        private void saveSegmentToExcelCellWithLqaHighlights(Cell cell, Segment segment, List<IntRange> lqaRanges, int resetStructuralTagCounterAt = 0)
        {
            var textStringBuilder = new StringBuilder();
            var characterStyles = new List<CharacterStyle>(segment.FinalText.Length);
            int structtagIdx = 1;
            // Index markers are numbered from 1 only when there are at least two ranges. A single
            // range is highlighted without a number.
            var currentLqaIndex = lqaRanges.Count > 1 ? 1 : -1;
            for (int i = 0; i < segment.FinalText.Length; i++)
            {
                if (i == resetStructuralTagCounterAt)
                {
                    structtagIdx = 1;
                }
                FormattedChar c = segment.FinalText[i];

                var charString = "";
                if (c.IsInlineTag)
                {
                    InlineTag inlineTag = segment.FinalView.GetInlineTagAtPos(i);
                    charString = "<" + (inlineTag.TagType == InlineTagTypes.End ? "/" : "") + inlineTag.Name + (inlineTag.TagType == InlineTagTypes.Double ? "/" : "") + ">";

                }
                else if (c.IsStructuralTag)
                {
                    charString = $"{{{structtagIdx++}}}";
                }
                else
                {
                    charString = c.CharValue.ToString();
                }

                textStringBuilder.Append(charString);
                // Range membership is tested against the final-text position i, not against the
                // output string position, so one tag character that expands to several output
                // characters is highlighted as a whole.
                var lqaPart = lqaRanges.Any(x => x.Start <= i && x.End > i);
                for (int j = 0; j < charString.Length; j++)
                {
                    var cStyle = lqaPart ? CharacterStyle.LqaError : CharacterStyle.None;
                    cStyle |= (c.IsInlineTag || c.IsStructuralTag) ? CharacterStyle.Tag : CreateCharacterStyleFromFlags(c.Flags);
                    characterStyles.Add(cStyle);
                }
                // After the character that ends one or more ranges, their running numbers are
                // appended. For example, two ranges ending at the same character while the counter
                // is 1 append "1,2".
                var lqaIndices = lqaRanges.Count(x => x.End == i + 1);
                if (lqaIndices > 0 && currentLqaIndex != -1)
                {
                    var indexString = new StringBuilder(currentLqaIndex.ToString());
                    currentLqaIndex++;
                    for (int j = 1; j < lqaIndices; j++)
                    {
                        indexString.Append("," + currentLqaIndex++);
                    }
                    textStringBuilder.Append(indexString.ToString());
                    for (int j = 0; j < indexString.Length; j++)
                    {
                        characterStyles.Add(CharacterStyle.LqaIndex);
                    }
                }

            }
            cell.PutValue(textStringBuilder.ToString());
            applyFormattingToExcelCell(cell, characterStyles);
        }

        /// <summary>
        /// Bits 1, 2, 4, 8 and 16 of the character flags map to bold, italic, underlined,
        /// superscript and subscript. Any other bits are ignored.
        /// </summary>
        private static CharacterStyle CreateCharacterStyleFromFlags(byte flags)
        {
            var cStyle = CharacterStyle.None;
            if ((flags & 1) != 0)
            {
                cStyle |= CharacterStyle.Bold;
            }
            if ((flags & 2) != 0)
            {
                cStyle |= CharacterStyle.Italic;
            }
            if ((flags & 4) != 0)
            {
                cStyle |= CharacterStyle.Underlined;
            }
            if ((flags & 8) != 0)
            {
                cStyle |= CharacterStyle.Superscript;
            }
            if ((flags & 16) != 0)
            {
                cStyle |= CharacterStyle.Subscript;
            }

            return cStyle;
        }

        /// <summary>
        /// Consecutive characters with the same style are grouped into runs, and each run gets one
        /// Characters call. The last run is formatted after the loop. An empty style list leaves
        /// the cell unformatted.
        /// </summary>
        private static void applyFormattingToExcelCell(Cell cell, List<CharacterStyle> characterStyles)
        {
            if (!characterStyles.Any())
            {
                return;
            }

            CharacterStyle currentStyle = characterStyles[0];
            int currentStartChar = 0;
            for (int i = 1; i < characterStyles.Count; i++)
            {
                var newStyle = characterStyles[i];
                if (newStyle != currentStyle)
                {
                    Font font = cell.Characters(currentStartChar, i - currentStartChar).Font;
                    applyFormattingToCharacters(currentStyle, font);
                    currentStyle = newStyle;
                    currentStartChar = i;
                }
            }
            Font newFont = cell.Characters(currentStartChar, characterStyles.Count - currentStartChar).Font;
            applyFormattingToCharacters(currentStyle, newFont);
        }

        private static void applyFormattingToCharacters(CharacterStyle style, Font font)
        {
            // LQA error text and index markers are always bold, and index markers are also
            // superscript.
            font.IsBold = style.HasFlag(CharacterStyle.Bold) || style.HasFlag(CharacterStyle.LqaError) || style.HasFlag(CharacterStyle.LqaIndex);
            font.IsItalic = style.HasFlag(CharacterStyle.Italic);
            // Underline is only turned on here, never turned off.
            if (style.HasFlag(CharacterStyle.Underlined) || style.HasFlag(CharacterStyle.LqaError))
            {
                font.Underline = FontUnderlineType.Single;
            }
            font.IsSuperscript = style.HasFlag(CharacterStyle.Superscript) || style.HasFlag(CharacterStyle.LqaIndex);
            font.IsSubscript = style.HasFlag(CharacterStyle.Subscript);
            // The LQA highlight color takes precedence over the tag color when a character is
            // both.
            if (style.HasFlag(CharacterStyle.LqaError) || style.HasFlag(CharacterStyle.LqaIndex))
            {
                font.Color = ExcelLqaHighlightColor;
            }
            else if (style.HasFlag(CharacterStyle.Tag))
            {
                font.Color = ExcelTagColor;
            }
        }

        #region binarySeriazile
        /// <summary>
        /// This is the bit in the flag header that records whether an error array follows the
        /// segments.
        /// </summary>
        private const int LqaErrorsExistsFlag = 0x01;

        /// <summary>
        /// The layout is: flags, compact row number, source segment, target segment, and then the
        /// error array if the flag is set. The ByteBuffer constructor below reads the fields in
        /// exactly this order.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);
            if (this.LqaErrors != null)
            {
                flags.SetFlag(LqaErrorsExistsFlag);
            }
            flags.SaveFlags();
            buf.WriteCompactNumber(this.Row);
            this.SourceSegment.CompactSave(buf);
            this.TargetSegment.CompactSave(buf);
            if (this.LqaErrors != null)
            {
                buf.CompactSaveArray(this.lqaErrors, false);
            }
        }
        public LQARowInfo(ByteBuffer buf)
        {
            // The flags must be read first, because they decide whether an error array is read
            // after the two segments.
            CompactSerializationHelper flags = new CompactSerializationHelper(buf);
            this.Row = buf.ReadCompactNumber();
            this.SourceSegment = new Segment(buf);
            this.TargetSegment = new Segment(buf);
            if (flags.IsFlagSet(LqaErrorsExistsFlag))
            {
                this.lqaErrors = buf.CreateAndCompactLoadArray(false, b => new LqaError(b)).ToList();
            }
        }


        #endregion
    }
}
