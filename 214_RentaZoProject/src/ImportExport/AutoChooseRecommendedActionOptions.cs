/*
 * Bundles the switches for the examiner's automatic choice of import actions: whether tasks
 * without an update match are skipped, whether an existing action may be replaced by
 * import-as-new, whether XLIFF language-mismatch tasks may be moved to the project target
 * language, and that target language.
 */
namespace RentaZo.Project.ImportExport
{
	public class AutoChooseRecommendedActionOptions
	{
		public bool SkipNoUpdateDocuments;
		public bool AllowChangeImportActionsToImportAsNew; // this is usually used in document re-import scenario
		public bool AllowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject;

		public string ProjectTargetLang;

		/// <summary>
		/// Both permission flags default to true, so callers that pass only the first two arguments
		/// get both relaxations.
		/// </summary>
		public AutoChooseRecommendedActionOptions(bool skipNoUpdateDocuments, string projectTargetLang, bool allowChangeImportActionsToImportAsNew = true, bool allowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject = true)
		{
			this.SkipNoUpdateDocuments = skipNoUpdateDocuments;
			this.ProjectTargetLang = projectTargetLang;
			this.AllowChangeImportActionsToImportAsNew = allowChangeImportActionsToImportAsNew;
			this.AllowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject = allowChangeLanguageMismatchErrorToWarningForMqxliffInSingleTargetLangProject;
		}
	}
}
