using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The workbook side of the filter's export and of joining the languages' exports into one workbook (in no part,
    /// written from its callers as ExcelImport's counterpart): the workbook kept at import gets each sheet's translations
    /// in the cells of the sheet's skeleton placeholders, in the sections' order (as the delimited text side fills its
    /// placeholders); a translation replaces the cell's value as an inline string.
    /// </summary>
    internal class ExcelExport
    {
        private readonly MuLiDelimitedConfig config;

        public ExcelExport(MuLiDelimitedConfig config, IProgressContext progressContext)
        {
            this.config = config;
        }

        internal static void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, MuLiDelimitedConfig config)
        {
            var fileSystem = DocConverterFileSystem.Default;
            string storageDir = docExportInfo.SkeletonStorageDir;
            fileSystem.File.Copy(Path.Combine(storageDir, ExcelImport.WorkbookFile), docExportInfo.TargetPath, true);
            var cache = new WorkBookCellInfoCache(storageDir, config, Encoding.UTF8, true);
            var skeletonInfo = AggregateSkeletonInfo.LoadAggregateSkeletonInfo(storageDir);
            var reader = new CsvImport();

            int sectionId = 0;
            int next_endOfLine_placeholderId = 1;
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(docExportInfo.TargetPath, true))
            {
                int sheetIndex = 0;
                foreach (string sheetName in cache.SheetNames)
                {
                    List<string[]> rows = reader.ReadRowsFromFile(ExcelImport.SheetSkeleton(storageDir, sheetIndex++), config.CsvConfig.Separator, Encoding.UTF8, out _);
                    List<int> realRows = cache.GetRealRowIndecesOnSheet(sheetName);
                    Worksheet worksheet = worksheetOf(document, sheetName);
                    for (int rowId = 0; rowId < rows.Count; rowId++)
                    {
                        for (int colId = 0; colId < rows[rowId].Length; colId++)
                        {
                            if (rows[rowId][colId] != "RentaZoTargetColumnLbl")
                                continue;
                            var strb = new StringBuilder();
                            skeletonInfo.SegmentPartBreakers.TryGetValue(sectionId, out List<SegmentPartBreaker> breakers);
                            StaticMethods.AppendSectionText(strb, sections[sectionId].Target, breakers, null, ref next_endOfLine_placeholderId, -1, colId,
                                (config.SegmentationMode != MuliDelimitedSegmentationModes.Never && config.ShouldSegmentOnLineBreak && !config.IncludeInlineTagOnLineBreak));
                            setCellText(worksheet, MuLiDelimitedConfig.GetExcelColumnLetter(colId), realRows[rowId], strb.ToString());
                            sectionId++;
                        }
                    }
                    worksheet.Save();
                }
            }
        }

        /// <summary>
        /// The languages' exports joined into one workbook: the first language's, with the translation cells of the
        /// others' languages taken from their exports (the columns each sheet's meanings give them).
        /// </summary>
        public void UnifyExports(string targetFilePath, List<ExportUnitBase.Document> files)
        {
            DocConverterFileSystem.Default.File.Copy(files[0].ExportPath, targetFilePath, true);
            if (files.Count == 1)
                return;
            var cache = new WorkBookCellInfoCache(files[0].SkeletonStorageDir, config, Encoding.UTF8, true);
            using (SpreadsheetDocument target = SpreadsheetDocument.Open(targetFilePath, true))
            {
                foreach (ExportUnitBase.Document other in files.Skip(1))
                {
                    using (SpreadsheetDocument source = SpreadsheetDocument.Open(other.ExportPath, false))
                    {
                        List<string> sharedStrings = ExcelImport.SharedStrings(source);
                        int sheetIndex = 0;
                        foreach (string sheetName in cache.SheetNames)
                        {
                            var columns = new HashSet<string>(config.ColMappings[sheetIndex++].GetColumnMeaningInfos(p =>
                                p.Value.MeaningRaw == ColumnMeaningValues.Translation && p.Value.Lang.LangCode == other.LangCode).Select(p => p.Key));
                            Worksheet targetSheet = worksheetOf(target, sheetName);
                            foreach (Cell cell in worksheetOf(source, sheetName).Descendants<Cell>())
                            {
                                CellInfo.ColumnAndRowFromIndex(cell.CellReference, out string column, out int row);
                                if (columns.Contains(column))
                                    setCellText(targetSheet, column, row, ExcelImport.CellText(cell, sharedStrings));
                            }
                            targetSheet.Save();
                        }
                    }
                }
            }
        }

        private static Worksheet worksheetOf(SpreadsheetDocument document, string sheetName)
        {
            Sheet sheet = document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().First(s => s.Name == sheetName);
            return ((WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id)).Worksheet;
        }

        /// <summary>A cell's value replaced by the text (an inline string); the cell is made, in its column's place, when the row has none.</summary>
        private static void setCellText(Worksheet worksheet, string column, int rowIndex, string text)
        {
            SheetData sheetData = worksheet.GetFirstChild<SheetData>();
            Row row = sheetData.Elements<Row>().FirstOrDefault(r => r.RowIndex != null && r.RowIndex.Value == (uint)rowIndex);
            if (row == null)
            {
                row = new Row { RowIndex = (uint)rowIndex };
                Row after = sheetData.Elements<Row>().LastOrDefault(r => r.RowIndex != null && r.RowIndex.Value < (uint)rowIndex);
                if (after == null)
                    sheetData.PrependChild(row);
                else
                    sheetData.InsertAfter(row, after);
            }
            string reference = column + rowIndex;
            Cell cell = row.Elements<Cell>().FirstOrDefault(c => c.CellReference == reference);
            if (cell == null)
            {
                cell = new Cell { CellReference = reference };
                int columnIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(column);
                Cell before = row.Elements<Cell>().FirstOrDefault(c => ExcelImport.columnIndex(c.CellReference) > columnIndex);
                if (before == null)
                    row.AppendChild(cell);
                else
                    row.InsertBefore(cell, before);
            }
            cell.CellFormula = null;
            cell.CellValue = null;
            cell.InlineString = null;
            cell.DataType = CellValues.InlineString;
            cell.InlineString = new InlineString(new Text(text) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
        }
    }
}
