/*
 * Wraps a table shape's table, with cell access by row and column and its row and column
 * collections, each wrapped anew on every call.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class TableWrapper
    {
        private readonly MsPPT9.Interop.Table table;

        public TableWrapper(MsPPT9.Interop.Table table)
        {
            this.table = table;
        }

        /// <summary>
        /// Row and column pass to the interop call unchanged and start at 1.
        /// </summary>
        public CellWrapper Cell(int row, int column)
        {
            return new CellWrapper(table.Cell(row, column));
        }

        public ColumnsWrapper Columns
        {
            get { return new ColumnsWrapper(table.Columns); }
        }

        public RowsWrapper Rows
        {
            get { return new RowsWrapper(table.Rows); }
        }
    }
}
