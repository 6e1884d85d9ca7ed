using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;
using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// Export controller for documents of an online (server) project, written from its callers (no part holds it:
	/// the source files page's export commands, the dashboard export, the SDL and Transit package exporters).
	/// The documents' content, skeletons and doc.config are downloaded from the server when the job runs, then
	/// exported on the client the way <see cref="LocalExportController"/> exports local documents.
	/// </summary>
	internal class ServerExportController : ProjectExportControllerBase
	{
		protected readonly ServerProjectDocument projectDoc;

		/// <summary>The downloaded documents of this export, by document guid (filled in DoJob).</summary>
		private readonly Dictionary<Guid, ReadOnlyDocumentCore> downloadedDocs = new Dictionary<Guid, ReadOnlyDocumentCore>();

		public ServerExportController(ServerProjectDocument projectDoc, ServerProjectTranslationDocInfo2[] documents, ExportControllerOptions options)
			: base(documents.Select(tdi => tdi.DocumentInfo).ToArray(), projectDoc, options, null)
		{
			this.projectDoc = projectDoc;
			// The skeletons (and doc.config) of server documents come with the download in DoJob; until then the
			// units are prepared from the filter names and fixed up after the download.
			this.useConfigInformationForPrepareExportUnits = false;
			JobInfo.JobTypeId = JobTypeIds.DocumentExport;
			JobInfo.ProjectName = projectDoc.Name;
		}

		/// <summary>The documents downloaded for this export (filled when the job has run).</summary>
		public List<ReadOnlyDocumentCore> ExportedDocuments => downloadedDocs.Values.ToList();

		protected override IReadOnlyCollection<ReadOnlyDocumentCore> GetDocumentsToExport(IReadOnlyCollection<Guid> documentIds)
		{
			return documentIds.Select(id => downloadedDocs[id]).ToArray();
		}

		/// <summary>Server projects run no post-export custom code on the client (no action list is given to the base).</summary>
		protected override IImportExportCustomActionExecService getPostProcessExecuterService()
		{
			return null;
		}

		/// <summary>
		/// Downloads the documents (with skeletons) from the server, stores the skeletons in the project folder,
		/// then exports every prepared unit in the mode the Prepare* call chose; one result a document.
		/// </summary>
		public override void DoJob()
		{
			downloadDocuments();
			if (JobInfo.IsCancelled)
			{
				return;
			}
			fixupExportUnitsWithConfigData();

			if (exportMode == ExportModes.TableDocx && options.BilingOptions.TableDocx.ExportAllDocToSingleDocx)
			{
				ExportMultipleDocsToSingleTableDocx();
				AutoOpenDocumentAfterExport();
				return;
			}

			JobInfo.MaxGlobalProgress = exportUnits.Sum(u => u.ProgressCost);
			JobInfo.CurrentGlobalProgress = 0;

			foreach (ExportUnitBase exportUnit in exportUnits)
			{
				if (JobInfo.IsCancelled)
				{
					break;
				}

				ExportUnitBase.Document[] unitDocs = exportUnit.ContentInDesiredOrderOfExport().ToArray();
				bool unitOk = true;
				if (exportMode == ExportModes.TwoColumnRTF)
				{
					// One file for all the documents of the unit.
					try
					{
						ReadOnlyDocumentCore[] docs = GetDocumentsToExport(unitDocs.Select(d => d.DocId).ToArray()).ToArray();
						exportTwoColumnRTF(docs, exportUnit.TargetFilePath, JobInfo);
						foreach (var d in unitDocs)
						{
							exportResults.Add(ExportResult.Success(d.DocId, d.DocumentName, exportUnit.TargetFilePath));
						}
					}
					catch (Exception ex)
					{
						foreach (var d in unitDocs)
						{
							exportResults.Add(ExportResult.Failed(d.DocId, d.DocumentName, ex));
						}
					}
					JobInfo.CurrentGlobalProgress += exportUnit.ProgressCost;
					continue;
				}

				foreach (ExportUnitBase.Document d in unitDocs)
				{
					if (JobInfo.IsCancelled)
					{
						unitOk = false;
						break;
					}
					string targetPath = d.ExportPath ?? exportUnit.TargetFilePath;
					try
					{
						ReadOnlyDocumentCore doc = GetDocumentsToExport(new[] { d.DocId }).Single();
						switch (exportMode)
						{
							case ExportModes.BilingualRTF:
								exportBilingualRTF(doc, targetPath, JobInfo);
								break;
							case ExportModes.XLIFF:
								exportXliff(doc, targetPath, JobInfo, projectDoc.ServerProjectGuid);
								break;
							case ExportModes.TableDocx:
								ExportTableDocx(new[] { doc }, targetPath, JobInfo);
								break;
							case ExportModes.PlainText:
								exportPlainText(doc, targetPath, JobInfo);
								break;
							default:
								ExportTask et = exportNormal(doc, targetPath, JobInfo, exportUnit);
								if (et.Status == ExportTask.ExportStatus.Error)
								{
									throw et.ExportError ?? new ApplicationException(d.DocumentName);
								}
								break;
						}
						exportResults.Add(ExportResult.Success(d.DocId, d.DocumentName, exportUnit.TargetFilePath));
					}
					catch (Exception ex)
					{
						unitOk = false;
						exportResults.Add(ExportResult.Failed(d.DocId, d.DocumentName, ex));
					}
					JobInfo.CurrentGlobalProgress++;
				}

				if (unitOk && exportUnit.HasFinalizationOrPostProcess)
				{
					try
					{
						exportUnit.FinalizeExport(JobInfo, getPostProcessExecuterService());
					}
					catch (Exception ex)
					{
						// The combined file was not written: every document of the unit failed.
						foreach (var d in unitDocs)
						{
							exportResults.RemoveAll(r => r.DocumentGuid == d.DocId);
							exportResults.Add(ExportResult.Failed(d.DocId, d.DocumentName, ex));
						}
					}
				}
			}

			AutoOpenDocumentAfterExport();
		}

		/// <summary>
		/// Gets the documents of the export from the server (as DownloadServerProjectSkeletonsJob does), keeps their
		/// rows as read-only documents and copies their skeletons into the project folder, once a storage folder.
		/// </summary>
		private void downloadDocuments()
		{
			string serverUrl = projectDoc.ServerURLForServerProject;
			JobInfo.LogInfoLocalized(ExceptionMessageSources.Other, "TranslationDocExporter.DownloadingNecessaryFiles");
			IServerDocumentManager documentManager = RemotingObjectFactory.GetServerDocumentManager(serverUrl, RemotingGuiBehavior.Standard);
			Guid jobGuid = documentManager.BeginGetDocuments(projectDoc.ServerProjectGuid, new DownloadDocumentsRequest
			{
				DocumentGuids = _documents.Select(d => d.DocumentGuid).Distinct().ToArray(),
				IncludeSkeletons = true,
				DownloadReasonIsExport = true
			});
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, jobGuid, false, true, false);
			if (JobInfo.IsCancelled)
			{
				return;
			}

			string downloadedFilePath;
			using (TempPathHelper.GetTempFileForScope(out downloadedFilePath))
			{
				ClientUploaderDownloader.DownloadFile(serverUrl, jobGuid, downloadedFilePath, JobInfo);
				if (JobInfo.IsCancelled)
				{
					return;
				}
				HashSet<string> storedDirectories = new HashSet<string>();
				using (FileStream str = new FileStream(downloadedFilePath, FileMode.Open, FileAccess.Read))
				using (BinaryTransportImporter importer = new BinaryTransportImporter(str))
				{
					foreach (BinaryTransportImporter.DocumentEntry entry in importer)
					{
						string destDirPath = entry.DocumentInfo.GetDocumentStorageDirectoryPath(projectDirectory);
						// Documents of several target languages share one storage folder and its skeletons.
						if (storedDirectories.Add(destDirPath))
						{
							importer.CopySkeletons(entry.DocumentInfo, destDirPath);
						}
						TranslationDocumentCore core = new TranslationDocumentCore(entry.DocumentInfo, entry.Rows, null);
						downloadedDocs[entry.DocumentInfo.DocumentGuid] = core.AsReadOnly(projectDirectory, entry.TagDefinition,
							entry.ExternalPreviewInfo, null, entry.DocumentLQAModel);
					}
				}
			}
		}

		/// <summary>
		/// The export run on the client, for callers that export within their own job (the SDL and Transit package
		/// exporters), written from those callers.
		/// </summary>
		internal class InClient : ServerExportController
		{
			public InClient(ServerProjectDocument projectDoc, ServerProjectTranslationDocInfo2[] documents, ExportControllerOptions options)
				: base(projectDoc, documents, options)
			{
			}
		}
	}
}
