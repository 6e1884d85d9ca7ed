using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// Imports documents into a server project by converting them on this computer: the files go through the
	/// converter framework (<see cref="ImportWorker"/>), the converted documents are written into a binary
	/// transport file that is uploaded, and one modification request creates (or updates) the documents on the
	/// server. No part holds it: written from its subclasses (ServerImportController.InClient for an open server
	/// project, WorldserverDocumentsServerImportJob for a project just created) and the server-side sibling
	/// InServer and the SDL package import, which send documents the same way.
	/// </summary>
	internal abstract class ServerImportControllerBase : ProjectImportControllerBase
	{
		/// <summary>The project the documents go into.</summary>
		protected readonly ServerProjectInfo projectInfo;

		/// <summary>The server that holds the project.</summary>
		protected readonly string serverAddress;

		/// <summary>
		/// Where the caller keeps the files of the import (the Worldserver package's folder); null for an open
		/// project.
		/// </summary>
		protected readonly string temporaryFolder;

		/// <summary>For an open server project: its languages, export path rule and current target language.</summary>
		protected ServerImportControllerBase(ServerProjectDocument projectDocument)
			: base(projectDocument, projectDocument.ServerURLForServerProject)
		{
			projectInfo = projectDocument.ServerProjectInfo;
			serverAddress = projectDocument.ServerURLForServerProject;
		}

		/// <summary>For a project given by its info only (no document open); every document is imported as new.</summary>
		protected ServerImportControllerBase(ServerProjectInfo projectInfo, string temporaryFolder, string serverAddress)
			: base(projectInfo.SourceLangCode, projectInfo.TargetLangCodes, serverAddress)
		{
			this.projectInfo = projectInfo;
			this.temporaryFolder = temporaryFolder;
			this.serverAddress = serverAddress;
		}

		protected override ImportPreprocessor CreateImportProcessorForDocument(ProjectDocumentBase projectDocumentBase)
		{
			// No import page format on the client, as for the server-side import.
			return null;
		}

		protected override Guid ProjectGuid => projectInfo.Guid;

		/// <summary>
		/// One segmenter a target language, from the segmentation rules of this computer (or the defaults) for
		/// the project's languages, as the SDL package import of a server project does. The source language,
		/// when named, gets none.
		/// </summary>
		protected override bool prepareSegmentation(IEnumerable<string> segmentationLangCodes)
		{
			List<string> languages = segmentationLangCodes.Distinct().ToList();
			List<string> ruleLanguages = languages.Union(new[] { projectInfo.SourceLangCode }).ToList();
			foreach (string targetLangCode in languages.Where(l => l != projectInfo.SourceLangCode))
			{
				var environment = new TranslationEnvironment.TranslationEnvironment(new LanguagePair(projectInfo.SourceLangCode, targetLangCode), false);
				if (!environment.PrepareSegmentationHandlerForSourceAndTarget(ProjectResourceRegistry.LoadAndOpenApplicationOrDefaultResources("SegRules", ruleLanguages)))
					return false;
				segmentMatchers[targetLangCode] = environment.SegmentationHandler;
			}
			return true;
		}

		/// <summary>
		/// Adds to the request (and the transport) the update of the existing document that the task was matched
		/// to. Only an open project has documents to update; the base has none.
		/// </summary>
		protected virtual void doUpdate(ServerProjectModificationRequest request, BinaryTransportExporter bt, ImportTask importTask)
		{
			throw new NotSupportedException("Updating an existing document needs the server project's documents.");
		}

		/// <summary>
		/// Completes the change that creates <paramref name="di"/> on the server (a reimport names the document
		/// it replaces) and lists in <paramref name="possibleOrphans"/> the embedded documents of a replaced
		/// document. The base imports as new.
		/// </summary>
		protected virtual void extendDocumentChanges(DocumentInfo di, ImportTask importTask, DocumentChange dc, bool reimport, List<ServerProjectTranslationDocInfo2> possibleOrphans)
		{
		}

		/// <summary>
		/// Converts the prepared tasks, writes every converted document (one a target language, an embedded
		/// document under its parent of the same language) into a transport file, uploads it and applies one
		/// modification request on the server.
		/// </summary>
		public override void DoJob()
		{
			if (importTasks == null || importTasks.Length == 0)
				return;
			// Three global steps: convert, upload, apply on the server.
			JobInfo.MaxGlobalProgress = 3;

			var worker = new ImportWorker(segmentMatchers, importTasks);
			worker.DoImport(JobInfo, true);
			JobInfo.CurrentGlobalProgress++;
			if (JobInfo.IsCancelled)
			{
				worker.ImportTasks.Dispose();
				return;
			}

			var request = new ServerProjectModificationRequest
			{
				DocumentsDataFileId = Guid.NewGuid(),
				DocumentChanges = new List<DocumentChange>()
			};
			var reports = new List<ImportReport>();
			var possibleOrphans = new List<ServerProjectTranslationDocInfo2>();
			var createdNames = new HashSet<Tuple<string, string>>();

			using (TempPathHelper.GetTempFileForScope(out string transportFile))
			{
				using (var bt = new BinaryTransportExporter(transportFile))
				{
					foreach (ImportTask task in worker.ImportTasks)
						addImported(request, bt, task, null, reports, possibleOrphans, createdNames);
				}
				worker.ImportTasks.Dispose();
				Reports = reports.Count == 0 ? null : reports.ToArray();

				// The embedded documents of a reimported document that the new version no longer holds
				// (by name and language) are removed with it.
				foreach (var orphan in possibleOrphans.Where(o => !createdNames.Contains(Tuple.Create(o.Name, o.TargetLangCode))))
					request.DocumentChanges.Add(new DocumentChange { DocumentGuid = orphan.DocumentGuid, Task = DocumentChange.ChangeOperations.Remove });

				if (request.DocumentChanges.Count == 0 || JobInfo.IsCancelled)
					return;

				JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ManagerServerProjectJob.Steps.Upload"));
				ClientUploaderDownloader.UploadFile(serverAddress, request.DocumentsDataFileId, transportFile, JobInfo, false);
				JobInfo.CurrentGlobalProgress++;
				if (JobInfo.IsCancelled)
					return;
			}

			JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ManagerServerProjectJob.Steps.ServerApply"));
			Guid jobId = RemotingObjectFactory.GetServerProjectManager(serverAddress).BeginModifyServerProject(projectInfo.Guid, request);
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverAddress, jobId);
			JobInfo.CurrentGlobalProgress++;
		}

		/// <summary>
		/// Records the task's result, then adds its document (or the update of the matched one) and its embedded
		/// documents to the request.
		/// </summary>
		private void addImported(ServerProjectModificationRequest request, BinaryTransportExporter bt, ImportTask task, Dictionary<string, DocumentInfo> parentByLang,
			List<ImportReport> reports, List<ServerProjectTranslationDocInfo2> possibleOrphans, HashSet<Tuple<string, string>> createdNames)
		{
			if (task.Report != null)
				reports.Add(task.Report);
			TranslationDocImportOptions aspect = task.GetTranslationDocAspect();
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

			if (meta.ImportAction == ImportResultMeta.ImportActions.Update)
			{
				doUpdate(request, bt, task);
				return;
			}

			bool reimport = meta.ImportAction == ImportResultMeta.ImportActions.Reimport;
			var createdByLang = new Dictionary<string, DocumentInfo>();
			string storageDir = Path.GetFileName(DocumentInfo.GetRandomDocumentFolder(Path.Combine(projectInfo.ProjectDirectory ?? string.Empty, "Documents")));
			bool first = true;
			foreach (string lang in task.ImportOptions.TargetLangCodes)
			{
				DocumentInfo parent = null;
				parentByLang?.TryGetValue(lang, out parent);
				DocumentInfo di = task.CreateDocumentInfo(projectInfo.ServerDocsProject ? (byte)1 : (byte)2, lang, storageDir,
					task.GetExportPath(ExportPathRule, projectInfo, lang, BasePath), parent);
				// The skeleton and the preview are shared by the languages: sent once, with the first.
				if (first)
				{
					if (task.HasSkeleton)
						bt.AddSkeletons(di, task.StorageFolder, null);
					if (task.ImportOptions.CreatePreview && task.HasPreview)
						bt.AddPreview(di, task.PreviewStorageFolder);
					first = false;
				}
				bt.AddDocument(di, task.Content.RowsAsReadOnly(), task.TagDefinition, task.ExternalPreviewInfo, task.DocumentLQAModel);

				var dc = new DocumentChange
				{
					DocumentGuid = di.DocumentGuid,
					Task = DocumentChange.ChangeOperations.Create,
					ImportOptions = new DocumentChange.DocumentImportOptions
					{
						RecordVersionHistory = recordVersionHistory,
						BilingualFile = (uint)task.ImportOptions.BilingualFormat != 0u,
					},
					ExportPath = di.ExportPath,
				};
				extendDocumentChanges(di, task, dc, reimport, possibleOrphans);
				request.DocumentChanges.Add(dc);

				createdByLang[lang] = di;
				createdNames.Add(Tuple.Create(task.ImportOptions.DocumentName, lang));
				meta.LanguageIndependentGroupId = di.StaticInfo.LangIndependentGroupId;
				meta.MultiDocGroupId = di.StaticInfo.MultiDocGroupId;
				meta.AddTargetLangGuidMapping(lang, di.DocumentGuid);
			}
			if (task.EmbeddedObjects != null)
				foreach (ImportTask embedded in task.EmbeddedObjects)
					addImported(request, bt, embedded, createdByLang, reports, possibleOrphans, createdNames);
		}
	}
}
