/*
 * Imports a delimited text file. It parses the file character by character into rows of raw fields
 * that keep their quotes, checks the configured column mappings against the field count, and
 * writes a skeleton copy in which translatable cells become a fixed placeholder. It then renders
 * an HTML preview split over several files and hands the rows to a section creator. ImportDocument
 * drives these steps in order, and the skeleton step adds a NotImported mapping to the shared
 * config for each unmapped field position; later steps and the returned result see that change.
 * HandleQuotes strips the outer quote layer that the reader leaves in each field and is used by
 * the skeleton, preview and condition checks. The skeleton and preview methods also take an
 * optional sheet name and cell cache for workbook cells, but ImportDocument calls them without a
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security;
using System.Text;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MuLiDelimited.Properties;
using RentaZo.Server.Api.DocConverters.Model;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// Class for importing a CSV file.
    /// </summary>
    internal class CsvImport
    {
        /// <summary>
        /// File reads and writes made by this class, and by the preview splitter it creates, go
        /// through this abstraction.
        /// </summary>
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Set by ImportDocument as the inverse of MustNotEmitBreakingWS and passed to
        /// SectionCreator and PreviewHelper; preview methods called before ImportDocument see the
        /// default false.
        /// </summary>
        private bool CanEmitBreakingWS;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public CsvImport()
        {
            // Every instance uses the shared DocConverterFileSystem.Default.
            fileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Runs the import steps in a fixed order and reports progress at 25, 50, 75 and 99 out of
        /// 100. A field count mismatch in the file or a mapping beyond the first row's field count
        /// throws and ends the import, while a preview failure does not.
        /// </summary>
        public ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, MuLiDelimitedConfig config)
        {
            this.CanEmitBreakingWS = !pbio.MustNotEmitBreakingWS;
            //Progress
            pbio.ProgressListener.MaxProgress = 100;
            //0
            string filePath = pbio.FilePath;
            Encoding currentEncoding;
            // The BOM check opens the file on its own; its result is saved with the detected
            // encoding in the aggregate skeleton info.
            var bomEncountered = checkBom(filePath);
            // currentEncoding is the encoding the reader ended on, so a byte order mark in the
            // file takes precedence over the configured code page.
            var rows = this.ReadRowsFromFile(filePath, config.CsvConfig.Separator, config.CsvConfig.ImportCodePage.GetEncoding(), out currentEncoding, pbio.ProgressListener);
            // Gives a logged, localized error when a mapped column lies beyond the first row's
            // field count; without it, later lookups such as row[columnNumber] in
            // isActualTargetSegment would fail with a plain index error instead.
            validateColumnMeanings(rows, config, pbio.ProgressListener);
            //25
            pbio.ProgressListener.CurrentProgress = 25;
            // The skeleton is written in the detected encoding. This call also adds NotImported
            // entries to config.ColMappings for unmapped columns, before SectionCreator reads the
            // config.
            this.CreateSkeletonFile(rows, Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"), config, currentEncoding);
            //50
            pbio.ProgressListener.CurrentProgress = 50;
            Exception previewCreationError;
            // Preview errors are caught inside CreatePreview and come back as a state and an
            // exception, so a failed preview does not stop the import.
            var previewState = this.CreatePreview(rows, config, Path.Combine(pbio.PreviewStorageDir, "doc"),
                out previewCreationError);
            //75
            pbio.ProgressListener.CurrentProgress = 75;
            // This dictionary is passed to CreateSectionsFromRows and afterwards handed to
            // ITagPreviewInformationCreator, which saves the table into the preview folder.
            Dictionary<string, ExITagPreviewInfo> exITagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
            var segmentCreator = new SectionCreator(config, null, pbio.ProgressListener, CanEmitBreakingWS);
            var result = segmentCreator.CreateSectionsFromRows(rows, pbio.ProgressListener, exITagPreviewInfos, null);
            
            // The part breakers are read from the section creator after CreateSectionsFromRows has
            // run.
            AggregateSkeletonInfo aggregateSkeletonInfo = new AggregateSkeletonInfo(segmentCreator.SegmentPartBreakers);
            aggregateSkeletonInfo.SaveAggregateSkeletonInfo(pbio.SkeletonStorageDir, currentEncoding, bomEncountered);

            var exITagInfoCreater = new ITagPreviewInformationCreator(exITagPreviewInfos);
            exITagInfoCreater.SaveITagTransformationTable(pbio.PreviewStorageDir);

            // The result also carries the config object that the skeleton step changed.
            result.PreviewSucceeded = previewState;
            result.PreviewCreationError = previewCreationError;
            pbio.ProgressListener.CurrentProgress = 99;
            result.ConfigAfterImport = config;
            return result;
        }

        /// <summary>
        /// Writes the file with every translatable cell replaced by the placeholder
        /// "RentaZoTargetColumnLbl". All other cells keep their value, requoted where needed. The
        /// header row, when configured, is copied unchanged.
        /// </summary>
        public void CreateSkeletonFile(List<string[]> rows, string path, MuLiDelimitedConfig config, Encoding encoding, string sheetName = null, WorkBookCellInfoCache cache = null)
        {
            // File.Create replaces any existing file at the path.
            using (var stream = fileSystem.File.Create(path))
            {
                using (var file = new StreamWriter(stream, encoding))
                {
                    // Workbook-only state: the sheet's position and the workbook row number of
                    // each entry in rows. For CSV input both keep their defaults, so mapping sheet
                    // 0 is used and no formatting ranges are shifted.
                    List<int> realRowIndeces = new List<int>();
                    int sheetIndex = 0;
                    // A cache means workbook input, which needs a sheet name to look up the sheet
                    // index and row numbers.
                    if (cache != null)
                    {
                        if (sheetName == null)
                            throw new Exception("Sheet name must be defined in case of excel import");
                        sheetIndex = cache.SheetIndex(sheetName, !config.IsExcel || config.ExcelConfig.ImportHiddenSheets);
                        realRowIndeces = cache.GetRealRowIndecesOnSheet(sheetName);
                    }
                    
                    // Header fields are never replaced by the placeholder, even in target columns.
                    if (config.FirstRowContainsColumnNames && rows.Count > 0)
                    {
                        for (int i = 0; i < rows[0].Length; i++)
                        {
                            if (i != 0)
                            {
                                file.Write(config.CsvConfig.Separator);
                            }
                            string content;
                            // Header fields are unquoted strictly; a field with a stray quote such
                            // as ab"c makes HandleQuotes throw, and the raw text is kept and then
                            // passed to the requoting helper.
                            try
                            {
                                content = HandleQuotes(rows[0][i]);
                            }
                            catch(FormatException)
                            {
                                content = rows[0][i];
                            }
                            file.Write(TextTools.QuoteForCSVExportIfNecessary(content, config.CsvConfig.Separator));
                        }
                        file.Write(Environment.NewLine);
                    }
                    // rowIndex stays the index into rows, which is also the row value passed to
                    // the cache lookups below.
                    for (int rowIndex = config.FirstRowContainsColumnNames ? 1 : 0; rowIndex < rows.Count; rowIndex++)
                    {

                        var currentRow = rows[rowIndex];
                        for (int fieldIndex = 0; fieldIndex < currentRow.Length; fieldIndex++)
                        {
                            if (fieldIndex != 0)
                            {
                                file.Write(config.CsvConfig.Separator);
                            }
                            ColumnImportInfo currentColumnInfo = null;
                            var currentCol = MuLiDelimitedConfig.GetExcelColumnLetter(fieldIndex);
                            // A field position with no mapping gets a NotImported entry stored in
                            // the config, so the same column is found mapped on later rows and by
                            // later import steps.
                            if (config.ColMappings[sheetIndex].HasDefinition(currentCol))
                            {
                                currentColumnInfo = config.ColMappings[sheetIndex][currentCol];
                            }
                            else
                            {
                                currentColumnInfo = new ColumnImportInfo
                                    {
                                        MeaningRaw = (int) ColumnMeaning.NotImported
                                    };
                                config.ColMappings[sheetIndex].AddColumnMeaning(currentCol, currentColumnInfo);
                            }

                            // Only imported workbook columns are unescaped, and the unescaped text
                            // is written back into rows, so later users of rows see it too.
                            if (config.IsExcel && currentColumnInfo.MeaningRaw != (int)ColumnMeaning.NotImported)
                            {
                                XmlEscapeHelper.TextWithUnescapedChars textWithEscapedRanges = XmlEscapeHelper.UnescapeUSEscapedChars(currentRow[fieldIndex], true);
                                currentRow[fieldIndex] = textWithEscapedRanges.Text;
                                // The cell id passed on is the column name followed by the
                                // workbook row number of this row; rows without a known row number
                                // keep their formatting ranges.
                                if (cache != null && realRowIndeces != null && rowIndex < realRowIndeces.Count)
                                {
                                    shiftFormattingRanges(cache, sheetIndex, textWithEscapedRanges.Ranges,
                                        currentCol + realRowIndeces[rowIndex]);
                                }
                            }

                            // Strict unquoting with fallback to the raw text, as for the header;
                            // the target check below unquotes the cell on its own.
                            string value;
                            try
                            {
                                value = HandleQuotes(currentRow[fieldIndex]);
                            }
                            catch (FormatException)
                            {
                                value = currentRow[fieldIndex];
                            }
                            bool ignoredCell = false;
                            if (cache != null)
                            {
                                ignoredCell = cache.IsCellIgnored(sheetName, rowIndex, fieldIndex);
                            }

                            // A cell becomes the placeholder when it is a non-blank cell of the
                            // selected target language or a non-blank in-place translated cell,
                            // and is neither marked ignored in the cache nor excluded by its
                            // column's condition. The target branch looks up the condition by the
                            // mapping's ForColumn, the in-place branch by the current column name.
                            if (isActualTargetSegment(cache, currentColumnInfo, sheetName, currentRow, rowIndex, config)
                                 && !ignoredCell
                                 && !IgnoreBasedOnCondition(cache, currentColumnInfo.ForColumn, sheetName, sheetIndex, rowIndex, config, currentRow)
                                 )
                            {
                                file.Write("RentaZoTargetColumnLbl");
                            }
                            else if (isInPlaceTranslatedSegment(currentColumnInfo, value)
                                     && !ignoredCell && !IgnoreBasedOnCondition(cache, currentCol, sheetName, sheetIndex, rowIndex, config, currentRow)
                                     ) 
                            {
                                file.Write("RentaZoTargetColumnLbl");
                            }
                            else 
                            {
                                // Everything else, including empty target cells, is written as the
                                // unquoted value requoted for the separator.
                                file.Write(TextTools.QuoteForCSVExportIfNecessary(value, config.CsvConfig.Separator));
                            }
                        }
                        file.Write(Environment.NewLine);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the inline formatting ranges of one cached cell so they fit its text after
        /// unescaping shortened it. Escaped spans starting before a range shift its start left by
        /// their length, and spans starting inside it shrink its length. Example: a range at 10
        /// with length 5 and escaped spans at 2 (length 3) and 12 (length 1) becomes a range at 7
        /// with length 4.
        /// </summary>
        private static void shiftFormattingRanges(WorkBookCellInfoCache cache, int sheetIndex, List<IntRange> escapedRanges, string cellIndex)
        {
            // The first cached entry with this sheet index and cell id is the one changed; the new
            // lists replace the old ones on that object.
            var cellInfo = cache.ExtraCellData.ExtraCellInfos.FirstOrDefault(c => c.SheetIndex == sheetIndex && c.CellIndex == cellIndex);
            // Cells without inline formatting, or text in which nothing was unescaped, keep their
            // ranges as they are.
            if (cellInfo == null || !cellInfo.HasInlineFormatting || escapedRanges == null || !escapedRanges.Any())
                return;

            var newFlagsTags = new List<FormattingFlagsRange>();
            foreach (FormattingFlagsRange flagsTagRange in cellInfo.FormattingFlagsTags)
            {
                int lengthBeforeStart = 0;
                int escapedInRange = 0;
                foreach (var escapedRange in escapedRanges)
                {
                    // An escape that starts exactly at the range start counts as inside the range.
                    if (escapedRange.Start < flagsTagRange.Range.Start) 
                    {
                        lengthBeforeStart += escapedRange.Length;
                    } 
                    else if (escapedRange.Start >= flagsTagRange.Range.Start) 
                    {
                        if (escapedRange.Start < flagsTagRange.Range.End)
                        {
                            escapedInRange += escapedRange.Length;
                        } 
                    }
                }
                newFlagsTags.Add(new FormattingFlagsRange(IntRange.CreateFromStartLength(flagsTagRange.Range.Start - lengthBeforeStart, flagsTagRange.Range.Length - escapedInRange), flagsTagRange.Flags));
            }
            var newInlineTags = new List<FormattingInlineTagRange>();
            // Inline tag ranges are moved by the same rule as the flag ranges above, keeping their
            // name and id.
            foreach (FormattingInlineTagRange inlineTagRange in cellInfo.FormattingInlineTags)
            {
                int lengthBeforeStart = 0;
                int escapedInRange = 0;
                foreach (var escapedRange in escapedRanges)
                {
                    if (escapedRange.Start < inlineTagRange.Range.Start) 
                    {
                        lengthBeforeStart += escapedRange.Length;
                    } 
                    else if (escapedRange.Start >= inlineTagRange.Range.Start) 
                    {
                        if (escapedRange.Start < inlineTagRange.Range.End)
                        {
                            escapedInRange += escapedRange.Length;
                        }
                    }
                }
                newInlineTags.Add(new FormattingInlineTagRange(IntRange.CreateFromStartLength(inlineTagRange.Range.Start - lengthBeforeStart, inlineTagRange.Range.Length - escapedInRange), inlineTagRange.Name, inlineTagRange.Id));
            }
            
            
            cellInfo.FormattingFlagsTags = newFlagsTags;
            cellInfo.FormattingInlineTags = newInlineTags;
        }

        /// <summary>
        /// Checks only the mappings of the first sheet against the first row's field count;
        /// ReadRowsFromFile already makes every row match that count.
        /// </summary>
        private void validateColumnMeanings(List<string[]> rows,MuLiDelimitedConfig config, IProgressContext progressListener)
        {
            // An empty file gives nothing to check against, so any mapping passes.
            if (rows == null || rows.Count == 0)
                return;
            int maxColumnCnt = rows[0].Length;
            var cols = config.ColMappings[0].GetAllImportedColumns();
            foreach (var columnIndexString in cols)
            {
                // With 3 fields per row only column numbers below 3 pass; a mapped column at or
                // past that number is logged and then thrown, which ends the import.
                if (MuLiDelimitedConfig.GetNumberFromExcelColumn(columnIndexString) >= maxColumnCnt)
                {
                    string warnMessage = String.Format(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.CSV.ColumnMappings.OutOfRange.Message"), columnIndexString, maxColumnCnt);
                    progressListener.LogError(warnMessage);
                    throw new Exception(warnMessage);
                }
            }
        }

        /// <summary>
        /// Checks whether a column is an actual target language column. If yes we shouldn't apply segmentation in there. 
        /// For Excel, the segmentation is skipped by placeholder injection, for CSV it is skipped by the in-place translation marker
        /// </summary>
        /// <returns>whether the column belongs to the import target language</returns>
        private bool isActualTargetSegment(WorkBookCellInfoCache cache, ColumnImportInfo currentColInfo, string sheetName, string[] row, int rowIndex, MuLiDelimitedConfig config)
        {
            if (currentColInfo == null)
            {
                return false;
            }
            var meaningRaw = currentColInfo.MeaningRaw;
            if (meaningRaw != (int)ColumnMeaning.Target)
            {
                return false;
            }
            // Target columns of other languages keep their text in the skeleton.
            if (currentColInfo.Lang.LangCode != config.SelectedTargetLanguage)
            {
                return false;
            }
            var columnNumber = MuLiDelimitedConfig.GetNumberFromExcelColumn(currentColInfo.ForColumn);
            // The cell is read by the mapping's own column, unescaped and leniently unquoted, so a
            // stray quote does not throw here.
            var value = HandleQuotes(XmlEscapeHelper.UnescapeUSEscapedChars(row[columnNumber], true).Text, true);
            // All is true on an empty string, so an empty cell, like one holding only white space,
            // is not a target segment and keeps its text.
            if (value.All(c => CharType.IsWhiteSpace(c)))
            {
                return false;
            }
            // In a workbook, a cell the cache marks as ignored keeps its content.
            if (cache != null)
            {
                var ci = cache.GetCell(sheetName, rowIndex, columnNumber);
                if (ci != null && ci.IsIgnored)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// In-place translated cells count only when the already unquoted value has some
        /// non-white-space text.
        /// </summary>
        private bool isInPlaceTranslatedSegment(ColumnImportInfo columnImportInfo, string value)
        {
            return columnImportInfo != null && columnImportInfo.MeaningRaw == (int) ColumnMeaning.InPlaceTranslated && !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Determines whether a cell needs to be ignored on the given column, based on the conditions of that column
        /// </summary>
        /// <returns>Whether cell needs to be ignored</returns>
        internal static bool IgnoreBasedOnCondition(WorkBookCellInfoCache cache, string header, string sheetName,
             int sheetIndex, int rowIndex, MuLiDelimitedConfig config, string[] rowInCsv)
        {
            // The condition comes back as a pair of the condition column name and its settings; an
            // empty name means the column has no condition, so nothing is ignored.
            var conditionTuple = config.ColMappings.GetConditionHeader(header, sheetIndex);
            if (string.IsNullOrEmpty(conditionTuple.Key))
            {
                return false;
            }
            var conditionColNumber = MuLiDelimitedConfig.GetNumberFromExcelColumn(conditionTuple.Key);
            // With a cache the condition cell is looked up in the workbook, and a missing cell
            // never matches.
            if (cache != null)
            {
                CellInfo conditionCell = cache.GetCell(sheetName, rowIndex, conditionColNumber);
                if (conditionCell == null)
                {
                    return false;
                }
                // Matches on the value that the cache marks as relevant for conditions. In CSV
                // mode the field is compared with its outer quotes removed.
                return conditionTuple.Value.ConditionStrings.Contains(conditionCell.ConditionRelevantValue);
            }
            else
            {
                // A condition column beyond the end of this CSV row never matches.
                if (conditionColNumber >= rowInCsv.Length)
                {
                    return false;
                }
                // A doubled quote inside an unwrapped field is collapsed to one before the
                // comparison.
                return conditionTuple.Value.ConditionStrings.Contains(HandleQuotes(rowInCsv[conditionColNumber], true));
            }
        }
        
        /// <summary>
        /// Reads all rows from a CSV file.
        /// </summary>
        /// <param name="filePath">Path of the CSV file.</param>
        /// <param name="separator">Character that is used to separate fields in a record.</param>
        /// <param name="encoding">The encoding that is used to read the CSV file. If this is null, then UTF8 is used.</param>
        /// <param name="currentEncoding">If the encoding in the encoding parameter does not point to the correct encoding in the file, this is where it will be determined.</param>
        /// <returns>The rows stored in the file.</returns>
        public List<string[]> ReadRowsFromFile(string filePath, char separator, Encoding encoding, out Encoding currentEncoding, IProgressContext pl = null)
        {
            // Parses the text as a small state machine: inQuote tracks whether the reader is
            // inside a quoted part, beginningOfField whether no character of the current field has
            // been read yet. Fields keep their surrounding quotes and doubled inner quotes, to be
            // removed later by HandleQuotes. Every row must have as many fields as the first row,
            // otherwise a FormatException ends the read. Example: the line "a ""b""",c gives the
            // fields "a ""b""" and c.
            List<string[]> rows = new List<string[]>();
            using (var stream = fileSystem.File.OpenRead(filePath))
            {
                // With detectEncodingFromByteOrderMarks set, a byte order mark in the file
                // overrides the passed encoding; without one, the passed encoding, or UTF-8 when
                // null, is used.
                using (var sr = new StreamReader(stream, encoding ?? Encoding.UTF8, detectEncodingFromByteOrderMarks: true))
                {
                    List<string> currentLine = new List<string>();
                    bool inQuote = false;
                    bool beginningOfField = true;
                    bool warnedQuote = false;
                    int characterRead;
                    string currentElement = String.Empty;
                    while ((characterRead = sr.Read()) != -1)
                    {
                        switch (characterRead)
                        {
                            // Outside quotes, a CR directly followed by LF is dropped so that CRLF
                            // ends the row once, at the LF. A lone CR, or any CR inside quotes,
                            // stays in the field.
                            case '\x0d':
                                if (!inQuote && sr.Peek() == '\x0a')
                                {
                                    break;
                                }
                                currentElement += ((char) characterRead).ToString();
                                break;
                            // An LF outside quotes closes both the field and the row; the continue
                            // skips the reset of beginningOfField below, so the next field starts
                            // fresh.
                            case '\x0a':
                                if (!inQuote)
                                {
                                    beginningOfField = true;
                                    currentLine.Add(currentElement);
                                    currentElement = String.Empty;
                                    // An empty line in the middle of the file becomes a row with
                                    // one empty field, which fails this check unless the file has
                                    // a single column.
                                    if(rows.Count > 0 && rows[0].Length != currentLine.Count)
                                        throw new FormatException(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.CSV.FieldCountMismatch.Message"));
                                    rows.Add(currentLine.ToArray());
                                    currentLine.Clear();
                                    warnedQuote = false;
                                    continue;
                                }
                                else
                                {
                                    currentElement += ((char) characterRead).ToString();
                                }
                                break;
                            // Every quote character is kept in the field text.
                            case '"':
                                currentElement += ((char) characterRead).ToString();
                                if (inQuote)
                                {
                                    // Inside quotes, a quote not followed by another closes the
                                    // quoted part; a pair is kept as two quotes and the second is
                                    // consumed so it cannot close the field.
                                    if (sr.Peek() != '"')
                                    {
                                        inQuote = false;
                                        warnedQuote = false;
                                    }
                                    else
                                    {
                                        //we add an extra bit so that the dealing of the stripping of the top-level layer of
                                        //quotations is handled much easier later on
                                        currentElement += "\"";
                                        sr.Read(); //We skip the immediate next character as we already know what it is and now we do something about it
                                    }
                                }
                                else if (beginningOfField)
                                {
                                    inQuote = true;
                                }
                                else
                                {
                                    // A quote in the middle of an unquoted field is kept as text
                                    // and only warned about, with 1-based field and row numbers;
                                    // warnedQuote limits this to one warning until the row ends or
                                    // a quoted part closes.
                                    if (!warnedQuote && pl != null)
                                    {
                                        pl.LogWarningLocalized(ExceptionMessageSources.DefaultSource, "MuLiDelimitedConverter.QuoteInNotEnclosedField", currentLine.Count + 1, rows.Count + 1);
                                        warnedQuote = true;
                                    }
                                }
                                break;
                            default:
                                // The separator splits fields only outside quotes; inside them it
                                // is part of the text.
                                if (!inQuote && separator == characterRead)
                                {
                                    beginningOfField = true;
                                    currentLine.Add(currentElement);
                                    currentElement = String.Empty;
                                    continue;
                                }
                                else
                                {
                                    currentElement += ((char)characterRead).ToString();
                                }
                                break;
                        }
                        // Once a character has been taken into the field, a later quote no longer
                        // opens a quoted part.
                        if (beginningOfField)
                        {
                            beginningOfField = false;
                        }
                    }
                    // The last row needs no line break. A file ending in a line break leaves
                    // nothing pending here, so no empty row is added.
                    if (currentLine.Count > 0 || !String.IsNullOrEmpty(currentElement))
                    {
                        currentLine.Add(currentElement);
                        currentElement = String.Empty;
                    }
                    // The final row is held to the same field count as the first row.
                    if (currentLine.Count > 0 && rows.Count > 0 && rows[0].Length != currentLine.Count)
                        throw new FormatException(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.CSV.FieldCountMismatch.Message"));
                    if (currentLine.Count > 0)
                    {
                        rows.Add(currentLine.ToArray());
                    }
                    // Read after all text is consumed, so it reflects any byte order mark that was
                    // found.
                    currentEncoding = sr.CurrentEncoding;
                }
                return rows;
            }
        }

        /// <summary>
        /// Handles quoting for MuLi CSVs.
        /// </summary>
        public static string HandleQuotes(string content, bool suppressExceptions = false)
        {
            // Removes one quote layer from a field as the reader stores it. A field wrapped in
            // quotes loses the outer pair and has each doubled quote collapsed, so "a ""b"""
            // becomes a "b". Null and empty input come back unchanged.
            string returnable = content;
            if (!String.IsNullOrEmpty(returnable))
            {
                if (returnable[0] == '"' && returnable[content.Length - 1] == '"' && content.Length > 1)
                {
                    returnable = returnable.Substring(1, content.Length - 2).Replace("\"\"", "\"");
                }
                else
                {
                    // An unwrapped field containing a quote, such as ab"c or a lone quote
                    // character, throws in strict mode; lenient mode collapses doubled quotes and
                    // keeps single ones.
                    if (!suppressExceptions && returnable.Contains('"'))
                        throw new FormatException(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.QuoteInNotEnclosedField.NoParameters.Error"));
                    if(suppressExceptions)
                        returnable = returnable.Replace("\"\"", "\"");
                }
            }
            return returnable;
        }

        /// <summary>
        /// Writes the head and body opening tag of the preview.
        /// </summary>
        /// <param name="sw">Output stream.</param>
        public void WritePreviewFileHeaderAndOpenBodyTag(StreamWriter sw)
        {
            // AutoFlush is turned off so the whole head goes out in the one flush at the end.
            sw.AutoFlush = false;
            sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            sw.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            sw.WriteLine("<head>");
            sw.WriteLine("\t<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />");
            sw.WriteLine("\t<link href=\"muliPreview.css\" rel=\"stylesheet\" type=\"text/css\" />");
            sw.WriteLine("</head>");
            sw.WriteLine("<body>");
            sw.Flush();
        }

        /// <summary>
        /// Writes the body and html closing tags of the preview.
        /// </summary>
        /// <param name="sw">Output stream.</param>
        public void WriteBodyAndHtmlClosingTags(StreamWriter sw)
        {
            sw.WriteLine("</body>");
            sw.WriteLine("</html>");
            sw.Flush();
        }

        /// <summary>
        /// Adds a record to a html issue list.
        /// </summary>
        /// <param name="writer">Html file.</param>
        /// <param name="allRows">Content of the CSV file as rows and columns.</param>
        /// <param name="rowIndex">Index of the row that should be printed.</param>
        /// <param name="index">Reference to the label that is to be printed next to source segment.</param>
        /// <param name="config">Configuration object.</param>
        public int AddContentToPreviewBody_SingleRow(StreamWriter writer, List<string[]> allRows, int rowIndex, ref int index, MuLiDelimitedConfig config, string sheetName = null, WorkBookCellInfoCache cache = null)
        {
            // Renders only the row at rowIndex; with a header row configured, rowIndex 0 renders
            // nothing because that row is the header.
            return AddContentToPreviewBody(writer, allRows, rowIndex, 1, ref index, config, sheetName, cache);
        }

        /// <summary>
        /// Adds a record to a html issue list.
        /// </summary>
        /// <param name="writer">Html file.</param>
        /// <param name="allRows">Content of the CSV file as rows and columns.</param>
        /// <param name="skip">Skip this many rows</param>
        /// <param name="take">Take this many rows</param>
        /// <param name="index">Reference to the label that is to be printed next to source segment.</param>
        /// <param name="config">Configuration object.</param>
        public int AddContentToPreviewBody(StreamWriter writer, List<string[]> allRows, int skip, int take, ref int index, MuLiDelimitedConfig config, string sheetName = null, WorkBookCellInfoCache cache = null)
        {
            // Builds the HTML for the selected rows in a PreviewHelper and writes it to writer in
            // one call. Each record gets one table with an entry per shown source column: the cell
            // id, the source text, and the related target, other source, comment, context, length
            // limit, subtitle and not imported columns.
            int sheetIndex = 0;
            bool hasMultipleSheets = false;
            if (cache != null)
            {
                if (sheetName == null)
                    throw new Exception("Sheet name must be defined in case of excel import");
                sheetIndex = cache.SheetIndex(sheetName, !config.IsExcel || config.ExcelConfig.ImportHiddenSheets);
                hasMultipleSheets = cache.SheetNames.Count > 1;
            }
            // skip and take select rows from allRows. The header row is dropped only when the
            // selection starts at row 0, while headerRow is taken from allRows[0] regardless of
            // skip, so column titles are there for any selection.
            List<string[]> rows = allRows.Skip(skip).Take(take).ToList();
            string sourceColumnHeader = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Preview.Source");
            string contextHeader = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Preview.ID");
            string lenghtLimitString = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Preview.LengthLimit.Text");
            string targetLangString = LocalizedStrings.ColumnMeaningStrings[(int)ColumnMeaning.Target];
            string commentString = LocalizedStrings.ColumnMeaningStrings[(int)ColumnMeaning.Comment];
            string notImportedStringString = LocalizedStrings.ColumnMeaningStrings[(int)ColumnMeaning.NotImported];
            string subtitleStartString = LocalizedStrings.ColumnMeaningStrings[(int)ColumnMeaning.SubtitleStart];
            string subtitleEndString = LocalizedStrings.ColumnMeaningStrings[(int)ColumnMeaning.SubtitleEnd];
            // realRowIndex is the row used for cache lookups and the cell id; it starts at skip
            // only when a cache is given, otherwise at 0, and moves past the header when that row
            // was dropped.
            int realRowIndex = 0;
            if (cache != null)
                realRowIndex = skip;
            List<string[]> csvRows = rows;
            string[] headerRow = null;
            if (config.FirstRowContainsColumnNames)
            {
                if (allRows.Any())
                    headerRow = allRows[0];
                if (skip == 0)
                {
                    csvRows = rows.Skip(1).ToList();
                    realRowIndex++;
                }
            }
            // Preview info is built from the selected target language only when missing; a later
            // change of that language does not rebuild it here.
            if (config.ColMappings[sheetIndex].PreviewInfo == null)
            {
                config.ColMappings[sheetIndex].CreatePreviewInfo(config.SelectedTargetLanguage);
            }
            PreviewHelper ph = new PreviewHelper(sheetName, hasMultipleSheets, headerRow, config.ColMappings[sheetIndex], CanEmitBreakingWS);

            foreach (var currentRecord in csvRows)
            {
                ph.WriteRawContent("<p>");
                ph.WriteRawContent("<table>");
                // Source columns are shown in the order of their lowest target column; the minimum
                // is taken on the names as strings before conversion, so for target keys AA and B
                // the key AA decides.
                var sortedSheetInfo = config.ColMappings[sheetIndex].PreviewInfo.OrderBy(item => 
                    MuLiDelimitedConfig.GetNumberFromExcelColumn(item.Value.TargetColumns.Keys.Min()));
                foreach (var sourceCol in sortedSheetInfo)
                {
                    var targetCols = sourceCol.Value.TargetColumns;
                    // Single throws if two target columns map to the selected language, which
                    // CreatePreview turns into a failed preview state.
                    if (!targetCols.ContainsValue(config.SelectedTargetLanguage))
                    {
                        continue;
                    }
                    var targetCol = targetCols.Single(s => s.Value == config.SelectedTargetLanguage).Key;
                    CellInfo cellInfo = null;
                    if (cache != null)
                    {
                        cellInfo = cache.GetCell(sheetName, realRowIndex, MuLiDelimitedConfig.GetNumberFromExcelColumn(targetCol));
                    }
                    // A target cell the cache marks as ignored hides the whole source entry.
                    if (cellInfo != null && cellInfo.IsIgnored)
                    {
                        continue;
                    }
                    var sourceColNumber = MuLiDelimitedConfig.GetNumberFromExcelColumn(sourceCol.Key);
                    var sourceSegment = HandleQuotes(currentRecord[sourceColNumber], true);
                    // Blank source cells are not shown; the cell is unquoted leniently so a stray
                    // quote does not throw.
                    if (sourceSegment.Trim().Length == 0)
                    {
                        continue;
                    }
                    KeyValuePair<string, ColumnImportInfo> conditionColumn = sourceCol.Value.ConditionColumn;
                    // As in the skeleton, an entry whose condition column holds one of the
                    // condition strings is hidden.
                    if (!string.IsNullOrEmpty(conditionColumn.Key))
                    {
                        var conditionColumnNumber = MuLiDelimitedConfig.GetNumberFromExcelColumn(conditionColumn.Key);
                        if (conditionColumn.Value.ConditionStrings != null && conditionColumn.Value.ConditionStrings.Contains(HandleQuotes(currentRecord[conditionColumnNumber], true)))
                        {
                            continue;
                        }
                    }
                    CellInfo sourceCell = null;
                    if (cache != null)
                    {
                        sourceCell = cache.GetCell(sheetName, realRowIndex, sourceColNumber);
                    }
                    // Source cells that the cache ignores because of a formula are left out.
                    if (sourceCell != null && sourceCell.IsIgnoreReasonFormula)
                    {
                        continue;
                    }
                    // The label passed on to the target columns is the text of the source column
                    // entry followed by the 1-based position of the record among the selected
                    // rows.
                    StringBuilder sb = new StringBuilder();
                    sb.Append(sourceCol);
                    sb.Append(rows.IndexOf(currentRecord) + 1);
                    string currentIndex = sb.ToString();
                    ph.WriteRawContent("<tr>");
                    ph.WriteRawContent("<td  class=\"cellheader\" colspan=\"2\">");
                    ph.WriteRawContent(SecurityElement.Escape(getFullCellId(cellInfo, realRowIndex, sourceColNumber)));
                    ph.WriteRawContent("</td>");
                    ph.WriteRawContent("</tr>");
                    // Escaping comes before line breaks become <br/>, so the tags themselves are
                    // not escaped; CRLF is replaced first so it yields a single <br/>.
                    sourceSegment = SecurityElement.Escape(sourceSegment);
                    ph.WriteRowToTable("source", sourceSegment.Replace("\r\n","<br/>").Replace("\r","<br/>").Replace("\n","<br/>"), sourceColNumber, sourceColumnHeader);
                    // index is the running label number, passed by ref so target labels keep
                    // counting across rows and calls.
                    ph.AddContentOfTargetColumnsToPreviewBody(targetCols, targetLangString, config, currentRecord, sourceCol.Key, ref index, currentIndex);
                    ph.AddContentOfOtherSourceColumnsToPreviewBody(targetLangString, currentRecord, rows.IndexOf(currentRecord), sourceCol.Value.OtherSourceColumns, sourceColumnHeader);
                    ph.AddContentOfColumnsToPreviewBody(commentString, currentRecord, sourceCol.Value.CommentColumns);
                    string[] chosenColumnsForContextOrComment = null;
                    // For simple bilingual files with one column serving as both comment and
                    // context, the comment columns are shown again under the context header.
                    if (config.IsSimpleBilingual && config.BilingualConfigurationOptions.IsCommentAndContextColumnSame)
                    {
                        chosenColumnsForContextOrComment = sourceCol.Value.CommentColumns;
                    }
                    else
                    {
                        chosenColumnsForContextOrComment = sourceCol.Value.ContextColumns;
                    }
                    ph.AddContentOfColumnsToPreviewBody(contextHeader, currentRecord, chosenColumnsForContextOrComment);
                    ph.AddContentOfLengthLimitColumnsToPreviewBody(lenghtLimitString, currentRecord, sourceCol.Value.LengthLimitColumns, cache, realRowIndex);
                    ph.AddContentOfColumnsToPreviewBody(subtitleStartString, currentRecord, sourceCol.Value.SubtitleStartColumns);
                    ph.AddContentOfColumnsToPreviewBody(subtitleEndString, currentRecord, sourceCol.Value.SubtitleEndColumns);
                    ph.AddContentOfNotImportedColumnsToPreviewBody(notImportedStringString, currentRecord, sourceCol.Value.NotImportedColumnIndices);
                }
                // A record whose source columns were all skipped still leaves an empty table.
                ph.WriteRawContent("</table></p>" + Environment.NewLine);
                realRowIndex++;
            }
            // The HTML is written at once; the returned length counts characters, not encoded
            // bytes.
            var toWrite = ph.Content;
            writer.Write(toWrite);
            return toWrite.Length;
        }

        /// <summary>
        /// With cache info the id is the sheet name, an exclamation mark and the cell index, or the
        /// cell index alone when the sheet name is null or empty. Without it, the localized pattern
        /// gets 1-based numbers: row 0 and column 2 are shown as 1 and 3.
        /// </summary>
        private static string getFullCellId(CellInfo cellInfo, int rowCnt, int colIndex)
        {
            string cellName;
            if (cellInfo != null)
            {
                cellName = cellInfo.SheetName ?? String.Empty;
                if (cellName.Length > 0)
                {
                    cellName += "!";
                }
                cellName += cellInfo.CellIndex;
            }
            else
            {
                cellName = String.Format(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.CsvPreviewCellHeaderText"), rowCnt + 1, colIndex + 1);
            }
            return cellName;
        }

        /// <summary>
        /// Creates HTMLP files for preview, splitted into several files.
        /// </summary>
        /// <param name="rows">Content of the CSV file as rows and columns.</param>
        /// <param name="config">Configuration object.</param>
        /// <param name="outputPathChunk">Path prefix of the preview files.</param>
        /// <param name="previewCreationError">The error that occurred during preview creation, if any.</param>
        /// <returns>The preview state.</returns>
        public PreviewState CreatePreview(List<string[]> rows, MuLiDelimitedConfig config, string outputPathChunk, out Exception previewCreationError)
        {
            const int maxBufferSize = 1000000; //1MB
            const int maxPartCountPerChunk = 0; //0 means no maximum part count
            // Captured by the row writer and passed by ref, so label numbers keep counting across
            // every row this writer handler renders.
            int currentLabelIndex;
            try
            {
                currentLabelIndex = 0;
                // Rows are rendered without a sheet name or cache, so this preview takes the CSV
                // path of AddContentToPreviewBody.
                FileSplitterWriter writerHandler = new FileSplitterWriter(rows, outputPathChunk, ".htmlp", this.WritePreviewFileHeaderAndOpenBodyTag,
                    WriteBodyAndHtmlClosingTags, (writer, allRows, rowIndex) => AddContentToPreviewBody_SingleRow(writer, allRows, rowIndex, ref currentLabelIndex, config), fileSystem, maxBufferSize, maxPartCountPerChunk);
                writerHandler.Run();
                // The style sheet goes into the folder of outputPathChunk, where the relative link
                // in the preview head looks for it.
                CopyPreviewCssToFolder(Path.GetDirectoryName(outputPathChunk));
                previewCreationError = null;
                return PreviewState.Success;
            }
            catch (Exception e)
            {
                // Any failure in writing the preview or copying the style sheet is reported
                // through the state and previewCreationError instead of being thrown.
                previewCreationError = e;
                return PreviewState.ErrorDuringPreviewCreation;
            }
        }

        /// <summary>
        /// Copies the preview style file to the specified folder.
        /// </summary>
        /// <param name="path">Output path.</param>
        public void CopyPreviewCssToFolder(string path)
        {
            // Overwrites an existing style sheet with the embedded muliPreview resource, written
            // with the StreamWriter's default UTF-8 encoding.
            using (var fs = fileSystem.File.Create(Path.Combine(path, @"muliPreview.css")))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.Write(Properties.Resources.muliPreview);
                }
            }
        }

        /// <summary>
        /// Opens the file a second time, apart from the reader, and reports only whether a byte
        /// order mark was recognized; the detected encoding itself is not kept.
        /// </summary>
        private bool checkBom(string path)
        {
            using (var stream = fileSystem.File.OpenRead(path))
            {
                return RentaZoXmlReader.DetermineEncodingByBOM(stream) != null;
            }
        }
    }
}
