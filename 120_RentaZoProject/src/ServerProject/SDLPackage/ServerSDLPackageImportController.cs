/*
 * Imports an SDL Studio package into a new or existing server project. Either constructor fills in
 * the package details; the wizard path also needs Initialize to build the project info from the
 * form. PreparationBeforePackageImport creates the server project, records the package details and
 * creates the shared modification request. ImportDocuments converts each language file, packs the
 * results into one binary transport file, uploads it and adds a Create change per document to that
 * request. SaveChangesAfterPackageImport sends the request, so the three overrides must run in
 * that order. BeginWizard drives the whole flow through a dialog and deletes created TMs and TBs
 * if it does not succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ImportExport.SDLPackage;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.ExportPath;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Project.ServerProject.PublishProject;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;
using RentaZo.Translation;
using RentaZo.Common.Telemetry;
using SourceFilePathOverrideAspect = RentaZo.Project.ImportExport.SourceFilePathOverrideAspect;

namespace RentaZo.Project.ServerProject.SDLPackage
{
	/// <summary>
	/// Server variant of the package import controller; it reports progress through a progress form
	/// and talks to the server at ServerAddress.
	/// </summary>
	public class ServerSDLPackageImportController : SDLPackageImportController<IGuiContextProgressForm>
	{
		public string ServerAddress { get; private set; }
		/// <summary>
		/// Set from the server's answer in PreparationBeforePackageImport; it stays Guid.Empty
		/// until then.
		/// </summary>
		public Guid CreatedProjectId { get; private set; }

		private ServerProjectInfo projectInfo;
		private ServerPackageOptions packageOptions;
		private ChangeTrackingDocumentSettings changeTrackingSettings;
		private PackageResourceIncludeTypes packageResourceIncludeTypes;
		/// <summary>
		/// Holds only the reports of documents whose import ended in error; successful documents
		/// add nothing here.
		/// </summary>
		public ImportReport[] DocumentImportReports;
		/// <summary>
		/// PackageId is filled in by StoreProjectPackageDetails and then stamped on every import
		/// task.
		/// </summary>
		private readonly ServerProjectSDLPackageDetails packageDetails;
		/// <summary>
		/// Stays null on the wizard path, which is why PreparationBeforePackageImport reads it with
		/// a null-conditional.
		/// </summary>
		private readonly SDLPackageImportSettings importSettings;
		/// <summary>
		/// Created in PreparationBeforePackageImport and shared with the resource functions and
		/// ImportDocuments before SaveChangesAfterPackageImport submits it.
		/// </summary>
		private ServerProjectModificationRequest request;

		/// <summary>
		/// Wizard path: passes false to the base and copies the package metadata into
		/// packageDetails; projectInfo stays null until Initialize runs.
		/// </summary>
		public ServerSDLPackageImportController(string sdlppxPath, string serverAddress) : base(sdlppxPath, false)
		{
			ServerAddress = serverAddress;
			SDLPackageInfo zippedPackageInfo = ParseZippedSdlProj(sdlppxPath);

			packageDetails = new ServerProjectSDLPackageDetails()
			{
				OriginalPackageGuid = zippedPackageInfo.PackageGuid,
				PackageName = System.IO.Path.GetFileNameWithoutExtension(zippedPackageInfo.PackagePath),
				ProjectName = zippedPackageInfo.ProjectName,
				Task = zippedPackageInfo.Task,
				Deadline = zippedPackageInfo.Deadline,
				AssignedBy = zippedPackageInfo.AssignedBy,
				AssignedTo = zippedPackageInfo.AssignedTo,
				Customer = zippedPackageInfo.Customer,
				Comment = zippedPackageInfo.Comment,
				FileCount = zippedPackageInfo.SourceDocuments.Count,
			};
		}
		/// <summary>
		/// Settings path: passes true to the base and requires project info, details and settings,
		/// throwing ArgumentNullException for any null one.
		/// </summary>
		public ServerSDLPackageImportController(string serverAddress, ServerProjectInfo projectInfo, ServerProjectSDLPackageDetails packageDetails, SDLPackageImportSettings importSettings)
			: base(importSettings.PackagePath, true)
		{
			this.projectInfo = projectInfo ?? throw new ArgumentNullException(nameof(projectInfo));
			this.packageDetails = packageDetails ?? throw new ArgumentNullException(nameof(packageDetails));
			this.importSettings = importSettings ?? throw new ArgumentNullException(nameof(importSettings));
			ServerAddress = serverAddress;
			ParseZippedSdlProj(SdlppxPath);

			// Filter configuration is optional; without it the base keeps its own converter
			// configuration.
			if (importSettings.FilterConfiguration != null)
			{
				SetConfigAndImportMetaData(importSettings.FilterConfiguration.DocConverterConfiguration, 
					importSettings.FilterConfiguration.ImportMetaData);
			}

			// On this path TMs and TBs are always imported, regardless of what the package parse
			// suggested.
			ImportTM = true;
			ImportTBs = true;
		}

		/// <summary>
		/// Returns true with projectId set only when the dialog completes without cancel or error;
		/// otherwise projectId stays Guid.Empty. isPackageOpened becomes true only when the user
		/// chose a local project instead.
		/// </summary>
		public static bool BeginWizard(
			string sdlppxPath,
			string serverAddress,
			out Guid projectId,
			ref bool isPackageOpened)
		{
			projectId = Guid.Empty;
			PublishProjectForm publishProjectForm = null;
			try
			{
				ServerSDLPackageImportController controller = new ServerSDLPackageImportController(sdlppxPath, serverAddress);
				publishProjectForm = new PublishProjectForm(controller);
				// Any of these three cases means no usable server project, so resources already
				// created on the server are removed.
				if (publishProjectForm.ShowDialog() == DialogResult.Cancel || controller.JobInfo.IsCancelled || controller.JobInfo.HadException)
				{
					foreach (TMGlobalInfo tmGlobalInfo in controller.importedTMs)
					{
						RemotingObjectFactory.GetServerTranslationMemoryManager(controller.ServerAddress).DeleteTM(tmGlobalInfo.Guid);
					}
					foreach (var tbGlobalInfo in controller.importedTBs)
					{
						RemotingObjectFactory.GetServerTermbaseManager(controller.ServerAddress).DeleteTB(tbGlobalInfo.Guid);
					}
					// The local fallback returns the result of opening the package locally rather
					// than false.
					if (publishProjectForm.CreateLocalProjectInstead)
					{
						isPackageOpened = true;
						return FileOpenHandler.OpenPackage(sdlppxPath, "local client");
					}
					return false;
				}

				projectId = controller.CreatedProjectId;
			}
			catch (OnlyUnknownTargetLanguagesException ex)
			{
				var warningForm = new OnlyUnknownTargetLanguagesWarningView(ex.Message);
				warningForm.ShowDialog();
				return false; // This is not a failure, just a warning and something similar to cancel (because no import happen)
			}
			catch (Exception ex)
			{
				// Any other failure is handed to the application exception handler and reported as
				// an unsuccessful wizard.
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(ex);
				return false;
			}
			finally
			{
				// The form is disposed on every exit path, including the early returns and both
				// catch blocks.
				if (publishProjectForm != null)
				{
					publishProjectForm.Dispose();
				}
			}

			return true;
		}
		/// <summary>
		/// Must be called before the import on the wizard path, because it creates projectInfo from
		/// the form choices and the base's language and metadata values.
		/// </summary>
		public void Initialize(
			string nameOnServer,
			bool disableMTPlugins,
			bool disableLocalCopyMTChange,
			bool disableTBPlugins,
			bool disableTMPlugins,
			bool preventDeliveryOnQAError,
			bool enableCommunication,
			bool projectAllowPackageCreation,
			bool projectAllowOverlappingWorkflow,
			bool projectCanSplitJoin,
			bool projectIncludeSkeleton,
			bool projectIncludePreview,
			bool createOfflineTBTBCheckout,
			bool checkoutIsDisabled,
			bool sourceEditingAllowed,
			bool segmentLockingAllowed,
			PackageResourceIncludeTypes packageResourceIncludeTypes,
			ChangeTrackingDocumentSettings changeTrackingSettings)
		{
			this.ProjectName = nameOnServer;
			this.changeTrackingSettings = changeTrackingSettings;
			this.packageResourceIncludeTypes = packageResourceIncludeTypes;


			var serverInfo = ClientSessionManager.Instance.GetServerInfo(ServerAddress);
			// The deadline is the current UTC time, and strict sub-language matching is turned off
			// for documents, live docs and TMs.
			projectInfo = new ServerProjectInfo(
				this.ProjectName,
				SourceLangCode,
				TargetLangCodes.ToArray(),
				creatorUserProfileId: serverInfo.UserSid,
				default,
				null,
				ServerProjectViewMode.Normal
				)
			{
				Description = Description,
				ProjectID = ProjectID,
				Domain = Domain,
				Subject = Subject,
				ClientID = ClientID,
				RecordDocumentVersionHistory = true,
				AllowPackageCreation = projectAllowPackageCreation,
				AllowOverlappingWorkflow = projectAllowOverlappingWorkflow,
				Deadline = DateTime.UtcNow,
				CanSplitJoin = projectCanSplitJoin,
				CreateOfflineTMTBCopies = createOfflineTBTBCheckout,
				CheckoutIsDisabled = checkoutIsDisabled,
				IncludePreview = projectIncludePreview,
				IncludeSkeleton = projectIncludeSkeleton,
				EnableComm = enableCommunication,
				MTPluginsDisabled = disableMTPlugins,
				DisableLocalCopyMTChange = disableLocalCopyMTChange,
				TBPluginsDisabled = disableTBPlugins,
				TMPluginsDisabled = disableTMPlugins,
				SDLStudioPackageProject = true,
				PreventDeliveryOnQAError = preventDeliveryOnQAError,
				StrictSubLangMatching = false,
				StrictSubLangMatchingLiveDocs = false,
				StrictSubLangMatchingTM = false,
				SourceTextEditingIsAllowed = sourceEditingAllowed,
				SegmentLockingAllowed = segmentLockingAllowed,
			};
			// Package options exist only when package creation is allowed; otherwise
			// packageOptions stays null and CreateServerProject sends null package settings.
			if (projectAllowPackageCreation)
			{
				packageOptions = new ServerPackageOptions(packageResourceIncludeTypes.ConvertToServerPackageContentOptions(),
					ServerPackageUpdateDeliveryOptions.GetDefault());
			}
		}

		/// <summary>
		/// Sends a modification request for projectInfo.Guid, waits for the server job to finish
		/// and returns the project GUID from its DocumentImportResult.
		/// </summary>
		private Guid CreateServerProject(ServerProjectInfo projectInfo)
		{
			JobInfo.LogInfoLocalized(ExceptionMessageSources.ManualDialogTexts, "ManagerServerProjectJob.Steps.ServerApply");

			var request = new ServerProjectModificationRequest
			{
				ProjectInfo = projectInfo,
			};

			// Package settings, local time zone and change tracking are only sent when a new
			// project is created, not when importing into an existing one.
			if (!importIntoExistingProject)
			{
				request.PackageSettingsChanges = packageOptions;
				request.TimeZoneInfo = TimeZoneInfo.Local;
				request.ChangeTrackingSettings = changeTrackingSettings;
			}

			Guid resultRequestGuid;
			// Older servers get ProjectCreationType.Unknown instead of the package creation type.
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.CreateProjectTelemetry, ServerAddress))
			{
				resultRequestGuid = RemotingObjectFactory.GetServerProjectManager(ServerAddress).BeginModifyServerProject(projectInfo.Guid, request, 
					ProjectCreationType.CreateSDLPackageProject);
			}
			else
			{
				resultRequestGuid = RemotingObjectFactory.GetServerProjectManager(ServerAddress).
					BeginModifyServerProject(projectInfo.Guid, request, ProjectCreationType.Unknown);
			}
			DocumentImportResult result = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, ServerAddress, resultRequestGuid) as DocumentImportResult;
			return result.ServerProjectGuid;
		}

		/// <summary>
		/// Must run after CreateServerProject, since it sends CreatedProjectId, and before
		/// ImportDocuments, which reads the returned PackageId.
		/// </summary>
		private void StoreProjectPackageDetails()
		{
			packageDetails.PackageId = RemotingObjectFactory.GetServerProjectManager(ServerAddress).AddServerProjectPackageDetails(
				CreatedProjectId, packageDetails);
		}


		protected override void PreparationBeforePackageImport()
		{
			// Counts come from the import settings when present, otherwise from the parsed
			// package, and are zero when that resource type is not imported.
			int translationMemoriesCount = ImportTM ? (importSettings?.TranslationMemories.Count ?? translationMemories.Count) : 0;
			int termBasesCount = ImportTBs ? (importSettings?.TermBases.Count ?? termBases.Count) : 0;
			// Example: 3 language files, 2 TMs and 1 TB give 3 + 2 + 2 + 1 = 8 progress units;
			// ImportDocuments advances one per language file and one for the upload.
			JobInfo.MaxGlobalProgress = languageFiles.Count + 2 + translationMemoriesCount + termBasesCount;
			CreatedProjectId = CreateServerProject(projectInfo);
			StoreProjectPackageDetails();

			// The fresh DocumentsDataFileId is the ID under which ImportDocuments uploads the
			// transport file.
			request = new ServerProjectModificationRequest()
			{
				DocumentsDataFileId = Guid.NewGuid(),
				DocumentChanges = new List<DocumentChange>()
			};

			// Runs after the request exists, because the resource functions are given this request
			// object.
			InitializeResourceFunctions();
		}

		/// <summary>
		/// Builds the LQA, TM and TB handlers with this controller's server address, project info,
		/// request and job, then registers them with the base.
		/// </summary>
		private void InitializeResourceFunctions()
		{
			var lqaResourceFuncs = new ServerSdlLqaResourceFunctions(ServerAddress, projectInfo, request, JobInfo, TQAInfo, importIntoExistingProject);
			var projectMetadataInfo = new ProjectMetadataInformation(Description, Domain, ClientID, ProjectID, Subject);
			var tmResourceFunctions = new ServerSdlTmResourceFunctions(ServerAddress, projectInfo, importSettings, request, this, JobInfo, projectMetadataInfo,
				translationMemories, importedTMs, importIntoExistingProject, primaryTMs);
			var tbResourceFunctions = new ServerSdlTbResourceFunctions(ServerAddress, projectInfo, importSettings, request, importIntoExistingProject,
				this, JobInfo, importedTBs, termBases);
			SetResourceFunctions(lqaResourceFuncs, tbResourceFunctions, tmResourceFunctions);
		}

		/// <summary>
		/// Submits the request filled during import against the created project and blocks until
		/// the server job ends.
		/// </summary>
		protected override void SaveChangesAfterPackageImport()
		{
			JobInfo.LogInfoLocalized(ExceptionMessageSources.ManualDialogTexts, "ManagerServerProjectJob.Steps.ServerApply");
			var importRequestGuid = RemotingObjectFactory.GetServerProjectManager(ServerAddress).BeginModifyServerProject(CreatedProjectId, request,
				ProjectCreationType.Unknown);
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, ServerAddress, importRequestGuid);
		}

		/// <summary>
		/// Returns false as soon as the job is cancelled, before anything is uploaded; otherwise it
		/// uploads all converted documents in one transport file and returns true.
		/// </summary>
		protected override bool ImportDocuments(string tempFolder, LQAModel lqaModel)
		{
			var matchers = GetSegmentMatchers();
			var importReports = new List<ImportReport>();
			this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageImport.JobInfo.ImportDoc"));
			if (this.languageFiles.Count == 0)
				this.JobInfo.LogWarningLocalized(ExceptionMessageSources.ManualDialogTexts, "SdlPackageImport.JobInfo.NoImportDocs");
			ProjectTemplateData parentTemplate = null;
			// The parent template is fetched only when the project names one; otherwise
			// parentTemplate stays null.
			if (!string.IsNullOrEmpty(this.projectInfo.ParentTemplateName))
			{
				parentTemplate = RemotingObjectFactory.GetServerProjectManager(ServerAddress).
					GetParentTemplate(projectInfo.Guid);
			}
			string transportFile;
			using (TempPathHelper.GetTempFileForScope(out transportFile))
			{
				// The exporter is disposed before the upload below, so the transport file is
				// complete when it is sent.
				using (BinaryTransportExporter transportExporter = new BinaryTransportExporter(transportFile))
				{
					foreach (var kvp in this.languageFiles)
					{
						// Cancellation is checked once per language file, so a file already being
						// imported finishes first.
						if (this.JobInfo.IsCancelled)
						{
							return false;
						}
						string path = System.IO.Path.Combine(tempFolder, kvp.Key);
						var (importConfig, importMetaData) = GetImportConfigAndImportMetaData(parentTemplate, path);
						// Each entry is imported for its single target language. The export path
						// is the package path with the extension changed to sdlrpx plus the entry
						// key: for example C:\p\job.sdlppx and de-DE\a.sdlxliff give
						// C:\p\job.sdlrpx\de-DE\a.sdlxliff.
						ImportTask importTask = new ImportTask(
							this.SourceLangCode,
							 new ImportOptions(path, path, new[] { kvp.Value }, null, null)
							{
								// Only the file name is used as the document name, dropping the
								// language folder from the key.
								DocumentName = System.IO.Path.GetFileName(kvp.Key),
								ImportMetaData = importMetaData,
								ImportConfig = importConfig,
							},
							 new SourceFilePathOverrideAspect(System.IO.Path.Combine(this.SdlppxPath, kvp.Key), true),
							 new ExportPathOverrideAspect(System.IO.Path.Combine(System.IO.Path.ChangeExtension(this.SdlppxPath, "sdlrpx"), kvp.Key), false),
							 new TranslationDocImportOptions()
							{
								ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew
							});
						importTask.PackageId = packageDetails?.PackageId;

						this.JobInfo.LogInfo(importTask.ImportOptions.DocumentName);
						using (importTask)
						{
							ImportWorker importWorker = new ImportWorker(matchers, new ImportTask[] { importTask });
							importWorker.DoImport(this.JobInfo, true);
							if (importTask.Status == ImportTask.ImportStatus.Successful)
							{
								string documentFolder = System.IO.Path.Combine(tempFolder, "Documents");
								// Each imported document gets its own randomly named folder under
								// Documents in the temp folder.
								documentFolder = DocumentInfo.GetRandomDocumentFolder(documentFolder);
								foreach (string targetLangCode in importTask.ImportOptions.TargetLangCodes)
								{
									// Drops the first path segment, such as a language folder. For
									// example de-DE\a.sdlxliff becomes a.sdlxliff. A key without a
									// backslash gives IndexOf of -1 plus 1, so the whole key is
									// used. A match links the document to its language-independent
									// group.
									if (this.sourceDocuments.ContainsKey(kvp.Key.Substring(kvp.Key.IndexOf("\\") + 1)))
									{
										importTask.LangIndependentGroupId = this.sourceDocuments[kvp.Key.Substring(kvp.Key.IndexOf("\\") + 1)];
										importTask.MultiDocGroupId = Guid.NewGuid();
									}
									DocumentInfo documentInfo = importTask.CreateDocumentInfo((this.projectInfo.ServerDocsProject ? (byte)1 : (byte)2), targetLangCode, System.IO.Path.GetFileName(documentFolder), 
										importTask.GetExportPath(ExportPathRulesManager.DefaultRule, projectInfo, targetLangCode, System.IO.Path.GetDirectoryName(SdlppxPath)), null);
									// Throws if the temp folder holds no .sdlproj file, because
									// index 0 of an empty array is read.
									string sdlprojPath = System.IO.Directory.GetFiles(tempFolder, "*.sdlproj")[0];
									System.IO.File.Copy(sdlprojPath, System.IO.Path.Combine(importTask.StorageFolder, "sdlstudioproject.dat"));
									// Skeleton and preview are added once per document, for the
									// first target language. Their storage folders are deleted
									// after being packed.
									if (targetLangCode == importTask.ImportOptions.TargetLangCodes[0])
									{
										if (importTask.HasSkeleton)
										{
											transportExporter.AddSkeletons(documentInfo, importTask.StorageFolder, null);
											IOHelper.DeleteDirectoryRetry(importTask.StorageFolder, true);
										}
										// The preview is packed only when HTML preview is enabled
										// in the user's layout settings.
										bool htmlPreviewEnabled = RentaZo.Controls.Application.UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled;
										if (htmlPreviewEnabled && importTask.HasPreview)
										{
											transportExporter.AddPreview(documentInfo, importTask.PreviewStorageFolder);
											IOHelper.DeleteDirectoryRetry(importTask.PreviewStorageFolder, true);
										}
									}
									var clonedRowsWithClonedDecoration = importTask.Content.ClonedRowsWithClonedDecoration;
									transportExporter.AddDocument(documentInfo, clonedRowsWithClonedDecoration, importTask.TagDefinition,
										importTask.ExternalPreviewInfo, lqaModel);
									// Each converted document becomes one Create change in the
									// shared request. BilingualFile is true whenever the task's
									// BilingualFormat is non-zero.
									this.request.DocumentChanges.Add(new DocumentChange
									{
										DocumentGuid = documentInfo.DocumentGuid,
										Task = DocumentChange.ChangeOperations.Create,
										ImportOptions = new DocumentChange.DocumentImportOptions
										{
											RecordVersionHistory = true,
											BilingualFile = (uint)importTask.ImportOptions.BilingualFormat != 0u,
										},
										ExportPath = documentInfo.ExportPath,
									});
								}
							}
							else if (importTask.Status == ImportTask.ImportStatus.Error)
							{
								this.JobInfo.LogWarningLocalized(ExceptionMessageSources.ManualDialogTexts, "Common.Failed");
								importReports.Add(importTask.Report);
							}
							// Progress advances once per language file whatever the outcome,
							// matching the per-file units counted in
							// PreparationBeforePackageImport.
							this.JobInfo.CurrentGlobalProgress++;
						}
					}
				}
				this.DocumentImportReports = importReports.ToArray();
				this.JobInfo.LogInfoLocalized(ExceptionMessageSources.ManualDialogTexts, "ManagerServerProjectJob.Steps.Upload");
				// The file is uploaded under the request's DocumentsDataFileId so the server can
				// match it to the document changes.
				ClientUploaderDownloader.UploadFile(ServerAddress, request.DocumentsDataFileId, transportFile, this.JobInfo, true);
				this.JobInfo.CurrentGlobalProgress++;
			}
			return true;
		}

		protected override ProjectTemplateFilterConfigHelperBase GetProjectTemplateFilterConfigHelper(
			List<TemplateFilterConfigResourceInfo> filterConfigurations)
		{
			return new LocalProjectTemplateFilterConfigHelper(ServerAddress, filterConfigurations);
		}
		/// <summary>
		/// Builds one segment matcher per target language, using segmentation rules loaded for all
		/// targets plus the source. If any preparation fails the loop stops, and only the matchers
		/// built so far are returned.
		/// </summary>
		private Dictionary<string, ISegmentMatcher> GetSegmentMatchers()
		{
			var result = new Dictionary<string, ISegmentMatcher>();
			foreach (var targetLang in TargetLangCodes)
			{
				var env = new TranslationEnvironment.TranslationEnvironment(new LanguagePair(SourceLangCode, targetLang), false);
				var languages = TargetLangCodes.ToList();
				languages.Add(SourceLangCode);
				if (!env.PrepareSegmentationHandlerForSourceAndTarget(ProjectResourceRegistry.LoadAndOpenApplicationOrDefaultResources(
					"SegRules", languages)))
					break;
				result.Add(targetLang, env.SegmentationHandler);
			}
			return result;
		}
	}
}
