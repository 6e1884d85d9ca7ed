/*
 * Mirrors Excel's reference styles for GetAddress: A1 is 1 and R1C1 is -4150.
 */
namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public enum XlReferenceStyleWrapper
	{
		xlR1C1 = -4150,
		xlA1 = 1
	}
}
