// Missing from the first commit (no part holds it): the settings of an export to the MultiTerm XML format
// (MultiTermExporter, TBExporter), written from its callers.
namespace RentaZo.Termbase
{
	public struct MultiTermExportConfig
	{
		public string outputFilename;
		public string outputlang;	// culture name of the language the XML's labels are written in
		public bool exportPictures;

		public MultiTermExportConfig(string outputFilename, string outputlang, bool exportPictures)
		{
			this.outputFilename = outputFilename;
			this.outputlang = outputlang;
			this.exportPictures = exportPictures;
		}
	}
}
