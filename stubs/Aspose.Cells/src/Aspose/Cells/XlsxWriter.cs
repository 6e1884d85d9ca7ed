// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    /// <summary>Writes the sheets of a workbook made in code as a new .xlsx package.</summary>
    internal static class XlsxWriter
    {
        internal static byte[] Write(WorksheetCollection sheets)
        {
            var data = new MemoryStream();
            using (var document = SpreadsheetDocument.Create(data, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                var styles = new StyleTable();
                var sheetList = new X.Sheets();
                uint id = 1;
                foreach (var sheet in sheets)
                {
                    var part = workbookPart.AddNewPart<WorksheetPart>();
                    part.Worksheet = WriteSheet(sheet, styles);
                    sheetList.Append(new X.Sheet { Id = workbookPart.GetIdOfPart(part), SheetId = id++, Name = sheet.Name });
                }
                workbookPart.Workbook = new X.Workbook(sheetList);
                workbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = styles.Build();
            }
            return data.ToArray();
        }

        private static X.Worksheet WriteSheet(Worksheet sheet, StyleTable styles)
        {
            var cells = sheet.Cells;
            var result = new X.Worksheet();
            if (sheet.freezeCell != null)
            {
                var pane = new X.Pane { TopLeftCell = sheet.freezeCell, State = X.PaneStateValues.Frozen };
                if (sheet.freezeRows > 0) pane.VerticalSplit = sheet.freezeRows;
                if (sheet.freezeColumns > 0) pane.HorizontalSplit = sheet.freezeColumns;
                pane.ActivePane = sheet.freezeRows > 0 && sheet.freezeColumns > 0 ? X.PaneValues.BottomRight
                    : sheet.freezeRows > 0 ? X.PaneValues.BottomLeft : X.PaneValues.TopRight;
                result.Append(new X.SheetViews(new X.SheetView(pane) { WorkbookViewId = 0 }));
            }
            result.Append(new X.SheetFormatProperties { DefaultRowHeight = cells.standardHeight ?? 15, CustomHeight = cells.standardHeight != null });
            if (cells.columnWidths.Count > 0)
                result.Append(new X.Columns(cells.columnWidths.Select(w => new X.Column { Min = (uint)w.Key + 1, Max = (uint)w.Key + 1, Width = w.Value, CustomWidth = true })));
            var sheetData = new X.SheetData();
            var rowIndexes = cells.Select(c => c.Row).Concat(cells.rowHeights.Keys).Concat(cells.Rows.rows.Where(r => r.Value.style != null).Select(r => r.Key));
            var byRow = cells.GroupBy(c => c.Row).ToDictionary(g => g.Key, g => g.ToList());
            foreach (int rowIndex in rowIndexes.Distinct().OrderBy(r => r))
            {
                var row = new X.Row { RowIndex = (uint)rowIndex + 1 };
                if (cells.rowHeights.TryGetValue(rowIndex, out double height))
                {
                    row.Height = height;
                    row.CustomHeight = true;
                }
                var rowStyle = cells.Rows.StyleOf(rowIndex);
                if (rowStyle != null)
                {
                    row.StyleIndex = styles.IndexOf(rowStyle);
                    row.CustomFormat = true;
                }
                if (byRow.TryGetValue(rowIndex, out var rowCells))
                    foreach (var cell in rowCells)
                        row.Append(WriteCell(cell, styles));
                sheetData.Append(row);
            }
            result.Append(sheetData);
            if (cells.merges.Count > 0)
                result.Append(new X.MergeCells(cells.merges.Select(m => new X.MergeCell { Reference = Reference(m[0], m[1]) + ":" + Reference(m[0] + m[2] - 1, m[1] + m[3] - 1) })));
            return result;
        }

        private static X.Cell WriteCell(Cell cell, StyleTable styles)
        {
            var style = cell.GetDisplayStyle();
            var result = new X.Cell { CellReference = Reference(cell.Row, cell.Column), StyleIndex = styles.IndexOf(style) };
            switch (cell.Value)
            {
                case null:
                    break;
                case double number:
                    result.CellValue = new X.CellValue(number.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case bool flag:
                    result.DataType = X.CellValues.Boolean;
                    result.CellValue = new X.CellValue(flag ? "1" : "0");
                    break;
                default:
                    result.DataType = X.CellValues.InlineString;
                    result.InlineString = WriteText(cell.StringValue, cell.runs, style.Font);
                    break;
            }
            return result;
        }

        /// <summary>Plain text, or runs where characters have their own font (later runs win).</summary>
        private static X.InlineString WriteText(string text, List<FontSetting> runs, Font cellFont)
        {
            if (runs == null || runs.Count == 0)
                return new X.InlineString(new X.Text(text) { Space = SpaceProcessingModeValues.Preserve });
            var owner = new int[text.Length];
            for (int i = 0; i < owner.Length; i++)
                owner[i] = -1;
            for (int r = 0; r < runs.Count; r++)
                for (int i = System.Math.Max(0, runs[r].StartIndex); i < System.Math.Min(text.Length, runs[r].StartIndex + runs[r].Length); i++)
                    owner[i] = r;
            var result = new X.InlineString();
            for (int start = 0, end; start < text.Length; start = end)
            {
                for (end = start + 1; end < text.Length && owner[end] == owner[start]; end++)
                {
                }
                var font = owner[start] < 0 ? cellFont : runs[owner[start]].Font.Over(cellFont);
                var properties = new X.RunProperties();
                StyleTable.AppendFont(properties, font, true);
                result.Append(new X.Run(properties, new X.Text(text.Substring(start, end - start)) { Space = SpaceProcessingModeValues.Preserve }));
            }
            return result;
        }

        internal static string Reference(int row, int column)
        {
            string letters = "";
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
                letters = (char)('A' + (c - 1) % 26) + letters;
            return letters + (row + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
