/*
 * Handles project-level jobs: moving a serialized project translation memory into an existing TM
 * or a TMX file, and exporting or importing translation packages for local projects.
 * StatisticsProjectTM streams TMEntry records from a temporary dump file in bounded chunks. It
 * hands them to a local build session, a remote batch API or a TMX exporter, depending on which
 * constructor built it. LocalTransitPackageExportController writes package documents back under a
 * target folder and can repackage them with the project's stored package zip.
 * LocalTransitPackageImportController first fills an in-memory ProjectDocument from package
 * metadata and passes itself to a new-project dialog. ImportFiles then saves the project and runs
 * DoJob as a progress job, which imports, stores and registers each document and copies the
 * package file into the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.ServerSelector;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Project.Dialogs.ProjectCreateForms;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ImportExport.Transit;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;

namespace RentaZo.Project
{
	/// <summary>
	/// Bundles the two per-document callbacks, the project, an optional language list and flags for
	/// a ScopeManager; the constructor never sets IsReadOnlyScope, so it stays false unless
	/// assigned afterwards.
	/// </summary>
	internal class ScopeManagerOptions
	{
		public ScopeManager.TranslationDocumentProcessingDelegate DocProcessingStarted = null;

		public ScopeManager.TranslationDocumentProcessingDelegate DocBeforeClose = null;

		public IProjectDocument ProjectDoc;

		public List<string> LanguageCodes;

		public bool KeepDocumentsOpen;

		public bool IncludeLockedRows;

		public bool IsReadOnlyScope;

		public ScopeManagerOptions(ScopeManager.TranslationDocumentProcessingDelegate preStart, ScopeManager.TranslationDocumentProcessingDelegate preEnd, IProjectDocument projectDocument, List<string> languageCodes = null, bool keepDocumentsOpen = false, bool includeLockedRows = false)
		{
			DocProcessingStarted = preStart;
			DocBeforeClose = preEnd;
			ProjectDoc = projectDocument;
			LanguageCodes = languageCodes;
			KeepDocumentsOpen = keepDocumentsOpen;
			IncludeLockedRows = includeLockedRows;
		}
	}

	/// <summary>
	/// The job's mode is fixed at construction: the three-argument constructor leaves tmxFilePath
	/// null, which DoJob reads as a TM-to-TM conversion rather than a TMX export.
	/// </summary>
	internal class StatisticsProjectTM : JobWithProgressFormBaseOld
	{
		// reading "chunks" at a time to support large project TMs (MR-1034):
		const int tmLoadCacheSize = 5 * 1024 * 1024;
		/// <summary>
		/// Refill threshold: once fewer unread bytes than this remain in the buffer, the next chunk
		/// is appended, so each serialized entry is expected to fit within 100 KB.
		/// </summary>
		const int tmEntryMaxSize = 100 * 1024;

		//project TM file Path
		private string projectTMTempFilePath;

		//exported tmx file path
		private string tmxFilePath;

		//target TM to which entries have to be added during import
		private TMGlobalInfo targetTM;

		/// <summary>
		/// maybe this constructor should be used for doing a TMX export.
		/// e.g. from project's TM properties
		/// </summary>
		public StatisticsProjectTM(Form ownerForm, string tmxFilePath, TMGlobalInfo tmInfo, string projectTMDataFilePath)
			: base(ownerForm, (JobInfo)null)
		{
			projectTMTempFilePath = projectTMDataFilePath;
			this.tmxFilePath = tmxFilePath;
			targetTM = tmInfo;
		}

		/// <summary>
		/// 
		/// maybe this constructor should be used for doing a TM to TM "import".
		/// e.g. from TM-Properties/TMX-Export "Export to existing TM"
		/// </summary>
		public StatisticsProjectTM(Form ownerForm, TMGlobalInfo targetTM, string projectTMDataFilePath)
			: base(ownerForm, (JobInfo)null)
		{
			projectTMTempFilePath = projectTMDataFilePath;
			this.targetTM = targetTM;
		}

		/// <summary>
		/// This method is called from DoJob() in case of a TM to TM conversion.
		/// It loads the tm entries from the serialized project tm file and adds them
		/// to the target TM.
		/// </summary>
		/// <returns></returns>
		private bool addDumpedEntriesToTM(TMGlobalInfo tmGlobalInfo)
		{
			// Local TMs are filled through one build session that is committed only after every
			// entry is added; if anything throws first, the session is just disposed. Remote TMs
			// receive entries in batches between BeginBatchAddEntry and EndBatchAddEntry, and any
			// other TM kind raises InvalidOperationException.
			if (tmGlobalInfo.IsLocal())
			{
				IBuildSession buildSession = null;
				try
				{
					var tmParams = TMFunctions.GetTMParams(tmGlobalInfo.Guid);
					buildSession = TMOperationsHelper.GetBuildSession(tmParams.Item1.TMEngineType, tmParams.Item1.Name, tmParams.Item2, LifecycleManagedResourceTag.ProjectTMConversion);
					foreach (var entry in getDumpedEntries())
					{
						// Entries are not rejected for schema mismatches: missing properties and
						// pick-list values are created, and wrongly typed property values are
						// converted to text.
						buildSession.AddEntry(entry, TMStorageBehavior.CreateImport(TMNewPropertyBehavior.CreatePropertiesIfNecessary, TMNewPickListValueBehavior.AddIfNecessary, TMBadPropertyTypeBehavior.ConvertToText));
					}

					buildSession.Commit();
				}
				finally
				{
					// buildSession stays null when GetTMParams or GetBuildSession throws, hence
					// the guard before disposing.
					if (buildSession != null)
					{
						((ITryDisposable)buildSession).TryDispose();
					}
				}
			}
			else if (tmGlobalInfo.IsRemote())
			{
				ObjectBatchContainer<TMEntry> tmEntryBatchContainer = new ObjectBatchContainer<TMEntry>(RentaZo.Common.Application.AppConfigData.BatchSize);
				try
				{
					TranslationMemory.ProjectTMManager.Instance.BeginBatchAddEntry(tmGlobalInfo, TMBatchAddReason.Import);
					foreach (var entry in getDumpedEntries())
					{
						tmEntryBatchContainer.Add(entry);
						// Full batches are sent as soon as they fill; for example, with a batch
						// size of 100 and 250 entries, sends happen at 100 and 200, and the
						// remaining 50 are sent after the loop.
						if (tmEntryBatchContainer.IsFull())
						{
							TranslationMemory.ProjectTMManager.Instance.BatchAddEntry(tmEntryBatchContainer.Objects);
							tmEntryBatchContainer.Clear();
						}
					}
					if (tmEntryBatchContainer.Count > 0)
					{
						TranslationMemory.ProjectTMManager.Instance.BatchAddEntry(tmEntryBatchContainer.Objects);
					}
				}
				finally
				{
					// Runs even if a batch add throws, so the batch opened above is always closed.
					TranslationMemory.ProjectTMManager.Instance.EndBatchAddEntry();
				}
			}
			else
			{
				throw new InvalidOperationException();
			}

			// Always true; failures reach the caller as exceptions instead.
			return true;
		}

		/// <summary>
		/// Lazy iterator: the existence check and file opening happen only when enumeration starts,
		/// and the file stays open until enumeration ends or the enumerator is disposed. Each
		/// TMEntry constructor reads one entry from the buffer and advances its Position.
		/// </summary>
		protected IEnumerable<TMEntry> getDumpedEntries()
		{
			if (!File.Exists(projectTMTempFilePath))
			{
				throw new ApplicationException("Cannot find the temporary TM file.");
			}

			//read file using memory "cache"
			ByteBuffer bBuffer = new ByteBuffer(84975);
			using (BinaryReader reader = new BinaryReader(new FileStream(projectTMTempFilePath, FileMode.Open, FileAccess.Read)))
			{
				//read "chunk" size types to byte buffer
				bBuffer.SetBuffer(reader.ReadBytes(tmLoadCacheSize));
				bool eof = false;
				while (!bBuffer.EndReached)
				{
					if (!eof) //chunck reads
					{
						// Worked example: with the 5 MB cache and 60 KB left unread, readLength is
						// 5 MB minus 60 KB. The leftover bytes are copied to the front of a new
						// buffer, followed by the new chunk, so the buffer never exceeds 5 MB.
						int unreadLength = bBuffer.GetRawBuffer().Length - bBuffer.Position;
						if (unreadLength < tmEntryMaxSize) //if it's less than we can read a new chunk
						{
							int readLength = tmLoadCacheSize - unreadLength;
							byte[] nextChunk = reader.ReadBytes(readLength);
							// An empty read means the file is exhausted; eof stops further reads,
							// and the loop keeps decoding from the current buffer until
							// EndReached.
							if (nextChunk.Length > 0)
							{
								int totalLength = unreadLength + nextChunk.Length;
								byte[] nextBuffer = new byte[totalLength];
								Array.Copy(bBuffer.GetRawBuffer(), bBuffer.Position, nextBuffer, 0, unreadLength);
								Array.Copy(nextChunk, 0, nextBuffer, unreadLength, nextChunk.Length);
								bBuffer.SetBuffer(nextBuffer);
							}
							else
							{
								eof = true;
							}
						}
					}
					var next = new TMEntry(bBuffer);
					yield return next;
				}
			}

		}

		/// <summary>
		/// main operation, that is automaticaly called by ClientJobExecuter
		/// </summary>
		public override void DoJob()
		{
			// A null tmxFilePath selects conversion into targetTM; otherwise targetTM is passed to
			// the TMX exporter alongside the entries.
			if (tmxFilePath == null)
			{
				// project tm ---> existing tm conversion operation
				addDumpedEntriesToTM(targetTM);
			}
			else
			{
				//project tm ---> TMX export operation
				var exporter = new RentaZo.TranslationMemory.GUI.Export.SimpleTMXExporter(getDumpedEntries(), targetTM, tmxFilePath);
				// The exporter enumerates getDumpedEntries itself and runs under this job's
				// existing progress form.
				ClientJobExecuter.ExecuteWithProgressForm(exporter, this.progressForm, true);
			}
		}
	}

	public class LocalTransitPackageExportController : ImportExport.Transit.TransitPackageExportController
	{
		#region Public static methods

		/// <summary>
		/// Exports only documents flagged as package documents, leaving unfinished documents
		/// unchanged, then optionally builds a package for forwarding.
		/// </summary>
		public static void ExecuteExportCompleteProject(ProjectDocument projectDoc, string targetPath, bool exportForForwarding)
		{
			List<ProjectTranslationDocumentInfo> selectedTrDocInfos = projectDoc.TranslationInfos.Where(tdi => tdi.IsTransitDocument).ToList();
			var exportController = new RentaZo.Project.TranslationDocImportExport.LocalExportController(projectDoc, selectedTrDocInfos.ToArray(), projectDoc.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange(), null, true));
			// Each export path keeps only the part after the later of its last ".txf" or ".tpf",
			// prefixed by targetPath: "X\proj.txf\a.deu" with targetPath "C:\out" becomes
			// "C:\out\a.deu". If neither extension appears, the index is -1 and the first three
			// characters are dropped. A false result from PrepareNormalExport ends the method
			// without exporting.
			if (!exportController.PrepareNormalExport(tdi => tdi.ExportPathForChecks = tdi.ExportPath = targetPath + tdi.ExportPath.Substring(Math.Max(tdi.ExportPath.LastIndexOf(".txf", StringComparison.OrdinalIgnoreCase), tdi.ExportPath.LastIndexOf(".tpf", StringComparison.OrdinalIgnoreCase)) + 4)))
			{
				return;
			}
			ClientJobExecuter.ExecuteWithProgressForm(exportController, ThreadParentFormHelper.ApplicationMainForm, false, false);

			if (exportForForwarding)
			{
				// The package zip is looked up first in the Documents folder, then in each
				// document's storage directory; if none is found, the Documents path is passed on
				// anyway.
				string filePath = Path.Combine(projectDoc.ProjectDirectory, "Documents\\transitproject.zip");
				if (!File.Exists(filePath))
				{
					ProjectTranslationDocumentInfo ti = projectDoc.TranslationInfos.FirstOrDefault(info => File.Exists(Path.Combine(info.DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "transitproject.zip")));
					if (ti != null)
					{
						filePath = Path.Combine(ti.DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "transitproject.zip");
					}
				}
				createPackage(filePath, targetPath);
			}
		}

		#endregion
	}

	/// <summary>
	/// Wraps one ProjectDocument created in the constructor; ImportWithGUI owns the controller's
	/// lifetime and releases the document when done.
	/// </summary>
	public class LocalTransitPackageImportController : TransitPackageImportController<IGuiContextProgressForm>
	{
		#region Member variables

		ProjectDocument projectDoc;

		#endregion
		#region Constructor

		/// <summary>
		/// Reads the package values held by the base class; a language code not found in the
		/// supported source or target lists is stored as null, and ImportFiles rejects a null
		/// source as a missing language pair.
		/// </summary>
		public LocalTransitPackageImportController(string pxfFilePath, string projectPath, string projectName)
			: base(pxfFilePath, projectName)
		{
			projectDoc = new ProjectDocument();
			projectDoc.ProjectInfo = new ProjectInfo();
			if (!String.IsNullOrEmpty(projectPath))
			{
				projectBaseDirectory = projectPath;
			}
			else
			{
				projectBaseDirectory = UserApplicationData.Instance.ProjectsPath;
			}

			projectDoc.Name = ProjectName;
			// The project directory is set only when the package supplies a name; otherwise it
			// stays unset until something else assigns it.
			if (!String.IsNullOrEmpty(projectDoc.Name))
				projectDoc.ProjectDirectory = Path.Combine(projectBaseDirectory, projectDoc.Name);

			projectDoc.ProjectInfo.CoreInfo.ClientID = this.clientID;
			projectDoc.ProjectInfo.CoreInfo.Description = this.description;
			projectDoc.ProjectInfo.CoreInfo.SourceLangCode = sourceLang.LangCode != null && LanguageData.SourceLanguages.Contains(sourceLang.LangCode) ? sourceLang.LangCode : null;
			projectDoc.ProjectInfo.CoreInfo.TargetLangCodes = new List<string>();
			// The target list always ends up with exactly one element, which may be null.
			projectDoc.ProjectInfo.CoreInfo.TargetLangCodes.Add(targetLang.LangCode != null && LanguageData.TargetLanguages.Contains(targetLang.LangCode) ? targetLang.LangCode : null);
		}
		#endregion
		#region Public static methods

		/// <summary>
		/// Returns true only if the dialog completes and the package is still valid, or if, after a
		/// cancel, the online-project fallback opens the package. Any exception is reported and
		/// yields false. finalProjectMprPath is set only on the non-cancel path.
		/// </summary>
		public static bool ImportWithGUI(string pxfFilePath, string projectName, string projectPath, out string finalProjectMprPath)
		{
			NewProjectForm npForm = null;
			finalProjectMprPath = null;
			try
			{
				npForm = new NewProjectForm();
				var importController = new LocalTransitPackageImportController(pxfFilePath, projectPath, projectName);
				npForm.Initialize(importController);
				if (npForm.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) == DialogResult.Cancel)
				{
					ProjectDocument projDoc = importController.ProjectDocument;
					//******** FIX FOR BUG 8933 ********//
					//Cleanup of local project directory if it was created and
					//there have been no changes in the project document
					//meaning user has cancelled project in the very beginning.
					//So no job canceles.
					if (projDoc.InheritGlobalSettingsCalled)
					{
						projDoc.OnCloseDocument();
						if (!String.IsNullOrEmpty(projDoc.ProjectDirectory) &&
							Directory.Exists(projDoc.ProjectDirectory))
						{
							projDoc.OnCleanup(projDoc.ProjectDirectory);
						}
					}

					//For resource server projects remove target project directory
					//in case there have been no changes in the project document is not
					//necessary because it will be cleared automatically by resource server.

					if (npForm.CreateOnlineProjectInstead)
					{
						var config = new ServerSelectorConfig(true, true, false, "");
						// Picks the first recent server that is not the local computer's URL,
						// falling back to "localhost".
						var localServer = RecentServerManager.Instance.GetServerList(config).Where(s => !Defines.IsMyComputerUrl(s)).FirstOrDefault();
						return FileOpenHandler.OpenPackage(pxfFilePath, localServer ?? "localhost");
					}
					return false;
				}
				Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>(RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider).TrackEvent(RentaZo.Project.Telemetry.CreateProjectEvent.FromProjectInfo(importController.projectDoc.ProjectInfo, RentaZo.Project.Telemetry.CreateProjectEvent.ProjectCreationType.TransitPackage));
				// The project file path is captured before the document is closed and the field
				// cleared, so the controller no longer holds the project afterwards.
				finalProjectMprPath = importController.projectDoc.GetProjectFilePath();
				importController.projectDoc.OnCloseDocument();
				importController.projectDoc = null;
				return importController.successfulSoFar;
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.ProcessException(exc, true);
				return false;
			}
			finally
			{
				if (npForm != null)
				{
					npForm.Dispose();
				}
			}
		}

		#endregion
		#region Public methods

		/// <summary>
		/// Requires a valid package, a converter configuration and exactly one target language.
		/// Saving is unblocked before AutoSave so the new project file is written. The result is
		/// false only when a markup error was detected, in which case the job is also removed from
		/// the job manager.
		/// </summary>
		public bool ImportFiles(Form ownerForm, DocumentConverterConfigurationBase config, ImportMetaData importMetaData)
		{
			if (!successfulSoFar)
				throw new InvalidOperationException("Cannot proceed with the import of the Transit package, because the package is invalid.");
			if (config == null)
				throw new ArgumentNullException("config");
			if (projectDoc.ProjectInfo.CoreInfo.SourceLangCode == null ||
				projectDoc.ProjectInfo.CoreInfo.TargetLangCodes == null ||
				projectDoc.ProjectInfo.CoreInfo.TargetLangCodes.Count != 1)
			{
				throw new ApplicationException("Project language pair is not specified.");
			}
			if (!Directory.Exists(projectDoc.ProjectDirectory))
			{
				Directory.CreateDirectory(projectDoc.ProjectDirectory);
			}
			//Save new created project
			projectDoc.blockSaving = false;
			projectDoc.AutoSave();

			//Import translation files
			if (this.DocumentList.Count > 0)
			{
				SetConfigAndImportMetaData(config, importMetaData);
				xmlMarkupError = false;
				ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, false, false);
				// xmlMarkupError and xmlMarkupException are set inside DoJob while the progress
				// job runs.
				if (xmlMarkupError && xmlMarkupException != null)
					MessageBox.Show(ownerForm, xmlMarkupException.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				if (xmlMarkupError)
					ClientJobManager.Instance.RemoveJob(this.JobInfo.JobId);
				return !xmlMarkupError;
			}
			else
			{
				// A package with no documents still counts as success after the warning.
				MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("Transit.PXFImport.NoDocInPXF"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return true;
			}
		}

		/// <summary>
		/// Builds one import task per package document, with path PxfPath\name and its own clone of
		/// Config so tasks never share a mutable configuration. A single non-segmenting handler is
		/// registered for the target language.
		/// </summary>
		public override void DoJob()
		{
			List<RentaZo.DocConverterFramework.Sdk.ImportTask> importTasks = new List<ImportTask>();
			for (int i = 0; i < this.DocumentList.Count; i++)
			{
				var targetLangCode = projectDoc.SourceLangCode;
				var importTask = new ImportTask(targetLangCode, new ImportOptions(PxfPath + "\\" + this.DocumentList[i], projectDoc.TargetLangCodes[0])
				{
					DocumentName = this.DocumentList[i],
					ImportMetaData = ImportMetaData,
					ImportConfig = (DocumentConverterConfigurationBase)((ICloneable)Config).Clone()
				});
				importTask.IsLocalProjectTranslationDocImport = true;
				DocumentImportTelemetryAspectHelper.UpdateDocumentImportTelemetryAspect(importTask, aspect => aspect.FileExtensionOverride = "transit");
				importTasks.Add(importTask);
			}

			var segmentationHandlerTable = new Dictionary<string, RentaZo.TranslationEnvironment.ISegmentMatcher>();
			segmentationHandlerTable.Add(projectDoc.TargetLangCodes[0], new NonSegmentingSegmentationHandler());

			var worker = new ImportWorker(segmentationHandlerTable, importTasks.ToArray());
			worker.DoImport(this.JobInfo, true);
			// On cancel, disposing the tasks removes their temporary files and nothing is stored
			// in the project.
			if (this.JobInfo.IsCancelled)
			{
				worker.ImportTasks.Dispose();//to cleanup temp. files.
				return;
			}
			var data = new RentaZo.Project.TranslationDocImportExport.ImportReportData(importTasks.Where(t => t.Report != null).Select(t => t.Report).ToArray());
			if (data.Show)
			{
				// The report dialog is marshalled onto the progress form's thread.
				GuiContext.InvokeOnProgressForm(new MethodInvoker(delegate
				{
					RentaZo.Project.TranslationDocImportExport.ImportReportHandler.ShowImportReport(data, GuiContext.ProgressForm);
				}));
			}

			//Check if documents from Pxf Package are already imported in a current project
			//All documents are saved into projectDoc.TranslationInfos list. We can iterate through that list to check for duplicates
			bool copiedPackageFile = false;
			string projectDocsDirPath = Path.Combine(projectDoc.ProjectDirectory, "Documents");

			// A missing storage is created fresh; otherwise every stored document, the copied
			// package zip and the translation infos are cleared, so a repeated import replaces
			// earlier results instead of duplicating them.
			if (projectDoc.StorageService == null)
			{
				projectDoc.StorageService = SqlCeStorageService.CreateDatabase(projectDoc.ProjectDirectory, projectDoc.ProjectGuid, projectDoc.GetTranslationDocumentProjectContext());
			}
			else
			{
				foreach (var doc in projectDoc.StorageService.ListDocuments())
				{
					projectDoc.StorageService.DeleteDocument(doc);
				}
				if (File.Exists(Path.Combine(projectDocsDirPath, "transitproject.zip")))
					File.Delete(Path.Combine(projectDocsDirPath, "transitproject.zip"));
				projectDoc.TranslationInfos.Clear();
			}

			foreach (var task in worker.ImportTasks)
			{
				using (task)
				{
					// Markup errors are recognised by the error text containing that exception
					// name; when several tasks fail this way, the last one is kept.
					if (task.ImportError != null && task.ImportError.ToString().Contains("TransitInvalidMarkupException"))
					{
						xmlMarkupError = true;
						xmlMarkupException = task.ImportError;
					}
					// Unsuccessful tasks are skipped, but the using block still disposes them.
					if (task.Status != ImportTask.ImportStatus.Successful)
						continue;

					string origPath = task.ImportOptions.OriginalPath;
					bool isPpf = origPath.IndexOf(".ppf", StringComparison.OrdinalIgnoreCase) != -1;
					// Worked example: "C:\tmp\job.pxf\a.deu" gives pxfFileName "C:\tmp\job.pxf",
					// newDocName "a.deu" (the +5 skips the separator) and finalDocName
					// "C:\tmp\job.txf\a.deu", the form that the export controller strips back to
					// "a.deu".
					string pxfFileName = origPath.Substring(0, origPath.LastIndexOf(isPpf ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 4);
					string newDocName = origPath.Substring(origPath.LastIndexOf(isPpf ? ".ppf" : ".pxf", StringComparison.OrdinalIgnoreCase) + 5);
					string finalDocName = Path.Combine(Path.ChangeExtension(pxfFileName, isPpf ? "tpf" : ".txf"), newDocName);
					// The document is placed in a newly generated random folder under the
					// project's Documents directory.
					DocumentInfo docInfo = task.CreateDocumentInfo(0, task.ImportOptions.TargetLangCodes[0], Path.GetFileName(DocumentInfo.GetRandomDocumentFolder(projectDocsDirPath)), finalDocName);

					var tdi = new ProjectTranslationDocumentInfo(docInfo, new WorkflowInfo());
					//Copy the import temp folder into project's directory
					//We cannot use task.StorageFolder directly because its in a random generated directory
					string storageFolderPath = docInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory);
					if (!Directory.Exists(storageFolderPath))
					{
						Directory.CreateDirectory(storageFolderPath);
					}
					IOHelper.CopyContentOfFolder(task.StorageFolder, storageFolderPath, false);

					//Dump the doc into storage
					var tdocCore = new TranslationDocumentCore(docInfo, task.Content.RowsAsReadOnly(), null)
					{
						FullSaveNeeded = true
					};
					// FullSaveNeeded forces the whole document to be written, with an empty
					// default LQA model.
					projectDoc.StorageService.SaveDocumentAndAllInfos(tdocCore, tdi.WorkflowInfo, task.TagDefinition, task.ExternalPreviewInfo, LQAModel.GetDefaultEmptyModel(), null);
					projectDoc.TranslationInfos.Add(tdi);

					//Cleanup the temporal file and the import storage folder
					if (Directory.Exists(task.StorageFolder))
					{
						IOHelper.DeleteDirectoryRetry(task.StorageFolder, true);
					}
					//cleanup the temporal visual files
					if (Directory.Exists(task.PreviewStorageFolder))
					{
						IOHelper.DeleteDirectoryRetry(task.PreviewStorageFolder, true);
					}

					//Copy the pxf file in the documents folder
					if (!copiedPackageFile)
					{
						// The package is copied once, after the first successful document;
						// File.Copy without overwrite throws if the target exists, which the
						// earlier deletion prevents on repeated imports.
						File.Copy(this.PxfPath, Path.Combine(projectDocsDirPath, "transitproject.zip"));
						copiedPackageFile = true;
					}
				}
			}
			// Repetition detection covers every distinct target language across all tasks,
			// including unsuccessful ones.
			RepetitionDetectionController.ExecuteProjectWideDetection(projectDoc, importTasks.SelectMany(it => it.ImportOptions.TargetLangCodes).Distinct().ToArray(), this.JobInfo);
		}

		/// <summary>
		/// Deletes the whole project directory recursively and ignores any error; it does nothing
		/// once ImportWithGUI has cleared the document.
		/// </summary>
		public void CleanUp()
		{
			try
			{
				if (projectDoc != null && Directory.Exists(projectDoc.ProjectDirectory))
				{
					Directory.Delete(projectDoc.ProjectDirectory, true);
				}
			}
			catch
			{
			}
		}

		#endregion
		#region Public properties

		public ProjectDocument ProjectDocument
		{
			get { return projectDoc; }
		}

		#endregion
	}
}
