using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExcelPreprocessor;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The workbook side of the filter's import (a configuration with IsExcel; in no part, written from its callers and the
    /// workbook cell cache it fills). The workbook's sheets (the hidden ones when the settings import them) are laid out
    /// as the cache's files (WorkBookCellInfoCache: the sheet names, a line a cell with its text), the cache loads them,
    /// and each sheet goes on as the delimited text side does with its rows: the skeleton with a placeholder for each
    /// translation cell (a file a sheet, CsvImport), and the rows' sections (SectionCreator) with the sheet's own column
    /// meanings. The workbook itself is kept for the export.
    /// </summary>
    internal class ExcelImport
    {
        internal const string WorkbookFile = "doc.xlsx";
        private const string SheetNamesFile = "mmq-sheetnames.txt";

        /// <summary>The skeleton of a sheet (its place among the imported sheets).</summary>
        internal static string SheetSkeleton(string storageDir, int sheetIndex) => Path.Combine(storageDir, "sheet" + sheetIndex + ".mrd");

        public ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, MuLiDelimitedConfig config)
        {
            pbio.ProgressListener.MaxProgress = 100;
            var fileSystem = DocConverterFileSystem.Default;
            fileSystem.File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, WorkbookFile), true);
            Dictionary<string, List<string[]>> sheetRows = preprocess(pbio.FilePath, pbio.SkeletonStorageDir, config);
            pbio.ProgressListener.CurrentProgress = 25;

            var cache = new WorkBookCellInfoCache(pbio.SkeletonStorageDir, config, Encoding.UTF8, true);
            var csv = new CsvImport();
            var sectionCreator = new SectionCreator(config, cache, pbio.ProgressListener, !pbio.MustNotEmitBreakingWS);
            var sections = new List<TranslatableSection>();
            var exITagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
            int sheetIndex = 0;
            foreach (string sheetName in cache.SheetNames)
            {
                List<string[]> rows = sheetRows[sheetName];
                csv.CreateSkeletonFile(rows, SheetSkeleton(pbio.SkeletonStorageDir, sheetIndex++), config, Encoding.UTF8, sheetName, cache);
                sections.AddRange(sectionCreator.CreateSectionsFromRows(rows, pbio.ProgressListener, exITagPreviewInfos, sheetName).Sections);
            }
            new AggregateSkeletonInfo(sectionCreator.SegmentPartBreakers).SaveAggregateSkeletonInfo(pbio.SkeletonStorageDir, Encoding.UTF8);
            pbio.ProgressListener.CurrentProgress = 99;
            return new ParagraphBasedImportResult { Sections = sections, ConfigAfterImport = config, PreviewSucceeded = PreviewState.NotSupported };
        }

        /// <summary>
        /// Lays the workbook out as the cache's files in the storage folder, and gives each sheet's rows: a row a worksheet
        /// row that has cells, a field a column up to the sheet's last (its text quoted as the delimited side reads it).
        /// </summary>
        private static Dictionary<string, List<string[]>> preprocess(string workbookPath, string storageDir, MuLiDelimitedConfig config)
        {
            var result = new Dictionary<string, List<string[]>>();
            var sheetNames = new List<string[]>();
            var collector = new WorkBookCellInfoCache(config);
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(workbookPath, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                List<string> sharedStrings = SharedStrings(document);
                int index = 0;
                foreach (Sheet sheet in workbookPart.Workbook.Sheets.Elements<Sheet>())
                {
                    bool hidden = sheet.State != null && sheet.State.Value != SheetStateValues.Visible;
                    sheetNames.Add(hidden ? new[] { TextTools.QuoteForCSVExportIfNecessary(sheet.Name, ','), "true" } : new[] { TextTools.QuoteForCSVExportIfNecessary(sheet.Name, ',') });
                    int sheetIndex = index++;
                    if (hidden && !config.ExcelConfig.ImportHiddenSheets)
                        continue;
                    var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
                    var cells = new List<CellInfo>();
                    var rows = new List<string[]>();
                    List<Row> sheetRows = worksheetPart.Worksheet.Descendants<Row>().Where(r => r.Elements<Cell>().Any()).ToList();
                    int width = sheetRows.SelectMany(r => r.Elements<Cell>()).Select(c => columnIndex(c.CellReference) + 1).DefaultIfEmpty(0).Max();
                    foreach (Row row in sheetRows)
                    {
                        var fields = Enumerable.Repeat(string.Empty, width).ToArray();
                        foreach (Cell cell in row.Elements<Cell>())
                        {
                            string text = CellText(cell, sharedStrings);
                            var info = new CellInfo { SheetName = sheet.Name, SheetIndex = sheetIndex, CellType = cellType(cell) };
                            info.SetColumnAndRow(cell.CellReference);
                            info.BuildText(text, null);
                            cells.Add(info);
                            fields[columnIndex(cell.CellReference)] = TextTools.QuoteForCSVExportIfNecessary(text, config.CsvConfig.Separator);
                        }
                        rows.Add(fields);
                    }
                    collector.AddSheetCells(cells, sheet.Name);
                    result.Add(sheet.Name, rows);
                }
            }
            CsvExport.MakeOutputFile(sheetNames, Path.Combine(storageDir, SheetNamesFile), ',', Encoding.UTF8, true);
            collector.Save(storageDir, Encoding.UTF8, config.ExcelConfig.ExcludeHiddenRows);
            return result;
        }

        /// <summary>A cell's text: a shared or inline string's text, else its value as the file holds it.</summary>
        internal static string CellText(Cell cell, List<string> sharedStrings)
        {
            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString && cell.CellValue != null)
                return sharedStrings[int.Parse(cell.CellValue.Text)];
            if (cell.DataType != null && cell.DataType.Value == CellValues.InlineString && cell.InlineString != null)
                return cell.InlineString.InnerText;
            return cell.CellValue?.Text ?? string.Empty;
        }

        /// <summary>The texts of the workbook's shared strings, by their index.</summary>
        internal static List<string> SharedStrings(SpreadsheetDocument document)
        {
            SharedStringTable table = document.WorkbookPart.SharedStringTablePart?.SharedStringTable;
            return table == null ? new List<string>() : table.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
        }

        private static CellType cellType(Cell cell)
        {
            if (cell.CellFormula != null)
                return CellType.Formula;
            return cell.DataType == null || cell.DataType.Value == CellValues.Number ? CellType.Number : CellType.String;
        }

        /// <summary>The column of a cell reference, from 0 ("C7" gives 2).</summary>
        internal static int columnIndex(string cellReference)
        {
            CellInfo.ColumnAndRowFromIndex(cellReference, out string column, out int _);
            return MuLiDelimitedConfig.GetNumberFromExcelColumn(column);
        }
    }
}
