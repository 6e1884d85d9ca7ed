// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;

namespace Aspose.Cells
{
    public class Row
    {
        private readonly Cells cells;
        private readonly int index;
        internal Style style;

        internal Row(Cells cells, int index)
        {
            this.cells = cells;
            this.index = index;
        }

        /// <summary>Applies the flagged parts of the style to the row and to every cell in it.</summary>
        public void ApplyStyle(Style style, StyleFlag flag)
        {
            this.style = (this.style ?? new Style()).Merge(style, flag);
            foreach (var cell in cells.Where(c => c.Row == index))
                cell.SetStyle(style, flag);
        }
    }
}
