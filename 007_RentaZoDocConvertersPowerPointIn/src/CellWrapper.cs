/*
 * Wraps one table cell and exposes only its shape, which is wrapped anew on each read.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class CellWrapper
    {
        private readonly MsPPT9.Interop.Cell cell;

        public CellWrapper(MsPPT9.Interop.Cell cell)
        {
            this.cell = cell;
        }

        public ShapeWrapper Shape
        {
            get { return new ShapeWrapper(cell.Shape); }
        }
    }
}
