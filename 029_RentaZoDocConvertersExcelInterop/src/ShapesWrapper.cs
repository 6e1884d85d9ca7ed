/*
 * Enumerates a worksheet's shapes lazily, wrapping each in a new ShapeWrapper only as the caller
 * advances. Count reads Excel's count directly.
 */
using System.Collections;
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class ShapesWrapper : IEnumerable
	{
		private readonly Shapes shapes;

		public ShapesWrapper(Shapes shapes)
		{
			this.shapes = shapes;
		}

		public int Count
		{
			get { return shapes.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			foreach (Shape item in shapes)
			{
				yield return new ShapeWrapper(item);
			}
		}
	}
}
