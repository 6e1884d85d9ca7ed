/*
 * Wraps a shape collection from a slide or master, with its count and 1-based indexed access that
 * wraps each shape as a ShapeWrapper.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class ShapesWrapper
    {
        private readonly MsPPT9.Interop.Shapes shapes;

        public ShapesWrapper(MsPPT9.Interop.Shapes shapes)
        {
            this.shapes = shapes;
        }

        public int Count
        {
            get { return shapes.Count; }
        }

        public ShapeWrapper Item(int index)
        {
            return new ShapeWrapper(shapes.Item(index));
        }
    }
}
