namespace RentaZo.Project
{
	/// <summary>
	/// (Written from its caller, BilingRTFUpdateImporter, which hands the server project to the server-project import
	/// controller as the place it imports into.) The server project as an IImportResourceContainer: its segmentation rules,
	/// QA settings, non-translatables, rule set, filter configurations and export path rules are ProjectDocumentBase's, as
	/// the local project's are (ProjectDocument.ImportResourceContainer.cs).
	/// </summary>
	public partial class ServerProjectDocument : IImportResourceContainer
	{
		void IImportResourceContainer.RefreshExportPathRules() { RefreshExportPathRules(); }

		void IImportResourceContainer.RefreshFilterConfigs() { RefreshFilterConfigs(); }
	}
}
