namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Information about an empty table cell.
    /// </summary>
    public class EmptyTableCellInformation
    {
        /// <summary>
        /// Pairs a table counter with a row and column so an empty cell can be found again by
        /// position.
        /// </summary>
        public EmptyTableCellInformation(int tableCount, int tableRow, int tableColumn)
        {
            TableCount = tableCount;
            TableRow = tableRow;
            TableColumn = tableColumn;
        }

        /// <summary>
        /// Number of the table containing this empty cell.
        /// </summary>
        public int TableCount { get; }

        /// <summary>
        /// Row index of this empty cell.
        /// </summary>
        public int TableRow { get; }

        /// <summary>
        /// Column index of this empty cell.
        /// </summary>
        public int TableColumn { get; }
    }
}
