// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Cells
{
    /// <summary>The cells of a worksheet, enumerated row by row.</summary>
    public class Cells : IEnumerable<Cell>
    {
        private readonly SortedDictionary<long, Cell> cells = new SortedDictionary<long, Cell>();
        internal readonly List<int[]> merges = new List<int[]>();
        internal readonly SortedDictionary<int, double> columnWidths = new SortedDictionary<int, double>();
        internal readonly SortedDictionary<int, double> rowHeights = new SortedDictionary<int, double>();
        internal double? standardHeight;

        internal Cells()
        {
            Rows = new RowCollection(this);
        }

        public Cell this[int row, int column]
        {
            get
            {
                long key = ((long)row << 16) | (uint)column;
                if (!cells.TryGetValue(key, out var cell))
                    cells[key] = cell = new Cell(this, row, column);
                return cell;
            }
        }

        public RowCollection Rows { get; }

        /// <summary>The last cell of the last row, or null for an empty sheet.</summary>
        public Cell LastCell => cells.Count == 0 ? null : cells.Values.Last();

        public int StandardHeightPixels { set => standardHeight = value * 0.75; }

        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            merges.Add(new[] { firstRow, firstColumn, totalRows, totalColumns });
        }

        /// <summary>Excel's width in characters for a pixel width, with a 7-pixel digit.</summary>
        public void SetColumnWidthPixel(int column, int pixels)
        {
            columnWidths[column] = System.Math.Truncate(pixels / 7.0 * 256) / 256;
        }

        public void SetRowHeightPixel(int row, int pixels)
        {
            rowHeights[row] = pixels * 0.75;
        }

        internal int MaxColumn => cells.Count == 0 ? -1 : cells.Values.Max(c => c.Column);

        internal bool InMergedArea(Cell cell, bool multiRowOnly) => merges.Any(m => (!multiRowOnly || m[2] > 1) &&
            cell.Row >= m[0] && cell.Row < m[0] + m[2] && cell.Column >= m[1] && cell.Column < m[1] + m[3]);

        public IEnumerator<Cell> GetEnumerator() => cells.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
