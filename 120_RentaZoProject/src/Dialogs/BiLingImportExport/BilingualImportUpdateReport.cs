using System.Collections.Generic;

namespace RentaZo.Project.Dialogs.BiLingImportExport
{
	/// <summary>
	/// The files of one bilingual import, sorted by what happened to them (written from its callers:
	/// TranslationDocImportControllerBase and BilingualImportUpdateReportCtrl; no part holds it).
	/// </summary>
	public class BilingualImportUpdateReport
	{
		public List<BilingualImportUpdateReportItem> Updated = new List<BilingualImportUpdateReportItem>();
		public List<BilingualImportUpdateReportItem> ImportedAsNew = new List<BilingualImportUpdateReportItem>();
		public List<BilingualImportUpdateReportItem> SkippedFiles = new List<BilingualImportUpdateReportItem>();
		public List<BilingualImportUpdateReportItem> InvalidFiles = new List<BilingualImportUpdateReportItem>();

		public bool HasAnyItems()
		{
			return Updated.Count > 0 || ImportedAsNew.Count > 0 || SkippedFiles.Count > 0 || InvalidFiles.Count > 0;
		}
	}
}
