/*
 * Builds one import task per translatable file of an unpacked SDL package, keeping only files
 * whose language code is a project target language. Prepare resolves a converter configuration and
 * wraps each package file in import options. It adds aspects that tie the file back to the package
 * path and to a return-package path, and links it to an existing source document where one
 * matches. It then prepares segmentation for the target languages. Both constructor paths must be
 * set before Prepare runs, since every task path is combined from them.
 */
using System;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationMemory.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using System.Collections.Generic;
using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment.LQA;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using SourceFilePathOverrideAspect = RentaZo.Project.ImportExport.SourceFilePathOverrideAspect;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
	internal class LocalSDLPackageDocumentImportJob : LocalImportController
	{
		private readonly string sdlPackagePath;
		private readonly string packageContentsPath;

		public LocalSDLPackageDocumentImportJob(ProjectDocument projectDocument, string sdlPackagePath, string packageContentsPath)
			: base(projectDocument, "local client")
		{
			this.sdlPackagePath = sdlPackagePath;
			this.packageContentsPath = packageContentsPath;
		}
	
		internal bool Prepare(Dictionary<string, string> languageFiles, Dictionary<string, Guid> sourceDocuments, DocumentConverterConfigurationBase importConfig, ImportMetaData importMetaData, Guid? packageId, LQAModel lqaModel)
		{
			base.JobInfo.CurrentGlobalProgress = languageFiles.Count(langFile => this.projectDocument.TargetLangCodes.Contains(langFile.Value));
			// The lambda assigns the captured importConfig and importMetaData, so once a
			// configuration is found for the first file it stays non-null and is reused for every
			// later file; ToArray runs the selection once, in order.
			this.importTasks = languageFiles.Where(langFile => this.projectDocument.TargetLangCodes.Contains(langFile.Value))
				.Select(sourceFile =>
				{
					string sourceXliff = Path.Combine(this.packageContentsPath, sourceFile.Key);
					
					if (importConfig == null)
					{
						if (this.projectDocument.TemplateManager.ParentTemplate != null)
						{
							var importSettings = TemplateFilterConfigHelper.GetImportSettings(sourceXliff);
							if (importSettings != null)
							{
								importConfig = importSettings.FilterConfig;
								importMetaData = importSettings.MetaData;
							}
						}

						// Falls back to the default SDLXLIFF converter configuration with YAML
						// metadata when there is no parent template or the template gives no
						// settings for this file.
						if (importConfig == null)
						{
							importConfig = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter", null).GetDefaultConfiguration(sdlPackagePath, null);
							importMetaData = new ImportMetaData(MetaDataType.Yaml, null);
						}
					}

					string sourceLangCode = this.projectDocument.SourceLangCode;
					var importOptions = new ImportOptions(sourceXliff, sourceXliff, new[] {sourceFile.Value}, this.projectDocument.TargetLangCodes)
						{
							DocumentName = Path.GetFileName(sourceFile.Key),
							ImportMetaData = importMetaData,
							ImportConfig = importConfig,
						};

					var translationDocImportOptions = new TranslationDocImportOptions
					{
						ImportAction = TranslationDocImportOptions.ImportActions.DoNotOpen
					};

					// The export path swaps the package extension for sdlrpx, e.g. C:\p\job.sdlppx
					// with key de-DE\a.sdlxliff gives C:\p\job.sdlrpx\de-DE\a.sdlxliff.
					var importTask = new ImportTask(sourceLangCode, importOptions, new object[]
						{
							new SourceFilePathOverrideAspect(
								Path.Combine(this.sdlPackagePath, sourceFile.Key),
								true), 
								new ExportPathOverrideAspect(
								Path.Combine(Path.ChangeExtension(this.sdlPackagePath, "sdlrpx"), sourceFile.Key), false),
							translationDocImportOptions})
					{
						// The part up to the first backslash is cut off before matching source
						// documents, so de-DE\a.sdlxliff is looked up as a.sdlxliff; a key with no
						// backslash is used whole because IndexOf returns -1. A file with no match
						// gets a new group id.
						MultiDocGroupId = Guid.Empty,
						LangIndependentGroupId = sourceDocuments.ContainsKey(sourceFile.Key.Substring(sourceFile.Key.IndexOf(@"\")+1)) ? sourceDocuments[sourceFile.Key.Substring(sourceFile.Key.IndexOf(@"\") + 1)] : Guid.NewGuid(),
						PackageId = packageId
					};

					if (lqaModel != null)
					{
						importTask.DocumentLQAModel = lqaModel;
					}

					return importTask;
				}).ToArray();

			// If segmentation preparation fails, Prepare returns false even though importTasks has
			// already been assigned.
			if (!this.prepareSegmentation(this.projectDocument.TargetLangCodes))
			{
				return false;
			}

			return true;
		}
	}
}
