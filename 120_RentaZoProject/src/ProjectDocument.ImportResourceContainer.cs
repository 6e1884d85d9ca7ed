namespace RentaZo.Project
{
	/// <summary>
	/// The project as the place the older document import controller (TranslationDocImportController) imports
	/// into: its segmentation rules, filter configurations and export path rules (ProjectDocumentBase's), and the
	/// project a filter's settings screen is handed to name.
	/// </summary>
	public partial class ProjectDocument : IImportResourceContainer, RentaZo.DocConverterFramework.IProjectNameProvider
	{
		void IImportResourceContainer.RefreshExportPathRules() { RefreshExportPathRules(); }

		void IImportResourceContainer.RefreshFilterConfigs() { RefreshFilterConfigs(); }
	}
}
