using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Written for CSVImporter's Init: 044's TBImportSettingsForm previews the file through 209's current
	/// importer (DetectDelimiter, Preview), so the dialog gets one on the same file and termbase.
	/// </summary>
	public partial class CSVImporter
	{
		private TermbaseCsvImporter settingsImporter()
		{
			return new TermbaseCsvImporter(this.sourceFile, new TBInfo(this.tbGlobalInfo));
		}
	}
}
