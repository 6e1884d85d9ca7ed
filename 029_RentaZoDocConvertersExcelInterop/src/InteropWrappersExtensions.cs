/*
 * Converts between the Excel and Office interop enums and this library's wrapper enums with plain
 * numeric casts. Each pair must therefore keep matching underlying values. ToWrapper serves
 * getters, and ToOriginal serves setters and method arguments. A cast never checks that a value is
 * defined, so a number with no name on the other side passes through unchanged instead of failing.
 */
using Excel9.Interop;
using Office;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	internal static class InteropWrappersExtensions
	{
		#region ToWrapper

		public static MsoTriStateWrapper ToWrapper(this MsoTriState msoTriState)
		{
			return (MsoTriStateWrapper)msoTriState;
		}

		public static XlSheetVisibilityWrapper ToWrapper(this XlSheetVisibility xlSheetVisibility)
		{
			return (XlSheetVisibilityWrapper)xlSheetVisibility;
		}

		public static XlReferenceStyleWrapper ToWrapper(this XlReferenceStyle xlReferenceStyle)
		{
			return (XlReferenceStyleWrapper)xlReferenceStyle;
		}

		/// <summary>
		/// MsoFeatureInstallWrapper declares no explicit values, so this cast relies on the interop
		/// members being numbered 0, 1 and 2 in the same order.
		/// </summary>
		public static MsoFeatureInstallWrapper ToWrapper(this MsoFeatureInstall msoFeatureInstall)
		{
			return (MsoFeatureInstallWrapper)msoFeatureInstall;
		}

		public static XlSaveAsAccessModeWrapper ToWrapper(this XlSaveAsAccessMode xlSaveAsAccessMode)
		{
			return (XlSaveAsAccessModeWrapper)xlSaveAsAccessMode;
		}

		/// <summary>
		/// xlExcel5 and xlExcel7 both have the value 39 in the wrapper enum, so a workbook format
		/// of 39 converts to a value equal to both names.
		/// </summary>
		public static XlFileFormatWrapper ToWrapper(this XlFileFormat xlFileFormat)
		{
			return (XlFileFormatWrapper)xlFileFormat;
		}

		#endregion

		#region ToOriginal

		public static MsoTriState ToOriginal(this MsoTriStateWrapper msoTriStateWrapper)
		{
			return (MsoTriState)msoTriStateWrapper;
		}

		public static XlSheetVisibility ToOriginal(this XlSheetVisibilityWrapper xlSheetVisibilityWrapper)
		{
			return (XlSheetVisibility)xlSheetVisibilityWrapper;
		}

		public static XlReferenceStyle ToOriginal(this XlReferenceStyleWrapper xlReferenceStyleWrapper)
		{
			return (XlReferenceStyle)xlReferenceStyleWrapper;
		}

		public static MsoFeatureInstall ToOriginal(this MsoFeatureInstallWrapper msoFeatureInstallWrapper)
		{
			return (MsoFeatureInstall)msoFeatureInstallWrapper;
		}

		public static XlSaveAsAccessMode ToOriginal(this XlSaveAsAccessModeWrapper xlSaveAsAccessModeWrapper)
		{
			return (XlSaveAsAccessMode)xlSaveAsAccessModeWrapper;
		}

		public static XlFileFormat ToOriginal(this XlFileFormatWrapper xlFileFormatWrapper)
		{
			return (XlFileFormat)xlFileFormatWrapper;
		}

		#endregion
	}
}
