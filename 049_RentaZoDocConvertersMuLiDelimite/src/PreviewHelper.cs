/*
 * Builds the HTML body of a preview table row by row in one StringBuilder, which is read back
 * through Content. Each Add method turns a group of columns from one row into table rows. The left
 * cell is a header from getPreviewHeaderString, and the right cell is the cell text after
 * CsvImport.HandleQuotes and SecurityElement.Escape. Target columns of the selected language show
 * numbered LAB placeholder spans instead of text, and the number is carried between calls through
 * a ref index. Rows appear in call order, so the callers decide the table layout.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Security;
using RentaZo.Common;
using System.Globalization;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.MuLiDelimited
{
    public class PreviewHelper
    {

        /// <summary>
        /// Grows with every call and is never cleared.
        /// </summary>
        private StringBuilder contentToWrite;
        private string sheetName;
        private bool multipleSheets;
        /// <summary>
        /// Header row text used as a prefix in headers; null means headers show no prefix.
        /// </summary>
        private string[] firstRow;
        private SheetMappingInfo colMappings;
        /// <summary>
        /// When false, and the config asks for it, the selected target gets one placeholder per
        /// line-break part.
        /// </summary>
        private bool CanEmitBreakingWS;

        public PreviewHelper(string sheetName, bool multipleSheets, string[] firstRow, SheetMappingInfo colMappings, bool canEmitBreakingWS)
        {
            contentToWrite = new StringBuilder();
            this.sheetName = sheetName;
            this.multipleSheets = multipleSheets;
            this.firstRow = firstRow;
            this.colMappings = colMappings;
            this.CanEmitBreakingWS = canEmitBreakingWS;

        }

        /// <summary>
        /// For each target column of one source cell, other languages show the existing cell text
        /// while the selected language shows placeholder spans. index rises by one per span, and
        /// because the caller passes it by ref, numbering continues across cells.
        /// </summary>
        public void AddContentOfTargetColumnsToPreviewBody(
            Dictionary<string, string> targetColumns,
            string targetString,
            MuLiDelimitedConfig config,
            string[] row,
            string infoKey,
            ref int index,
            String sourceCell)
        {
            foreach (var target in targetColumns)
            {
                contentToWrite.Append("<tr class=\"target\">");
                // Keys are column letters and values language codes; the letter is turned into an
                // index into row.
                var targetColIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(target.Key);
                contentToWrite.Append(string.Format("<td class=\"left\">{0}</td>", getPreviewHeaderString(targetColIndex, targetString, target.Value)));
                contentToWrite.Append("<td class=\"right\">");
                if (target.Value != config.SelectedTargetLanguage)
                {
                    contentToWrite.Append("<span sourcecell=\"" + sourceCell + "\">");
                    contentToWrite.Append(SecurityElement.Escape(CsvImport.HandleQuotes(row[targetColIndex], suppressExceptions: true)));
                    contentToWrite.Append("</span>");
                    contentToWrite.Append("</td></tr>");
                    continue;
                }
                // Splitting happens only when the config segments on line breaks without inline
                // tags and breaking whitespace cannot be emitted.
                if (config.ShouldSegmentOnLineBreak && !this.CanEmitBreakingWS && !config.IncludeInlineTagOnLineBreak)
                {
                    // The split runs over the source cell named by infoKey, not the target column,
                    // so the number of placeholders follows the source's parts.
                    string outputString =
                        CsvImport.HandleQuotes(
                            row[MuLiDelimitedConfig.GetNumberFromExcelColumn(infoKey)],
                            suppressExceptions: true);
                    string segmentedString = string.Empty;
                    for (int charIndex = 0; charIndex < outputString.Length; charIndex++)
                    {
                        segmentedString += outputString[charIndex].ToString();
                        string segmentPartBreakerString = StaticMethods.GetSegmentPartBreakerSequence(outputString, charIndex);
                        if (segmentPartBreakerString != null)
                        {
                            if (!StaticMethods.IsOneCharSegmentPartBreakerSequence(segmentPartBreakerString))
                            {
                                // For a two-character breaker the index skips to its last
                                // character, which is appended so the part ends with the whole
                                // sequence.
                                charIndex += (StaticMethods.NumberOfCharsInSegmentPartBreakerSequence(segmentPartBreakerString) -
                                              1);
                                segmentedString += outputString[charIndex].ToString();
                            }
                            // A part made only of whitespace is not closed, so its characters
                            // carry over into the next part.
                            if (!segmentedString.All(c => CharType.IsWhiteSpace(c)))
                            {
                                // If only whitespace remains from here, the loop stops and the
                                // span after the loop stands for the last part. Example: for text
                                // a, breaker, b the output is LAB0, <br/>, LAB1; for a followed
                                // only by a breaker it is just LAB0.
                                if (outputString.Substring(charIndex, outputString.Length - charIndex)
                                    .All(c => CharType.IsWhiteSpace(c)))
                                {
                                    break;
                                }
                                writeSpan(index, sourceCell);
                                contentToWrite.Append("<br/>");
                                segmentedString = string.Empty;
                                index++;

                            }
                        }
                    }
                }
                // The last or only span is always written, also when no splitting takes place.
                writeSpan(index, sourceCell);
                index++;
                contentToWrite.Append("</td></tr>");
            }
        }

        /// <summary>
        /// Writes each non-empty other source cell, then one row per target column mapped to it in
        /// PreviewInfo, with the target text escaped and wrapped in a span tagged with the source
        /// cell.
        /// </summary>
        public void AddContentOfOtherSourceColumnsToPreviewBody(string targetString, string[] row, int indexOfRow, string[] otherSourceColumns, String sourceString)
        {
            foreach (var c in otherSourceColumns)
            {
                var sourceColIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(c);
                string otherSource = CsvImport.HandleQuotes(row[sourceColIndex], suppressExceptions: true);
                // A whitespace-only source hides its target rows too.
                if (otherSource.Trim().Length == 0) continue;
                WriteRowToTable("other",
                    SecurityElement.Escape(otherSource),
                    MuLiDelimitedConfig.GetNumberFromExcelColumn(c), sourceString);

                // Cell reference with a 1-based row number, for example column C and indexOfRow 4
                // give C5.
                String sourceCell = c + (indexOfRow + 1);
                foreach (var targetColumn in colMappings.PreviewInfo[c].TargetColumns)
                {
                    var targetColIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(targetColumn.Key);
                    string target = SecurityElement.Escape(
                        CsvImport.HandleQuotes(row[targetColIndex], suppressExceptions: true));
                    StringBuilder span = new StringBuilder();
                    span.Append("<span sourcecell=\"" + sourceCell + "\">");
                    // CRLF is replaced first so that it yields one <br/> rather than two.
                    span.Append(target.Replace("\r\n", "<br/>").Replace("\r", "<br/>").Replace("\n", "<br/>"));
                    span.Append("</span>");
                    WriteRowToTable("other",
                    span.ToString(),
                    targetColIndex, targetString, targetColumn.Value);
                }
            }
        }
        

        public void AddContentOfColumnsToPreviewBody(string columnString, string[] row, string[] columns)
        {
            foreach (var column in columns)
            {
                var columnIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(column);
                string content = CsvImport.HandleQuotes(row[columnIndex], suppressExceptions: true);
                // Empty cells and columns whose mapping has ShowInPreview off are left out.
                if (string.IsNullOrEmpty(content) || !colMappings[column].ShowInPreview) continue;
               
                WriteRowToTable("other",
                    SecurityElement.Escape(content),
                    columnIndex, columnString);
            }
        }

        public void AddContentOfLengthLimitColumnsToPreviewBody(string lengthLimitString, string[] row, string[] lengthLimitColumns, WorkBookCellInfoCache cache, int rowCnt)
        {
            foreach (var column in lengthLimitColumns)
            {
                var columnIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(column);
                CellInfo ci = null;
                if (cache != null)
                {
                    ci = cache.GetCell(sheetName, rowCnt, columnIndex);
                }
                // A cached cell's ConditionRelevantValue takes precedence over the raw row text,
                // and its cell type is passed on to the parser.
                string asString = ci?.ConditionRelevantValue ?? row[columnIndex];
                string content = CsvImport.HandleQuotes(asString, suppressExceptions: true);
                if (string.IsNullOrWhiteSpace(content)) { continue; }
                uint lengthLimit;
                // Values that do not parse are dropped silently; parsed limits are shown formatted
                // for the current culture.
                if (LengthLimitHelper.TryParse(content, ci != null ? ci.CellType : (CellType?)null, out lengthLimit))
                {
                    WriteRowToTable("other",
                        lengthLimit.ToString(CultureInfo.CurrentCulture),
                        columnIndex, lengthLimitString);
                }
            }
        }


        public void AddContentOfNotImportedColumnsToPreviewBody(string notImportedString, string[] row, List<int> notImportedColumnIndices)
        {

            // Indices beyond the row's length are skipped, so short rows do not throw.
            foreach (var index in notImportedColumnIndices.Where(p => p < row.Length))
            {
                string content = row[index];
                if (!string.IsNullOrEmpty(content))
                {
                    WriteRowToTable("other",
                        SecurityElement.Escape(CsvImport.HandleQuotes(content, suppressExceptions: true)),
                        index, notImportedString);
                }
            }
        }

        private void writeSpan(int index, String sourceCell)
        {
            
            // data-labIdx carries the same number as the LAB text, which ties each placeholder to
            // its index.
            contentToWrite.Append("<span data-labIdx=\"" + index + "\" sourcecell=\"" + sourceCell + "\">");
            contentToWrite.Append("LAB" + index);
            contentToWrite.Append("</span>");
      
        }



        /// <summary>
        /// Example: column letter B on sheet Data with multiple sheets, meaning Target and lang de
        /// give "Data!B (Target - de)"; if the header row has Title there, the result is "Title -
        /// Data!B (Target - de)".
        /// </summary>
        private string getPreviewHeaderString(int colIndex, string meaning, string lang = null)
        {
            var columnLetter = MuLiDelimitedConfig.GetExcelColumnLetter(colIndex);
            // The sheet qualifier is used only when the workbook has several sheets and the name
            // is not empty.
            var sheetAndColLetter = string.IsNullOrEmpty(this.sheetName) ? columnLetter : SecurityElement.Escape(this.sheetName) + "!" + columnLetter;
            var excelColHeader = multipleSheets ? sheetAndColLetter : columnLetter;


            string cellHeaderString;
            if (lang != null)
            {
                cellHeaderString = String.Format("{0} ({1} - {2})", excelColHeader, meaning, lang);
            }
            else
            {
                cellHeaderString = String.Format("{0} ({1})", excelColHeader, meaning);
            }
            if (firstRow != null)
            {
                cellHeaderString = cellHeaderString.Insert(0, SecurityElement.Escape(CsvImport.HandleQuotes(firstRow[colIndex], suppressExceptions: true)) + " - ");
            }
            return cellHeaderString;
        }

        /// <summary>
        /// value is appended unescaped; callers pass either escaped text or markup they built
        /// themselves.
        /// </summary>
        public void WriteRowToTable(String classType, String value, int colIndex, String meaning, String lang = null)
        {

            contentToWrite.Append(string.Format("<tr class=\"{0}\">", classType));
            contentToWrite.Append(String.Format("<td class=\"left\">{0}</td>", getPreviewHeaderString(colIndex, meaning, lang)));
            contentToWrite.Append("<td class=\"right\">");
            contentToWrite.Append(value);
            contentToWrite.Append("</td></tr>");
        }

        public void WriteRawContent(String rawContent)
        {
            // Appended as it is, with no escaping.
            contentToWrite.Append(rawContent);
        }

        public string Content { get { return contentToWrite.ToString(); } }
    }
}
