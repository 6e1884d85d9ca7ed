// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Cells
{
    /// <summary>Reads and writes a worksheet as comma (or otherwise) separated text.</summary>
    internal static class CsvText
    {
        internal static WorksheetCollection Read(byte[] bytes, string separator)
        {
            string text;
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                text = reader.ReadToEnd();
            var sheets = new WorksheetCollection();
            var cells = sheets[sheets.Add()].Cells;
            int row = 0, column = 0, i = 0;
            var field = new StringBuilder();
            bool quoted = false;
            while (i <= text.Length)
            {
                bool end = i == text.Length;
                if (!end && quoted)
                {
                    if (text[i] == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i += 2; }
                    else if (text[i] == '"') { quoted = false; i++; }
                    else field.Append(text[i++]);
                    continue;
                }
                if (!end && text[i] == '"' && field.Length == 0) { quoted = true; i++; continue; }
                bool newLine = !end && (text[i] == '\r' || text[i] == '\n');
                bool separated = !end && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0;
                if (end || newLine || separated)
                {
                    if (field.Length > 0)
                        cells[row, column].PutValue(double.TryParse(field.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? (object)number : field.ToString());
                    field.Clear();
                    column++;
                    if (separated) i += separator.Length;
                    else if (newLine)
                    {
                        i += text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
                        row++;
                        column = 0;
                    }
                    else break;
                    continue;
                }
                field.Append(text[i++]);
            }
            return sheets;
        }

        internal static byte[] Write(Worksheet sheet)
        {
            var text = new StringBuilder();
            var values = sheet.Cells.ToDictionary(c => ((long)c.Row << 16) | (uint)c.Column, c => c.StringValue);
            var last = sheet.Cells.LastCell;
            int columns = sheet.Cells.MaxColumn + 1;
            for (int row = 0; last != null && row <= last.Row; row++)
            {
                var fields = Enumerable.Range(0, columns).Select(column => values.TryGetValue(((long)row << 16) | (uint)column, out var v) ? v : "");
                text.Append(string.Join(",", fields.Select(v => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v)));
                text.Append("\r\n");
            }
            return new UTF8Encoding(false).GetBytes(text.ToString());
        }
    }
}
