/*
 * Indexes the areas of a possibly multi-area Excel range, wrapping each area in a new
 * RangeWrapper.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class AreasWrapper
	{
		public AreasWrapper(Areas areas)
		{
			this.areas = areas;
		}

		private readonly Areas areas;

		public RangeWrapper this[int index]
		{
			get { return new RangeWrapper(areas[index]); }
		}
	}
}
