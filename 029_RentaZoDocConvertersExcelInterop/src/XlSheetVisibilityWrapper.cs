/*
 * Mirrors Excel's sheet visibility values for WorksheetWrapper.Visible.
 */
namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public enum XlSheetVisibilityWrapper
	{
		xlSheetVisible = -1,
		xlSheetHidden = 0,
		xlSheetVeryHidden = 2
	}
}
