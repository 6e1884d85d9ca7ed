/*
 * Shows a modal import report dialog and returns the file names the form collects for removal, or
 * null when no dialog appears. The array overload wraps reports in ImportReportData first; errors
 * are sent after the dialog closes.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.TranslationDocImportExport
{
	internal class ImportReportHandler
	{
		public static string[] ShowImportReport(ImportReportData report, IWin32Window parentForm = null)
		{
			if (report == null || !report.Show)
			{
				return null;
			}

			using (ImportReportForm form = new ImportReportForm(report))
			{
				form.ShowDialog(parentForm);

				// Union drops repeated entries, so an entry in both lists sends its error once.
				ErrorReporter.SendReport(report.Imported.Union(report.Updated).Where(r => r.Error != null).Select(r => r.Error));

				return form.FilesToRemove;
			}
		}

		public static string[] ShowImportReport(ImportReport[] reports, IWin32Window parentForm = null)
		{
			if (reports == null)
			{
				return null;
			}
			return ImportReportHandler.ShowImportReport(new ImportReportData(reports), parentForm);
		}
	}
}
