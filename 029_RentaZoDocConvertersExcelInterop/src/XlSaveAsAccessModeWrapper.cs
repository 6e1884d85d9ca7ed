/*
 * Mirrors Excel's save-as access modes, numbered 1 to 3, for WorkbookWrapper.SaveAs.
 */
namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public enum XlSaveAsAccessModeWrapper
	{
		xlNoChange = 1,
		xlShared = 2,
		xlExclusive = 3
	}
}
