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
		/// <summary>The segmentation rules the import segments with (TranslationDocImportController prepares its segmenter from them).</summary>
		RentaZo.Common.ResFx.ProjectResourceRegistry SegmentationRuleResources { get; }
		/// <summary>The QA settings, non-translatables and the third rule set the import's translation environment is prepared with (ServerProjectTranslationDocImportContoller).</summary>
		RentaZo.Common.ResFx.ProjectResourceRegistry QAConfigResources { get; }
		RentaZo.Common.ResFx.ProjectResourceRegistry NonTranslatableRuleResources { get; }
		RentaZo.Common.ResFx.ProjectResourceRegistry VeldeViklationRuleResources { get; }
	}
}
