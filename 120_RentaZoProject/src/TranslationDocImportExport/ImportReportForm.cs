using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Lists the files of an import with their outcome; the user may tick imported files to remove again.
	/// </summary>
	public class ImportReportForm : Form
	{
		private readonly CheckedListBox lbFiles = new CheckedListBox { CheckOnClick = true, HorizontalScrollbar = true };
		private readonly ImportReport[] reports;

		public ImportReportForm(ImportReportData report)
		{
			Text = "Import report";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(560, 300);
			reports = report.Imported.Concat(report.Updated).ToArray();
			foreach (ImportReport r in reports)
				lbFiles.Items.Add(r.SourceFile + ": " + (r.Error != null ? "failed: " + r.Error.Message : r.WrongSourceLanguage ? "wrong source language" : "imported"));
			DialogButtons.Add(this, lbFiles);
		}

		/// <summary>The source files of the ticked, imported documents (none unless closed with OK).</summary>
		public string[] FilesToRemove =>
			DialogResult != DialogResult.OK ? new string[0] :
			lbFiles.CheckedIndices.Cast<int>().Where(i => reports[i].Error == null).Select(i => reports[i].SourceFile).ToArray();
	}
}
