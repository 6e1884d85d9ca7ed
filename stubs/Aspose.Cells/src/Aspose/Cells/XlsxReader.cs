// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    /// <summary>Reads the sheets, cell values, cell fonts and rich-text runs of a workbook package.</summary>
    internal static class XlsxReader
    {
        // The first entries of Excel's default indexed palette.
        private static readonly int[] Palette = { 0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF };

        internal static WorksheetCollection Read(byte[] package)
        {
            var sheets = new WorksheetCollection();
            using (var document = SpreadsheetDocument.Open(new MemoryStream(package), false))
            {
                var workbookPart = document.WorkbookPart;
                var shared = workbookPart.SharedStringTablePart?.SharedStringTable?.Elements<X.SharedStringItem>().ToList() ?? new List<X.SharedStringItem>();
                var stylesheet = workbookPart.WorkbookStylesPart?.Stylesheet;
                var fonts = stylesheet?.Fonts?.Elements<X.Font>().Select(ReadFont).ToList() ?? new List<Font>();
                var formats = stylesheet?.CellFormats?.Elements<X.CellFormat>().ToList() ?? new List<X.CellFormat>();
                foreach (var sheet in workbookPart.Workbook.Sheets.Elements<X.Sheet>())
                {
                    var worksheet = new Worksheet(sheet.Name);
                    sheets.sheets.Add(worksheet);
                    if (!(workbookPart.GetPartById(sheet.Id) is WorksheetPart part))
                        continue;
                    int rowIndex = -1;
                    foreach (var row in part.Worksheet.Descendants<X.Row>())
                    {
                        rowIndex = row.RowIndex != null ? (int)row.RowIndex.Value - 1 : rowIndex + 1;
                        int columnIndex = -1;
                        foreach (var c in row.Elements<X.Cell>())
                        {
                            columnIndex = c.CellReference != null ? ColumnOf(c.CellReference.Value) : columnIndex + 1;
                            var cell = worksheet.Cells[rowIndex, columnIndex];
                            ReadValue(c, cell, shared);
                            if (c.StyleIndex != null && c.StyleIndex.Value < formats.Count)
                            {
                                var fontId = (int)(formats[(int)c.StyleIndex.Value].FontId?.Value ?? 0);
                                cell.style = new Style();
                                if (fontId < fonts.Count)
                                    CopyFont(fonts[fontId], cell.style.Font);
                            }
                        }
                    }
                }
            }
            return sheets;
        }

        private static void ReadValue(X.Cell c, Cell cell, List<X.SharedStringItem> shared)
        {
            string raw = c.CellValue?.Text;
            var type = c.DataType?.Value;
            if (type == X.CellValues.SharedString)
            {
                if (int.TryParse(raw, out int index) && index < shared.Count)
                    ReadRichText(shared[index], cell);
            }
            else if (type == X.CellValues.InlineString)
            {
                if (c.InlineString != null)
                    ReadRichText(c.InlineString, cell);
            }
            else if (type == X.CellValues.Boolean)
                cell.PutValue(raw == "1" || string.Equals(raw, "true", StringComparison.OrdinalIgnoreCase));
            else if (type == X.CellValues.String || type == X.CellValues.Error)
                cell.PutValue(raw);
            else if (raw != null)
                cell.PutValue(double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? (object)number : raw);
        }

        private static void ReadRichText(OpenXmlElement item, Cell cell)
        {
            var runs = item.Elements<X.Run>().ToList();
            if (runs.Count == 0)
            {
                cell.PutValue(item.GetFirstChild<X.Text>()?.Text ?? "");
                return;
            }
            cell.PutValue(string.Concat(runs.Select(r => r.Text?.Text ?? "")));
            int start = 0;
            foreach (var run in runs)
            {
                int length = run.Text?.Text?.Length ?? 0;
                CopyFont(ReadFont(run.RunProperties), cell.Characters(start, length).Font);
                start += length;
            }
        }

        private static Font ReadFont(OpenXmlElement properties)
        {
            var font = new Font();
            if (properties == null)
                return font;
            font.name = properties.GetFirstChild<X.FontName>()?.Val ?? properties.GetFirstChild<X.RunFont>()?.Val;
            var size = properties.GetFirstChild<X.FontSize>()?.Val;
            if (size != null)
                font.size = (int)Math.Round(size.Value);
            font.bold = IsOn(properties.GetFirstChild<X.Bold>()?.Val, properties.GetFirstChild<X.Bold>() != null);
            font.italic = IsOn(properties.GetFirstChild<X.Italic>()?.Val, properties.GetFirstChild<X.Italic>() != null);
            var vertical = properties.GetFirstChild<X.VerticalTextAlignment>()?.Val;
            font.superscript = vertical != null && vertical.Value == X.VerticalAlignmentRunValues.Superscript;
            font.subscript = vertical != null && vertical.Value == X.VerticalAlignmentRunValues.Subscript;
            if (properties.GetFirstChild<X.Underline>() != null)
                font.underline = FontUnderlineType.Single;
            var color = properties.GetFirstChild<X.Color>();
            if (color?.Rgb?.Value is string rgb && int.TryParse(rgb.Length == 6 ? "FF" + rgb : rgb, NumberStyles.HexNumber, null, out int argb))
                font.color = System.Drawing.Color.FromArgb(argb);
            else if (color?.Indexed != null && color.Indexed.Value < 16)
                font.color = System.Drawing.Color.FromArgb(unchecked((int)0xFF000000) | Palette[color.Indexed.Value % 8]);
            return font;
        }

        private static bool IsOn(BooleanValue value, bool present) => present && (value == null || value.Value);

        private static void CopyFont(Font from, Font to)
        {
            to.name = from.name; to.size = from.size; to.bold = from.bold; to.italic = from.italic;
            to.superscript = from.superscript; to.subscript = from.subscript; to.underline = from.underline; to.color = from.color;
        }

        private static int ColumnOf(string reference)
        {
            int column = 0;
            foreach (char ch in reference.TakeWhile(char.IsLetter))
                column = column * 26 + char.ToUpperInvariant(ch) - 'A' + 1;
            return column - 1;
        }
    }
}
