// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;

namespace Aspose.Cells
{
    public class RowCollection
    {
        private readonly Cells cells;
        internal readonly SortedDictionary<int, Row> rows = new SortedDictionary<int, Row>();

        internal RowCollection(Cells cells)
        {
            this.cells = cells;
        }

        public Row this[int index]
        {
            get
            {
                if (!rows.TryGetValue(index, out var row))
                    rows[index] = row = new Row(cells, index);
                return row;
            }
        }

        internal Style StyleOf(int index) => rows.TryGetValue(index, out var row) ? row.style : null;
    }
}
