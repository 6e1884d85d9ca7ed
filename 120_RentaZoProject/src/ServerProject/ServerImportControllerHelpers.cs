/*
 * Builds reimport options and reimport or update matches for a server project from its detailed
 * document list, and downloads skeletons for matched documents through a download job.
 * GetReimportOptions gathers documents per source file, then runs one download for all of them.
 * UpdateReimportOptions rewrites matches on existing import tasks to the task's original path,
 * adds reimport info for each target language and downloads those documents.
 * GetTemplateFilterConfigHelper returns a filter helper only when the project names a parent
 * template.
 */
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace RentaZo.Project.ServerProject
{
	static class ServerImportControllerHelpers
	{
		public static ReimportOptions GetReimportOptions(ServerProjectDocument projectDocument, string sourceFile, JobInfo jobInfo)
		{
			// A null owner form means the download runs without a progress form, and cancellation
			// is never written to jobInfo.
			Dictionary<string, ReimportOptions> reimportOptionsByFile = GetReimportOptions(projectDocument, new string[] { sourceFile }, jobInfo, null);
			// The key is always present because the batch overload adds an entry for every source
			// file, with an empty list when nothing matches.
			return reimportOptionsByFile[sourceFile];
		}

		public static Dictionary<string, ReimportOptions> GetReimportOptions(ServerProjectDocument projectDocument, string[] sourceFiles, JobInfo jobInfo, Bridarix.Utils.IParentForm ownerForm)
		{
			Dictionary<string, ReimportOptions> result = new Dictionary<string, ReimportOptions>();
			// Keyed by document guid, so a document matched by several source files, such as a
			// path passed twice, is downloaded only once.
			Dictionary<Guid, ServerProjectTranslationDocInfo2> matchingDocs = new Dictionary<Guid, ServerProjectTranslationDocInfo2>();

			foreach (var file in sourceFiles)
			{
				// Documents that belong to a package, or that have no source path, never match.
				// Paths compare case-insensitively, so "A.docx" matches "a.docx".
				var filteredDocumentsInProject = projectDocument.ServerProjectDetailedInfo.Documents.Where(d => !d.PackageId.HasValue && (d.SourceFilePath != null && d.SourceFilePath.Equals(file, StringComparison.InvariantCultureIgnoreCase)));
				var documentReimportInfoList = new List<DocumentReimportInfo>();
				foreach (var doc in filteredDocumentsInProject)
				{
					var documentReimportInfo = new DocumentReimportInfo(doc.DocumentInfo.Name, doc.TargetLangCode, doc.SourceFilePath, doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory), doc.ExportPath);
					documentReimportInfoList.Add(documentReimportInfo);
					matchingDocs[doc.DocumentGuid] = doc;
				}

				result[file] = new ReimportOptions(documentReimportInfoList);
			}

			// With no matches, including an empty sourceFiles array, no download job is created.
			if (matchingDocs.Any())
			{
				// The download starts only after every file's options are built. If the progress
				// form reports a cancel, jobInfo.IsCancelled is set, but the options are still
				// returned.
				downloadDocuments(projectDocument, matchingDocs.Values, jobInfo, ownerForm);
			}

			return result;
		}

		public static void UpdateReimportOptions(ServerProjectDocument projectDocument, ImportTask[] importTasks, JobInfo jobInfo)
		{
			var docsToDownload = new List<ServerProjectTranslationDocInfo2>();
			foreach (var importTask in importTasks)
			{
				List<DocWithLanguage> matchedDocs = new List<DocWithLanguage>();

				if (importTask.ImportOptions.ReimportOptions != null)
				{
					if (importTask.ImportOptions.ReimportOptions.DocumentReimportInfo != null)
					{
						foreach (var match in importTask.GetTranslationDocAspect().MatchesForReimport)
						{
							// Only matches whose original path differs from the task's are
							// handled. The match object is changed in place to take the document's
							// name and the task's path.
							if (match.OriginalFilePath != importTask.ImportOptions.OriginalPath)
							{
								var doc = projectDocument.ServerProjectDetailedInfo.OriginalDocuments.Values.FirstOrDefault(d => d.DocumentGuid == match.DocumentGuid);

								match.Name = doc.Name;
								match.OriginalFilePath = importTask.ImportOptions.OriginalPath;

								foreach (var langCode in importTask.ImportOptions.TargetLangCodes)
								{
									// matchedDocs is reset for each task, so a name and language
									// pair is added once per task. With target languages "de" and
									// "fr", one match adds two reimport infos and puts the
									// document on the download list twice.
									if (!matchedDocs.Any(d => d.LangCode == langCode && d.DocumentName == doc.Name))
									{
										var documentReimportInfo = new DocumentReimportInfo(doc.Name, langCode, importTask.ImportOptions.OriginalPath, doc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory), doc.ExportPath);
										importTask.ImportOptions.ReimportOptions.DocumentReimportInfo.Add(documentReimportInfo);
										matchedDocs.Add(new DocWithLanguage(langCode, doc.Name));
										docsToDownload.Add(doc);
									}
								}
							}
						}
					}
				}
			}

			if (docsToDownload.Any())
			{
				// Passing no owner form means this download never marks jobInfo as cancelled.
				downloadDocuments(projectDocument, docsToDownload, jobInfo, null);
			}
		}

		private static void downloadDocuments(ServerProjectDocument projectDocument, IEnumerable<ServerProjectTranslationDocInfo2> docs, RentaZo.Common.Job.JobInfo jobInfo, Bridarix.Utils.IParentForm ownerForm = null)
		{
			// With an owner form, the job runs behind a delayed progress form, and a false result
			// marks the caller's job as cancelled. Without one, the job runs with no form and its
			// result is ignored.
			var downloadJob = new DownloadServerProjectSkeletonsJob<IGuiContextProgressForm>(projectDocument, docs);
			if (ownerForm != null)
			{
				if (!ClientJobExecuter.ExecuteWithDelayedProgressForm(downloadJob, ownerForm))
				{
					jobInfo.IsCancelled = true;
				}
			}
			else
			{
				ClientJobExecuter.ExecuteNoProgressForm(downloadJob, null);
			}
		}

		private static void storeSkeletonsInProject(ServerProjectDocument projectDocument, string downloadedFilePath, IEnumerable<ServerProjectTranslationDocInfo2> docs)
		{
			var skeletonStorePath = new HashSet<string>();
			// Reads the downloaded transport file and copies skeletons into each entry's storage
			// directory under the project directory.
			using (FileStream fileStream = new FileStream(downloadedFilePath, FileMode.Open, FileAccess.Read))
			{
				using (var importer = new BinaryTransportImporter(fileStream))
				{
					foreach (BinaryTransportImporter.DocumentEntry current in importer)
					{
						string binaryStorageDirectory = current.DocumentInfo.GetDocumentStorageDirectoryPath(projectDocument.ProjectDirectory);

						// HashSet.Add returns false for a directory already seen, so entries that
						// share a storage directory copy skeletons only for the first of them.
						if (skeletonStorePath.Add(binaryStorageDirectory))
						{
							importer.CopySkeletons(current.DocumentInfo, binaryStorageDirectory);
						}
					}
				}
			}
		}

		public static IEnumerable<DocumentMatchForReimport> DocumentMatchesForReimport(this ServerProjectDocument projectDocument, string sourceFile, Dictionary<string, ProjectImportControllerBase.ReimportMatchHint> reimportMatchHints, IReimportConfigProvider reimportFilterConfigHelper)
		{
			ProjectImportControllerBase.ReimportMatchHint reimportMatchHint;

			// If hints are set, we use them even if there are no docs to return (i.e. the document does not exist in the list we get from the server)
			if (reimportMatchHints.TryGetValue(sourceFile, out reimportMatchHint))
			{
				// A hint takes precedence over path matching: only documents whose guid is in the
				// hint are returned, each carrying the hint's target languages. The result can be
				// empty.
				return projectDocument.ServerProjectDetailedInfo.Documents.Where(doc => reimportMatchHint.DocumentGuids.Contains(doc.DocumentGuid)).Select(doc => new DocumentMatchForReimport(doc.DocumentGuid, doc.Name, doc.DocumentInfo.SourceFilePath, doc.DocumentInfo.StaticInfo.MultiDocGroupId, doc.DocumentInfo.StaticInfo.LangIndependentGroupId, reimportMatchHint.TargetLangs, false, reimportFilterConfigHelper));
			}

			return projectDocument.ServerProjectDetailedInfo.Documents.GetDocumentMatchesForReimport(sourceFile, reimportFilterConfigHelper, false);
		}

		public static IEnumerable<DocumentMatchForReimport> GetDocumentMatchForEmbeddedReimport(this ServerProjectDocument projectDocument, ImportTask parentImportTask, ImportTask embeddedImportTask, IReimportConfigProvider reimportFilterConfigHelper)
		{
			// Null means the parent task has no first match to base embedded matches on.
			if (parentImportTask.GetTranslationDocAspect().MatchesForReimport == null || parentImportTask.GetTranslationDocAspect().MatchesForReimport.Count == 0 || parentImportTask.GetTranslationDocAspect().MatchesForReimport.First() == null)
			{
				return null;
			}

			var matches = projectDocument.ServerProjectDetailedInfo.Documents.GetDocumentMatchForEmbeddedReimport(embeddedImportTask, parentImportTask, reimportFilterConfigHelper);
			if (projectDocument.CurrentTargetLangCode != null)
			{
				// If the document is opened in a phase, we limit the reimport match to the phase language
				if (matches.Any(x => x.TargetLangs.Contains(projectDocument.CurrentTargetLangCode)))
				{
					// For example, with current language "de" and matches targeting [fr] and [de,
					// fr], only the second match is returned.
					return new List<DocumentMatchForReimport> { matches.First(x => x.TargetLangs.Contains(projectDocument.CurrentTargetLangCode)) };
				}
				else
				{
					// If the selected doc is not a match (e.g. no target language) we still need to set the CurrentTargetLangCode as last match.
					// This document will be served for target management then, otherwise we always serve the first matching doc for extraction.
					return new List<DocumentMatchForReimport> { matches.FirstOrDefault() };
				}
			}

			return matches;
		}

		public static IEnumerable<DocumentMatchForUpdate> ListDocumentsInProject(this ServerProjectDocument projectDocument)
		{
			// Yields one entry per document row, so a document that has several target language
			// rows produces several entries.
			return projectDocument.ServerProjectDetailedInfo.Documents.Select(doc => new DocumentMatchForUpdate(doc.Name, doc.DocumentGuid, doc.DocumentInfo.StaticInfo.BirthId, doc.TargetLangCode));
		}

		public static LocalProjectTemplateFilterConfigHelper GetTemplateFilterConfigHelper(this ServerProjectDocument projectDocument, IEnumerable<string> sourceFiles)
		{
			// Without a parent template name, no filter helper is built, and callers receive null.
			if (string.IsNullOrEmpty(projectDocument.ServerProjectInfo.ParentTemplateName))
			{
				return null;
			}

			// This must run before ParentTemplate is read for its filter configurations.
			projectDocument.EnsureParentTemplateIsSet();

			return new LocalProjectTemplateFilterConfigHelper(projectDocument.ServerURLForServerProject, projectDocument.ParentTemplate.ProjectLightResorces.FilterConfigurations);
		}
	}
}
