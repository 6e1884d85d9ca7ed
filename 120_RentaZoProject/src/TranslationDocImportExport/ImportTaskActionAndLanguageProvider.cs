using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.TranslationDocImportExport
{
	// The task's aspect is the Sdk's options (214's RentaZo.Project.TranslationDocImportOptions is an older copy).
	using TranslationDocImportOptions = RentaZo.DocConverterFramework.Sdk.TranslationDocImportOptions;

	/// <summary>
	/// In no part: written from its caller (ImportOptionsDataGridViewWithLanguageSupport). An import task of a
	/// translation document: what to do with it (import, reimport, update) and the update options for a returned
	/// bilingual file, both kept in the task's TranslationDocImportOptions aspect.
	/// </summary>
	public class ImportTaskActionAndLanguageProvider : ImportTaskHost
	{
		public ImportTaskActionAndLanguageProvider(ImportTask importTask)
			: base(importTask)
		{ }

		private TranslationDocImportOptions docOptions
		{
			get { return ImportTask.ImportOptions.GetAspect<TranslationDocImportOptions>(); }
		}

		public TranslationDocImportOptions.ImportActions Action
		{
			get { return docOptions.ImportAction; }
			set { docOptions.ImportAction = value; }
		}

		public DocUpdateOptionsBase BilingDocUpdateOptions
		{
			get { return docOptions.DocUpdateOptions; }
			set { docOptions.DocUpdateOptions = value; }
		}
	}
}
