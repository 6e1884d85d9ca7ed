// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Linq;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal string freezeCell;
        internal int freezeRows, freezeColumns;

        internal Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public Cells Cells { get; } = new Cells();

        public void FreezePanes(string cellName, int rowNumber, int columnNumber)
        {
            freezeCell = cellName;
            freezeRows = rowNumber;
            freezeColumns = columnNumber;
        }

        /// <summary>Widens the column to its longest line of text, estimated in characters.</summary>
        public void AutoFitColumn(int columnIndex)
        {
            var lengths = Cells.Where(c => c.Column == columnIndex && !Cells.InMergedArea(c, false))
                .SelectMany(c => c.StringValue.Split('\n').Select(line => line.Length * c.GetDisplayStyle().Font.Size / 11.0)).ToList();
            if (lengths.Count > 0)
                Cells.columnWidths[columnIndex] = Math.Min(255, Math.Round(lengths.Max() + 1.7, 2));
        }

        public void AutoFitColumns()
        {
            foreach (int column in Cells.Select(c => c.Column).Distinct().ToList())
                AutoFitColumn(column);
        }

        /// <summary>Sets the row as tall as its tallest cell, counting wrapped lines in the column width.</summary>
        public void AutoFitRow(int rowIndex)
        {
            double height = 0;
            foreach (var cell in Cells.Where(c => c.Row == rowIndex && !Cells.InMergedArea(c, true)))
            {
                var style = cell.GetDisplayStyle();
                double width = Cells.columnWidths.TryGetValue(cell.Column, out var w) ? w : 8.43;
                int lines = cell.StringValue.Split('\n').Sum(line => style.IsTextWrapped
                    ? Math.Max(1, (int)Math.Ceiling(line.Length * style.Font.Size / 11.0 / Math.Max(1, width))) : 1);
                height = Math.Max(height, lines * style.Font.Size * 1.35);
            }
            if (height > 0)
                Cells.rowHeights[rowIndex] = Math.Min(409, Math.Round(height, 2));
        }

        public void AutoFitRows()
        {
            foreach (int row in Cells.Select(c => c.Row).Distinct().ToList())
                AutoFitRow(row);
        }
    }
}
