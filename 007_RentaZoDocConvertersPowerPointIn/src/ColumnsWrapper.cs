/*
 * Wraps a table's column collection and exposes only its count, read from the COM object on each
 * access.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class ColumnsWrapper
    {
        private readonly MsPPT9.Interop.Columns columns;

        public ColumnsWrapper(MsPPT9.Interop.Columns columns)
        {
            this.columns = columns;
        }

        public int Count
        {
            get { return columns.Count; }
        }
    }
}
