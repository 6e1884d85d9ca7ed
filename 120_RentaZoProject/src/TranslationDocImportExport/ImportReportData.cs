using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// The reports of one import, as the import report shows them. The import workers hand over plain reports
	/// (source file, error, wrong source language), so every report counts as a new import.
	/// </summary>
	public class ImportReportData
	{
		public ImportReportData(ImportReport[] reports)
		{
			Imported = reports ?? new ImportReport[0];
		}

		public IReadOnlyList<ImportReport> Imported { get; }
		public IReadOnlyList<ImportReport> Updated { get; } = new ImportReport[0];

		/// <summary>The report is worth showing: a file failed or came in with the wrong source language.</summary>
		public bool Show => Imported.Concat(Updated).Any(r => r.Error != null || r.WrongSourceLanguage);
	}
}
