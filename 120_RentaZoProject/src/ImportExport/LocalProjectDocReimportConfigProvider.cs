/*
 * Supplies reimport settings for a document in a local project. GetImportMetaData finds the
 * project's translation entry whose multi-doc group id matches the reimport match, resolves that
 * document's storage folder under the project directory and loads the import metadata saved there.
 * GetFilterConfig builds on GetImportMetaData and returns the converter configuration carried by
 * that metadata. RegisterMe and Prepare do nothing.
 */
using System.IO;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project.ImportExport
{
	class LocalProjectDocReimportConfigProvider : IReimportConfigProvider
	{
		private readonly ProjectDocument projectDocument;

		public LocalProjectDocReimportConfigProvider(ProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
		}

		public static LocalProjectDocReimportConfigProvider Create(ProjectDocument projectDocument)
		{
			return new LocalProjectDocReimportConfigProvider(projectDocument);
		}

		#region IReimportConfigProvider implementation

		public ImportMetaData GetImportMetaData(DocumentMatchForReimport documentMatchForReimport)
		{
			// First throws InvalidOperationException when no translation entry has the requested
			// group id. When several entries match, the first one in project order is used.
			var documentInfo = projectDocument.TranslationInfos.First(di => di.DocumentInfo.StaticInfo.MultiDocGroupId == documentMatchForReimport.MultiDocGroupId);

			var originalDocStorageFolderPath = documentInfo.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);

			// Null is returned both when no storage path can be resolved and when the folder is
			// missing on disk, so callers must handle a null result.
			if (originalDocStorageFolderPath != null)
			{
				if (Directory.Exists(originalDocStorageFolderPath))
					return ImportMetaData.LoadImportMetaData(originalDocStorageFolderPath, true);
			}

			return null;
		}

		public DocumentConverterConfigurationBase GetFilterConfig(DocumentMatchForReimport documentMatchForReimport)
		{
			var metadata = GetImportMetaData(documentMatchForReimport);
			// When no metadata was found, the null propagates and the caller gets no configuration
			// instead of an exception.
			return metadata?.CorrespondingConfiguration;
		}

		public void RegisterMe(DocumentMatchForReimport documentMatchForReimport)
		{
		}

		public void Prepare()
		{
			// No preparation needed for local projects
		}

		#endregion
	}
}
