using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using UserSettings = RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Imports documents into a local project: the files go through the converter framework
	/// (<see cref="ImportWorker"/>) on this computer and the converted documents are stored in the
	/// project's own storage. No part holds it: written from its callers (ProjectDocument's import
	/// functions and the package import jobs that derive from it) and from the server controllers.
	/// </summary>
	internal class LocalImportController : ProjectImportControllerBase
	{
		protected ProjectDocument projectDocument;
		LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper;

		public LocalImportController(ProjectDocument projectDocument, string selectedServerForFilterConfigs)
			: base(projectDocument, selectedServerForFilterConfigs)
		{
			this.projectDocument = projectDocument;
			isLocalProjectImport = true;
			recordVersionHistory = projectDocument.RecordDocumentVersionHistory;
			createPreview = UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled;
			importEmbeddedObjects = UserSettings.MQLayoutSettings.Instance.ImportEmbeddedObjects;
			importEmbeddedImages = UserSettings.UserApplicationData.Instance.ImportEmbeddedImages;
			reimportFilterConfigHelper = LocalProjectDocReimportConfigProvider.Create(projectDocument);
		}

		protected override ImportPreprocessor CreateImportProcessorForDocument(ProjectDocumentBase projectDocumentBase)
		{
			// No import page format for local projects either.
			return null;
		}

		/// <summary>The project's documents imported from this file (package documents left out).</summary>
		IEnumerable<ProjectTranslationDocumentInfo> documentsOfFile(string sourceFile)
		{
			return projectDocument.TranslationInfos.Where(d => !d.IsView && d.SourceFilePath != null && d.SourceFilePath.Equals(sourceFile, StringComparison.InvariantCultureIgnoreCase));
		}

		protected override ReimportOptions getReimportOptions(string sourceFile)
		{
			return new ReimportOptions(documentsOfFile(sourceFile).Select(d => new DocumentReimportInfo(d.Name, d.TargetLangCode, d.SourceFilePath,
				d.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory), d.ExportPath)).ToList());
		}

		protected override void updateReimportOptions(ImportTask[] importTasks)
		{
			// The skeletons are in the project already: a match picked in the configuration form
			// only needs its reimport entries for the task's languages.
			foreach (var importTask in importTasks)
			{
				if (importTask.ImportOptions.ReimportOptions?.DocumentReimportInfo == null)
					continue;
				foreach (var match in importTask.GetTranslationDocAspect().MatchesForReimport.Where(m => m != null && m.OriginalFilePath != importTask.ImportOptions.OriginalPath))
				{
					match.OriginalFilePath = importTask.ImportOptions.OriginalPath;
					foreach (var doc in projectDocument.TranslationInfos.Where(d => d.DocumentInfo.StaticInfo.MultiDocGroupId == match.MultiDocGroupId && importTask.ImportOptions.TargetLangCodes.Contains(d.TargetLangCode)))
						importTask.ImportOptions.ReimportOptions.DocumentReimportInfo.Add(new DocumentReimportInfo(doc.Name, doc.TargetLangCode, importTask.ImportOptions.OriginalPath,
							doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory), doc.ExportPath));
				}
			}
		}

		DocumentMatchForReimport toMatch(IEnumerable<ProjectTranslationDocumentInfo> docs, string[] targetLangs)
		{
			var first = docs.First();
			return new DocumentMatchForReimport(first.DocumentGuid, first.Name, first.DocumentInfo.SourceFilePath, first.DocumentInfo.StaticInfo.MultiDocGroupId,
				first.DocumentInfo.StaticInfo.LangIndependentGroupId, targetLangs ?? docs.Select(d => d.TargetLangCode).Distinct().ToArray(),
				docs.Any(d => projectDocument.IsTranslationDocumentIncludedInView(d.DocumentGuid) || projectDocument.IsDocumentPartOfHandoff(d)), reimportFilterConfigHelper);
		}

		protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchesForReimport(string sourceFile)
		{
			// Hints name the documents to match even when the file path differs.
			if (ReimportMatchHints.TryGetValue(sourceFile, out var hint))
			{
				var hinted = projectDocument.TranslationInfos.Where(d => hint.DocumentGuids.Contains(d.DocumentGuid)).ToList();
				return hinted.Count == 0 ? new DocumentMatchForReimport[0] : hinted.GroupBy(d => d.DocumentInfo.StaticInfo.MultiDocGroupId).Select(g => toMatch(g, hint.TargetLangs)).ToArray();
			}
			return documentsOfFile(sourceFile).GroupBy(d => d.DocumentInfo.StaticInfo.MultiDocGroupId).Select(g => toMatch(g, null)).ToArray();
		}

		protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchForEmbeddedReimport(ImportTask parentImportTask, ImportTask embeddedImportTask)
		{
			var parentMatches = parentImportTask.GetTranslationDocAspect().MatchesForReimport;
			if (parentMatches == null || parentMatches.Count == 0 || parentMatches.First() == null)
				return null;
			// The embedded documents of the matched parents (by birth id) with the same name.
			var parentBirthIds = new HashSet<Guid>(projectDocument.TranslationInfos.Where(d => parentMatches.Any(m => m.MultiDocGroupId == d.DocumentInfo.StaticInfo.MultiDocGroupId)).Select(d => d.DocumentInfo.StaticInfo.BirthId));
			var docs = projectDocument.TranslationInfos.Where(d => parentBirthIds.Contains(d.DocumentInfo.StaticInfo.ParentDocumentBirthId)
				&& string.Equals(d.Name, embeddedImportTask.ImportOptions.DocumentName, StringComparison.InvariantCultureIgnoreCase)).ToList();
			var matches = docs.GroupBy(d => d.DocumentInfo.StaticInfo.MultiDocGroupId).Select(g => toMatch(g, null)).ToList();
			var lang = projectDocument.CurrentTargetLangCode;
			if (lang != null)
				return new List<DocumentMatchForReimport> { matches.FirstOrDefault(m => m.TargetLangs.Contains(lang)) ?? matches.FirstOrDefault() };
			return matches;
		}

		protected override IEnumerable<DocumentMatchForUpdate> listDocumentsInProject()
		{
			return projectDocument.TranslationInfos.Where(d => !d.IsView).Select(d => new DocumentMatchForUpdate(d.Name, d.DocumentGuid, d.DocumentInfo.StaticInfo.BirthId, d.TargetLangCode)).ToArray();
		}

		/// <summary>One segmenter a language, from the project's segmentation rules.</summary>
		protected override bool prepareSegmentation(IEnumerable<string> segmentationLangCodes)
		{
			segmentMatchers = new Dictionary<string, ISegmentMatcher>();
			foreach (string targetLangCode in segmentationLangCodes.Distinct())
			{
				var environment = new TranslationEnvironment.TranslationEnvironment(new LanguagePair(projectDocument.SourceLangCode, targetLangCode), false);
				environment.PrepareSegmentationHandlerForSourceAndTarget(projectDocument.SegmentationRuleResources);
				segmentMatchers.Add(targetLangCode, (ISegmentMatcher)environment.SegmentationHandler);
			}
			return true;
		}

		protected override LocalProjectTemplateFilterConfigHelper TemplateFilterConfigHelper
		{
			get
			{
				if (templateFilterConfigHelper == null && projectDocument.TemplateManager.ParentTemplate != null)
					templateFilterConfigHelper = new LocalProjectTemplateFilterConfigHelper(projectDocument.TemplateManager.ParentTemplateUrl,
						projectDocument.TemplateManager.ParentTemplate.ProjectLightResorces.FilterConfigurations);
				return templateFilterConfigHelper;
			}
		}

		protected override Guid ProjectGuid => projectDocument.ProjectGuid;

		/// <summary>
		/// Converts the prepared tasks and stores every converted document (one a target language)
		/// in the project; a reimported document replaces the documents it matched.
		/// </summary>
		public override void DoJob()
		{
			if (importTasks == null || importTasks.Length == 0)
				return;
			var worker = new ImportWorker(segmentMatchers, importTasks);
			worker.DoImport(JobInfo, true);
			if (JobInfo.IsCancelled)
			{
				worker.ImportTasks.Dispose();
				return;
			}
			if (projectDocument.StorageService == null)
				projectDocument.StorageService = RentaZo.Translation.Storage.SqlCeStorageService.CreateDatabase(projectDocument.ProjectDirectory, projectDocument.ProjectGuid, projectDocument.GetTranslationDocumentProjectContext());

			string documentsDir = Path.Combine(projectDocument.ProjectDirectory, "Documents");
			var reports = new List<ImportReport>();
			foreach (var task in worker.ImportTasks)
				storeImported(task, null, documentsDir, reports);
			worker.ImportTasks.Dispose();
			Reports = reports.Count == 0 ? null : reports.ToArray();
			RepetitionDetectionController.ExecuteProjectWideDetection(projectDocument, importTasks.SelectMany(t => t.ImportOptions.TargetLangCodes).Distinct().ToArray(), JobInfo);
			projectDocument.AutoSave();
		}

		/// <summary>
		/// Stores the converted document of <paramref name="task"/> once a target language (an
		/// embedded document under its parent of the same language), then its embedded documents.
		/// </summary>
		void storeImported(ImportTask task, Dictionary<string, DocumentInfo> parentByLang, string documentsDir, List<ImportReport> reports)
		{
			if (task.Report != null)
				reports.Add(task.Report);
			var aspect = task.GetTranslationDocAspect();
			var meta = new ImportResultMeta
			{
				SourcePath = task.ImportOptions.OriginalPath,
				IsSuccessful = task.Status == ImportTask.ImportStatus.Successful,
				ImportException = task.ImportError,
				ImportAction = aspect == null || aspect.ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew ? ImportResultMeta.ImportActions.ImportAsNew
					: aspect.ImportAction == TranslationDocImportOptions.ImportActions.Reimport ? ImportResultMeta.ImportActions.Reimport : ImportResultMeta.ImportActions.Update,
			};
			ImportResultMetas.Add(meta);
			if (!meta.IsSuccessful)
				return;

			// The documents a reimport replaces, by target language.
			var replaced = meta.ImportAction == ImportResultMeta.ImportActions.ImportAsNew || aspect.MatchesForReimport == null ? new List<ProjectTranslationDocumentInfo>()
				: projectDocument.TranslationInfos.Where(d => aspect.MatchesForReimport.Any(m => m != null && m.MultiDocGroupId == d.DocumentInfo.StaticInfo.MultiDocGroupId)).ToList();
			var storedByLang = new Dictionary<string, DocumentInfo>();
			foreach (string lang in task.ImportOptions.TargetLangCodes)
			{
				var old = replaced.FirstOrDefault(d => d.TargetLangCode == lang);
				DocumentInfo parent = null;
				parentByLang?.TryGetValue(lang, out parent);
				string exportPath = old != null && !ReimportExportPathReEvaluate ? old.ExportPath
					: task.GetExportPath(ExportPathRule, projectDocument, lang, BasePath);
				string storageDir = Path.GetFileName(DocumentInfo.GetRandomDocumentFolder(documentsDir));
				DocumentInfo docInfo = old != null
					? task.CreateDocumentInfoWithGuid(0, lang, storageDir, exportPath, parent, old.DocumentGuid)
					: task.CreateDocumentInfo(0, lang, storageDir, exportPath, parent);
				var tdi = new ProjectTranslationDocumentInfo(docInfo, old != null ? old.WorkflowInfo : new WorkflowInfo());
				string storagePath = docInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);
				IOHelper.EnsureDirExists(storagePath);
				IOHelper.CopyContentOfFolder(task.StorageFolder, storagePath, false);
				var core = new TranslationDocumentCore(docInfo, task.Content.RowsAsReadOnly(), null) { FullSaveNeeded = true };
				projectDocument.StorageService.SaveDocumentAndAllInfos(core, tdi.WorkflowInfo, task.TagDefinition, task.ExternalPreviewInfo, LQAModel.GetDefaultEmptyModel(), null);
				if (old != null)
					projectDocument.TranslationInfos.Remove(old);
				projectDocument.TranslationInfos.Add(tdi);
				storedByLang[lang] = docInfo;
				meta.LanguageIndependentGroupId = docInfo.StaticInfo.LangIndependentGroupId;
				meta.MultiDocGroupId = docInfo.StaticInfo.MultiDocGroupId;
				meta.AddTargetLangGuidMapping(lang, docInfo.DocumentGuid);
			}
			if (task.EmbeddedObjects != null)
				foreach (var embedded in task.EmbeddedObjects)
					storeImported(embedded, storedByLang, documentsDir, reports);
		}

		/// <summary>Removes again the documents imported from these files (picked in the import report).</summary>
		public void RemoveDocuments(string[] sourceFilesToRemove)
		{
			if (sourceFilesToRemove == null || sourceFilesToRemove.Length == 0)
				return;
			var tdis = projectDocument.TranslationInfos.Where(d => d.SourceFilePath != null && sourceFilesToRemove.Contains(d.SourceFilePath, StringComparer.InvariantCultureIgnoreCase)).ToArray();
			if (tdis.Length > 0)
				projectDocument.RemoveDocuments(tdis, false);
		}
	}
}
