namespace RentaZo.Project
{
	/// <summary>
	/// (In no part; written from the calls of the older two-column RTF exporter, LogicAndData/BilingualImportExport/
	/// TwoColumnRTFExporter.cs, which names it on the older record.) The language pair of the open document.
	/// </summary>
	public partial class ProjectTranslationDocumentInfo
	{
		/// <summary>
		/// The source and target language of the open document: its translation environment's pair (the older record
		/// kept the document's pair). Null while the document is closed; the exporter takes open documents only.
		/// </summary>
		public RentaZo.Common.LanguagePair documentLanguagePair
		{
			get { return Document == null ? null : Document.TranslationEnv.LanguagePair; }
		}
	}
}
