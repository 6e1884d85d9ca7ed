using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TranslationDocImportExport;

namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// Imports (or reimports) the files fetched from a content source into a server project, converting them on
	/// this computer (<see cref="ServerImportController.InClient"/>). In no part of the first commit: written
	/// from its caller, ServerContentSyncImportHelper, as <see cref="LocalDocumentImportJob"/> does it for a
	/// local project.
	/// </summary>
	internal class ServerContentDocumentImportJob : ServerImportController.InClient
	{
		public ServerContentDocumentImportJob(ServerProjectDocument projectDocument)
			: base(projectDocument)
		{
		}

		/// <summary>
		/// Makes one import task a fetched file: the local copy is converted, the document keeps the versioned
		/// content path as its source path, with the content source's filter configuration if it gives one; a
		/// setting with documents to overwrite reimports those documents. Returns false when there is nothing to
		/// import or the preparation fails.
		/// </summary>
		public bool Prepare(IEnumerable<CpImportSetting> importSettings)
		{
			List<CpImportSetting> settings = importSettings.ToList();
			if (settings.Count == 0)
				return false;
			List<string> possibleTargetLangs = new List<string>(targetLangCodes);
			List<ImportTask> tasks = new List<ImportTask>();
			foreach (CpImportSetting setting in settings)
			{
				if (setting.DocumentsToOverwrite != null && setting.DocumentsToOverwrite.Length > 0)
					ReimportMatchHints[setting.LocalPath] = new ReimportMatchHint(setting.DocumentsToOverwrite, setting.TargetLanguages.ToArray());
				ImportOptions importOptions = new ImportOptions(setting.LocalPath, setting.CPFileName, setting.TargetLanguages, possibleTargetLangs, possibleTargetLangs)
				{
					CreatePreview = createPreview,
					ImportEmbeddedObjects = setting.ImportEmbeddedObjects,
					ImportEmbeddedImages = setting.ImportEmbeddedImages,
					DocumentName = setting.CPFileName,
					// Filled with the matched documents by updateReimportOptions.
					ReimportOptions = ReimportMatchHints.ContainsKey(setting.LocalPath) ? new ReimportOptions(new List<DocumentReimportInfo>()) : null
				};
				if (setting.FilterConfigXml != null)
				{
					importOptions.SetImportConfigAndMetaData(DocumentConverterFactory.GetConverterConfigFromXmlText(setting.FilterConfigXml),
						setting.ResourceInformationXml != null ? DocumentConverterFactory.GetMetadataFromXmlText(setting.ResourceInformationXml) : new ImportMetaData(MetaDataType.Custom, null));
					importOptions.FilterConfigProvidedByUser = true;
				}
				tasks.Add(new ImportTask(sourceLangCode, importOptions,
					new TranslationDocImportOptions(getDocumentMatchesForReimport(setting.LocalPath), setting.TargetLanguages),
					new RentaZo.Project.ImportExport.SourceFilePathOverrideAspect(setting.CPPath, true),
					new DocumentImportTelemetryAspect { ProjectGuid = ProjectGuid, ImportSource = "client" }));
			}
			return Prepare(tasks, ThreadParentFormHelper.ApplicationMainForm);
		}
	}
}
