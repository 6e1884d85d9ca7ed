/*
 * Wraps a table's row collection and exposes only its count, read from the COM object on each
 * access.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class RowsWrapper
    {
        private readonly MsPPT9.Interop.Rows rows;

        public RowsWrapper(MsPPT9.Interop.Rows rows)
        {
            this.rows = rows;
        }

        public int Count
        {
            get { return rows.Count; }
        }
    }
}
