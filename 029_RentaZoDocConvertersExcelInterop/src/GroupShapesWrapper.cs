/*
 * Enumerates the member shapes of a grouped shape, wrapping each one in a new ShapeWrapper only as
 * the caller advances. Count reads Excel's own count directly.
 */
using System.Collections;
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class GroupShapesWrapper : IEnumerable
	{
		private readonly GroupShapes groupItems;

		public GroupShapesWrapper(GroupShapes groupItems)
		{
			this.groupItems = groupItems;
		}

		public int Count
		{
			get { return groupItems.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			foreach (Shape item in groupItems)
			{
				yield return new ShapeWrapper(item);
			}
		}
	}
}
