namespace RentaZo.Project
{
	/// <summary>
	/// What an import controller reads from the place it imports into (a project or the reference
	/// documents): its segmentation rules, filter configurations and export path rules, refreshed
	/// before a run. Written from TranslationDocImportControllerBase's calls.
	/// </summary>
	public interface IImportResourceContainer
	{
		void RefreshSourceSegmentationRules( string sourceLangCode );
		void RefreshFilterConfigs();
		void RefreshExportPathRules();
		ExportPath.ExportPathRule ProjectFolderExportPathRule { get; }
		ExportPath.ExportPathRule ProjectFileExportPathRule { get; }
	}
}
