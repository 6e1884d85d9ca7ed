/*
 * Wraps one open Excel workbook: its sheet collections and active sheet, Save and SaveAs, and
 * Close. Callers call ReleaseComObject after Close to drop the COM reference. Most arguments are
 * untyped objects passed to Excel unchanged, and only SaveAs's access mode is converted, through
 * ToOriginal.
 */
using System.Runtime.InteropServices;
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class WorkbookWrapper
	{
		private readonly Workbook workbook;

		public WorkbookWrapper(Workbook workbook)
		{
			this.workbook = workbook;
		}

		public bool Saved
		{
			get { return workbook.Saved; }
		}

		public SheetsWrapper Worksheets
		{
			get { return new SheetsWrapper(workbook.Worksheets); }
		}

		/// <summary>
		/// Sheets can also hold chart sheets, which the SheetsWrapper cast to Worksheet cannot
		/// wrap. Worksheets holds worksheets only.
		/// </summary>
		public SheetsWrapper Sheets
		{
			get { return new SheetsWrapper(workbook.Sheets); }
		}

		public WorksheetWrapper ActiveSheet
		{
			// The active sheet is cast to Worksheet, so this read throws when a chart sheet is
			// active.
			get { return new WorksheetWrapper((Worksheet)workbook.ActiveSheet); }
		}

		public void Close(object saveChanges, object filename, object routeWorkbook)
		{
			workbook.Close(saveChanges, filename, routeWorkbook);
		}

		public void ReleaseComObject()
		{
			Marshal.ReleaseComObject(workbook);
		}

		public void SaveAs(
			object filename,
			object fileFormat,
			object password,
			object writeResPassword,
			object readOnlyRecommended,
			object createBackup,
			XlSaveAsAccessModeWrapper accessMode,
			object conflictResolution,
			object addToMru,
			object textCodepage,
			object textVisualLayout)
		{
			workbook.SaveAs(
				filename,
				fileFormat,
				password,
				writeResPassword,
				readOnlyRecommended,
				createBackup,
				accessMode.ToOriginal(),
				conflictResolution,
				addToMru,
				textCodepage,
				textVisualLayout);
		}

		public void Save()
		{
			workbook.Save();
		}
	}
}
