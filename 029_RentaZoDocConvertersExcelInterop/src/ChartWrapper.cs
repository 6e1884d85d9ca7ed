/*
 * Holds an Excel Chart reference but exposes nothing from it.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class ChartWrapper
	{
		private readonly Chart chart;

		public ChartWrapper(Chart chart)
		{
			this.chart = chart;
		}
	}
}
