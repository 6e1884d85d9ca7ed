/*
 * Builds a delivery for a project connected to Language Terminal and uploads it. Following the
 * delivery settings, the job exports translated documents, compressed bilingual mqxlz files,
 * source documents and a return package (handoff, SDL, TIPP or Transit) into a scoped temp folder.
 * It zips them into one temporary file, uploads that through the content service and registers the
 * returned content id as the project's delivery document. Callers can preset DeliverySettings,
 * ExportedTranslationPaths or ReturnPackagePath before DoJob to override the project's settings or
 * skip those exports, and the temporary zip is deleted when the job ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Export;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.LogicAndData.TIPPPackage;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Project.LanguageTerminal;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	class LocalTrackingProjectDeliveryJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		/// <summary>
		/// Shared by the SDL and TIPP package exports; all four options are turned off.
		/// </summary>
		ExportUnfinishedDocumentOptions exportUnfinishedDocumentOptions = new ExportUnfinishedDocumentOptions(false, false, false, false);
		/// <summary>
		/// Stays null unless a caller sets DeliverySettings; createDeliveryPackage then falls back
		/// to the settings stored in the project's LT connection.
		/// </summary>
		LTDeliverySettings deliverySettings;
		IEnumerable<string> exportedTranslationPaths;
		ProjectDocument projectDocument;
		string returnPackagePath;
		ProjectTranslationDocumentInfo[] selectedDocuments;
		/// <summary>
		/// A GUID file name keeps jobs that run at the same time from writing to the same zip;
		/// cleanup deletes it.
		/// </summary>
		string temporaryZipFile;

		public LocalTrackingProjectDeliveryJob(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments)
		{
			this.projectDocument = projectDocument;
			this.selectedDocuments = selectedDocuments;

			// The temp path is joined by plain concatenation, not Path.Combine, so it must end
			// with a directory separator for the zip to land inside that folder.
			this.temporaryZipFile = Bridarix.Utils.TempPathHelper.GetTempPathC() + System.Guid.NewGuid().ToString() + ".zip";

			this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.Description");
		}

		public LTDeliverySettings DeliverySettings
		{
			get { return this.deliverySettings; }
			set { this.deliverySettings = value; }
		}

		/// <summary>
		/// Specifies the exported translation paths.
		/// If the exported translation paths are not null, they will be used instead
		/// of exporting the translations from the selection.
		/// </summary>
		public IEnumerable<string> ExportedTranslationPaths
		{
			get { return this.exportedTranslationPaths; }
			set { this.exportedTranslationPaths = value; }
		}

		/// <summary>
		/// Specifies the return package used when using an SDL package project.
		/// If the return package is not null, it will be used instead of exporting
		/// the return package from the selection.
		/// </summary>
		public String ReturnPackagePath
		{
			get { return this.returnPackagePath; }
			set { this.returnPackagePath = value; }
		}

		public override void DoJob()
		{
			// Progress is counted in global steps: building the package, uploading, and cleaning
			// up.
			this.JobInfo.MaxGlobalProgress = 4;

			// Without an LT connection there is no project to deliver to, so the job stops before
			// any export.
			if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
			{
				this.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("LanguageTerminal.LTConnectionNotFound"));
				return;
			}

			try
			{
                // Create delivery
                if (this.JobInfo.IsCancelled)
                    throw new ProcessingCancelledException();
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.CreatingDelivery"));
				// Cancellation is checked before each step; cleanup still runs for a cancelled job.
				this.createDeliveryPackage();
				this.JobInfo.CurrentGlobalProgress++;

                // Upload to LT
                if (this.JobInfo.IsCancelled)
                    throw new ProcessingCancelledException();
                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.UploadingPackageToLT"));
				// If no delivery part was produced, createDeliveryPackage writes no zip and the
				// upload is skipped.
				if (File.Exists(this.temporaryZipFile))
					this.upload();
				this.JobInfo.CurrentGlobalProgress++;

                this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.CleaningUp"));
				this.cleanup();
				this.JobInfo.CurrentGlobalProgress++;
			}
			catch (ProcessingCancelledException)
			{
				// A cancelled job is logged as a warning rather than an error.
				this.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("DeliverToLT.JobInfo.UserAbort"));
			}
			catch (Exception ex)
			{
				// Any other failure is logged as an error; cleanup still runs.
				this.JobInfo.LogError(ex.Message);
				// Returning here still runs the finally block, so the temporary zip is removed
				// after a failure.
				return;
			}
			finally
			{
				this.cleanup();
			}
		}

		/// <summary>
		/// Exports one compressed bilingual file per selected document, with skeleton, preview and
		/// both major and minor version history. Progress advances once for the whole batch, not
		/// per document.
		/// </summary>
		List<string> exportBilinguals(string targetPath)
		{
            if (this.JobInfo.IsCancelled)
                throw new ProcessingCancelledException();

            List<string> exportedBilinguals = new List<string>();
            foreach (ProjectTranslationDocumentInfo document in this.selectedDocuments)
			{
                // Adding the target code keeps the files for different targets of one document
                // apart; for example, document Manual with target de gives Manual-de.mqxlz.
                string exportPath = Path.Combine(
                    targetPath, document.Name + "-" + document.TargetLangCode + ".mqxlz");

				// The scope opens the translation document only for the duration of this export.
				using (TranslationDocumentScope docScope = new TranslationDocumentScope(document, this.projectDocument))
				{
					// If the document's storage folder holds context-menu config metadata, its
					// name and server URL are passed on to the exported file; otherwise none is
					// passed.
					var configMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData.LoadConfigMetaDataForContextMenu(docScope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(this.projectDocument.ProjectDirectory));
					XliffExportPolicy.ConfigMetaDataForContextMenu configMetaDataContextMenu = null;
					if (configMetaData != null)
					{
						configMetaDataContextMenu = new XliffExportPolicy.ConfigMetaDataForContextMenu()
						{
							ConfigName = configMetaData.ConfigName,
							ConfigServerUrl = configMetaData.ConfigServerUrl
						};
					}
					IXliffExportPolicy xliffExportPolicy = new XliffExportPolicy(
						docScope.Document.AsReadonlyDocument(true),
						this.projectDocument.SourceLangCode,
						docScope.Document.DocumentInfo.GetPreviewDirectoryPath(this.projectDocument.ProjectDirectory),
						docScope.Document.DocumentInfo.GetDocumentStorageDirectoryPath(this.projectDocument.ProjectDirectory),
						configMetaDataContextMenu, null, this.projectDocument.ProjectGuid,null);


					using (
						BilingualXliffExporter bilingualXliffExporter = new BilingualXliffExporter(exportPath, xliffExportPolicy,
							new BilingualXliffExportOptions() { Compressed = true, IncludeSkeleton = true, IncludePreview = true,ExportMajorVersionHistory=true , ExportMinorVersionHistory=true }, this.JobInfo))
					{
						bilingualXliffExporter.Export();
					}
				}

                exportedBilinguals.Add(exportPath);
            }

			this.JobInfo.CurrentProgress++;
			return exportedBilinguals;
		}

		/// <summary>
		/// Runs a local export of the selected documents into targetPath as an embedded job and
		/// waits for it to finish. The result maps each document guid to its exported file;
		/// ToDictionary throws if the results hold the same guid twice.
		/// </summary>
		Dictionary<Guid, string> exportTranslations(string targetPath)
        {
            if (this.JobInfo.IsCancelled)
                throw new ProcessingCancelledException();
            LocalExportController exportController = new LocalExportController(
				this.projectDocument, this.selectedDocuments,
				this.projectDocument.CreateExportControllerOptions(null, null, true)
			);
			exportController.EnableAutoOpenDocAfterExport = false;

			bool canExport = exportController.PrepareNormalExport((IExportPathProvider tdi) =>
			{
				// Keeps the extension the exporter chose but renames the file; for example, Manual
				// to de with export path report.docx becomes targetPath/Manual-de.docx.
				tdi.ExportPath = Path.Combine(targetPath, tdi.DocumentInfo.Name + "-" + tdi.DocumentInfo.TargetLangCode + Path.GetExtension(tdi.ExportPath));
			});

			if (!canExport)
			{
				// DoJob's general handler logs this exception's message as the job error, and the
				// job ends without uploading.
				throw new ApplicationException();
			}

			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exportController, true);

			this.JobInfo.CurrentProgress++;
			return exportController.ExportResults.ToDictionary(v => v.DocumentGuid, v => v.ExportedFilePath);
		}

		/// <summary>
		/// Builds a handoff return package named after the project, with the .mqback extension,
		/// from the selected documents.
		/// </summary>
		string exportHandoffPackage(string targetFolder)
        {
            if (this.JobInfo.IsCancelled)
                throw new ProcessingCancelledException();

            string targetPath = Path.Combine(targetFolder, this.projectDocument.Name + ".mqback");
			HandoffCreateDeliveryController runner = new HandoffCreateDeliveryController(this.selectedDocuments.ToList(), this.projectDocument);
			runner.TargetFilePath = targetPath;
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, runner);
			this.JobInfo.CurrentProgress++;
			return targetPath;
		}

		string exportSdlPackage(string targetFolder)
		{
			string targetPath = Path.Combine(targetFolder, this.projectDocument.Name + ".sdlppx");
			
			// Only the selected documents that came from an SDL package are passed to the export.
			var runner = new LocalSDLPackageExportController(this.projectDocument, this.selectedDocuments.Where(d => d.IsSDLPackageDocument).Select(d => d.DocumentGuid).ToArray(), this.exportUnfinishedDocumentOptions, targetPath);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, runner);
			this.JobInfo.CurrentProgress++;
			return targetPath;
		}

		string exportTippPackage(string targetFolder)
        {
            string targetPath = Path.Combine(targetFolder, this.projectDocument.Name + ".tipp");

            // Unlike the SDL export, every selected document is passed here, not only the TIPP
            // documents.
            var runner = new TIPPPackageExportController(this.projectDocument, this.selectedDocuments.Select(d => d.DocumentGuid).ToArray(), this.exportUnfinishedDocumentOptions);
			runner.ExportPath = targetPath; 
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, runner);
			this.JobInfo.CurrentProgress++;
			return targetPath;
		}

		string exportTransitPackage(string targetFolder)
        {
            string targetPath = Path.Combine(targetFolder, this.projectDocument.Name + ".txf");

            // The Transit export covers the complete project, not just the selected documents.
            LocalTransitPackageExportController.ExecuteExportCompleteProject(this.projectDocument, targetPath, true);
			
			this.JobInfo.CurrentProgress++;
			return targetPath;
		}

		/// <summary>
		/// Collects the source files of the selected documents, skipping documents without a
		/// skeleton and files that no longer exist on disk.
		/// </summary>
		List<string> getSourceDocumentPaths(string targetPath)
        {
            if (this.JobInfo.IsCancelled)
                throw new ProcessingCancelledException();

            List<String> sourceDocumentPaths = new List<string>();
            foreach (ProjectTranslationDocumentInfo document in this.selectedDocuments)
			{
				if (document.HasSkeleton && File.Exists(document.DocumentInfo.SourceFilePath))
				{
					// The Contains check lists a source file only once, even when several selected
					// documents share it.
					if (!sourceDocumentPaths.Contains(document.DocumentInfo.SourceFilePath))
					{
						sourceDocumentPaths.Add(document.DocumentInfo.SourceFilePath);
					}
				}
			}

			this.JobInfo.CurrentGlobalProgress++;
			return sourceDocumentPaths;
		}

		void cleanup()
        {
            if (File.Exists(this.temporaryZipFile))
				File.Delete(this.temporaryZipFile);
		}

		void createDeliveryPackage()
        {
            if (this.deliverySettings == null)
                this.deliverySettings = this.projectDocument.ProjectInfo.LTConnectedProjectInfo.DeliverySettings;

			string tempFolder;

			using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				List<string> exportedBilingualsPaths = null;
				List<string> sourceDocumentPaths = null;
				IEnumerable<string> exportedTranslationPaths = null;
				string deliveryPackageFilePath = null;

				// Each delivery setting enables one part of the zip; a part that stays null is
				// left out.
				if (this.deliverySettings.DeliverExportedTranslations)
				{
					// Paths set by the caller take precedence, and the translation export runs
					// only when none were given.
					exportedTranslationPaths = this.exportedTranslationPaths ?? this.exportTranslations(tempFolder).Values.ToArray();
				}

				if (this.deliverySettings.DeliverBilinguals)
				{
					exportedBilingualsPaths = this.exportBilinguals(tempFolder);
				}

				if (this.deliverySettings.DeliverSourceDocuments)
				{
					sourceDocumentPaths = this.getSourceDocumentPaths(tempFolder);
				}

				if (this.deliverySettings.DeliverReturnPackage)
				{
					deliveryPackageFilePath = this.getPackagePath(tempFolder);
				}

				if (exportedTranslationPaths == null && exportedBilingualsPaths == null && sourceDocumentPaths == null && deliveryPackageFilePath == null)
				{
					return;
				}

				// The zip is built inside the using block because every exported path points into
				// tempFolder.
				LTDeliverHelper.CreateZipFile(
					this.temporaryZipFile, 
					exportedTranslationPaths, 
					exportedBilingualsPaths, 
					sourceDocumentPaths, 
					deliveryPackageFilePath);
			}
		}

		/// <summary>
		/// Picks the return package in order of precedence: a caller-supplied path, then a handoff
		/// project, then SDL, TIPP and Transit documents. A selection that mixes SDL and TIPP
		/// documents yields only the SDL package; null is returned when nothing matches.
		/// </summary>
		string getPackagePath(string tempFolder)
		{
			if (this.returnPackagePath != null)
			{
				return this.returnPackagePath;
			}

			if (this.isHandoffProject())
			{
				return this.exportHandoffPackage(tempFolder);
			}

            if (this.selectedDocuments.Any(d => d.IsSDLPackageDocument))
            {
                return this.exportSdlPackage(tempFolder);
			}

			if (this.selectedDocuments.Any(d => d.IsTIPPPackageDocument))
			{
				return this.exportTippPackage(tempFolder);
			}

            if (this.selectedDocuments.Any(d => d.IsTransitDocument))
            {
                return this.exportTransitPackage(tempFolder);
            }

            return null;
		}

		private bool isHandoffProject()
		{
			// A local copy of a handoff package counts as a handoff project too.
			return this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Handoff ||
				   this.projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.HandoffPackageLocalCopy;
		}

		/// <summary>
		/// Uploads the zip to the content service first, then attaches the returned content id to
		/// the LT project as its delivery document, so the project service is only told about
		/// content that already exists.
		/// </summary>
		void upload()
        {
            var contentService = LTContentServiceProvider.GetContentService();
            var contentId = contentService.UploadFromFile(this.temporaryZipFile, this.JobInfo, false);
            ProjectServiceWrapper.UploadDocumentInfo(
				this.projectDocument.ProjectInfo.LTConnectedProjectInfo.ProjectId,
				contentId,
				ProjectServiceWrapper.Documents.Delivery);
		}
	}
}
