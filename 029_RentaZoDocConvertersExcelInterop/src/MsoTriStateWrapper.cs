/*
 * Mirrors the Office tri-state enum, in which msoTrue is -1 and msoCTrue is 1.
 */
namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public enum MsoTriStateWrapper
	{
		msoTrue = -1,
		msoFalse = 0,
		msoCTrue = 1,
		msoTriStateToggle = -3,
		msoTriStateMixed = -2
	}
}
