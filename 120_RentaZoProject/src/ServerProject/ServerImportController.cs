/*
 * Imports documents into a server-linked project, either by building the changes on the client
 * (InClient) or by having the server do the import (InServer). The choice is made once, in the
 * constructor, from a server version check and a server query. The outer controller forwards every
 * import setting and result property to that chosen implementation. Its DoJob runs the
 * implementation as an embedded client job and can then refresh an open project view.
 * RemoveDocuments works on its own: it sends a remove request for matching documents and waits for
 * the server job to finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.Project;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ExportPath;
using RentaZo.Project.ImportExport;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation;
using Bridarix.Utils;
using RentaZo.Utils.Zip;
using UserSettings = RentaZo.Controls.Application.UserSettings;
using SourceFilePathOverrideAspect = RentaZo.Project.ImportExport.SourceFilePathOverrideAspect;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// This is the import controller class to be used by server-linked projects.
	/// It determines whether the operation is to be executed on the client or on the server.
	/// </summary>
	class ServerImportController:
		JobBaseWithExecutionContext<RentaZo.Controls.Job.IGuiContextProgressForm>, 
		IServerImportController
	{
		/// <summary>
		/// The document given to the constructor, used for server URL, project GUID and document
		/// list lookups.
		/// </summary>
		readonly ServerProjectDocument projectDocument;
		/// <summary>
		/// Set only by RefreshDocumentListWhenFinished and read by DoJob once the inner job has
		/// finished, so it must be set before DoJob runs to have any effect.
		/// </summary>
		bool refreshOpenManageProjectsAfterFinished;

        /// <summary>
        /// Either InServer or InClient, assigned once in the constructor. Every public property and
        /// Prepare forwards to it, so none of them can be used before the constructor has assigned
        /// it.
        /// </summary>
        IServerImportController imp;

        /// <summary>
        /// For InServer this list is filled at the end of its DoJob from the server's results, so
        /// it is only meaningful after the job has run.
        /// </summary>
        public List<ImportResultMeta> ImportResultMetas { get { return imp.ImportResultMetas; } }
        public string[] SourceFiles        {
            get { return imp.SourceFiles; }
            set { imp.SourceFiles = value; }
        }
        public bool ShowImportConfigForm
        {
            get { return imp.ShowImportConfigForm; }
            set { imp.ShowImportConfigForm = value; }
        }
        public RentaZo.Project.ExportPath.ExportPathRule ExportPathRule
        {
            get { return imp.ExportPathRule; }
            set { imp.ExportPathRule = value; }
        }
        public string BasePath
        {
            get { return imp.BasePath; }
            set { imp.BasePath = value; }
        }
        public Dictionary<string, ProjectImportControllerBase.ReimportMatchHint> ReimportMatchHints { get { return imp.ReimportMatchHints; } }
        public ImportReport[] Reports { get { return imp.Reports; } }
        public bool RestrictedToUpdate
        {
            get { return imp.RestrictedToUpdate; }
            set { imp.RestrictedToUpdate = value; }
        }
        public bool ReimportExportPathReEvaluate
        {
            get { return imp.ReimportExportPathReEvaluate; }
            set { imp.ReimportExportPathReEvaluate = value; }
        }

        /// <summary>
        /// Makes remote calls to the project's server while choosing the implementation, so
        /// constructing the controller needs the server to be reachable.
        /// </summary>
        public ServerImportController(ServerProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;

            // Server-side import only when both the version check and the server's own answer
            // allow it; otherwise the client builds the changes.
            if (this.decideTypeOfImportIsServer(projectDocument))
                imp = new InServer(projectDocument);
            else
                imp = new InClient(projectDocument);
			
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImportingDoc");
			JobInfo.JobTypeId = JobTypeIds.DocumentImport;
			JobInfo.ProjectName = projectDocument.Name;
            // Must follow the assignment of imp, because this setter forwards to imp and would
            // throw a NullReferenceException while imp is still null.
            ReimportExportPathReEvaluate = true;
		}

        /// <summary>
        /// Prepare is handled entirely by the chosen implementation; the outer controller adds
        /// nothing here.
        /// </summary>
        public bool Prepare(Form ownerForm)
        {
            return imp.Prepare(ownerForm); 
        }

        /// <summary>
        /// Both remote queries run before their results are combined, so ImportShouldRunOnServer is
        /// called even when the server is below the ExportOnServer minimum version.
        /// </summary>
        private bool decideTypeOfImportIsServer(ServerProjectDocument projectDoc)
        {
        	var isCompatibleVersion = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ExportOnServer, projectDoc.ServerURLForServerProject);
        	var isServerJobsSuitableForImport = RemotingObjectFactory
        	                                    	.GetServerProjectManager(projectDoc.ServerURLForServerProject, RemotingGuiBehavior.DefaultBehavior)
        	                                    	.ImportShouldRunOnServer(
        	                                    		projectDoc.ServerProjectGuid);
            return isCompatibleVersion && isServerJobsSuitableForImport;
        }

        /// <summary>
        /// Runs the inner implementation as an embedded job and blocks until it finishes. Inside a
        /// JobScope, the global-progress flag comes from the scope; outside one it is true.
        /// </summary>
        public override void DoJob()
        {
            if (JobScope.Current != null)
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, imp, true, JobScope.Current.EmbeddedJobUpdateGlobalProgress, false);
            else
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, imp, true, true, false);

            // now the document should be imported, we need to refresh the document control.
            if (refreshOpenManageProjectsAfterFinished && ManageOnlineProjectManager.Instance.OnlineProjectIsOpened(projectDocument.ServerProjectGuid))
            {
                // The refresh targets the instance held by ManageOnlineProjectManager, which need
                // not be the document passed to this controller.
                ServerProjectDocument spdoc= ManageOnlineProjectManager.Instance.GetOnlineProjectWithGuid(projectDocument.ServerProjectGuid);
                if (spdoc != null) // should not be null, but we check nevertheless
                    InvokeHelper.AsyncInvoke(spdoc.DocumentControl, delegate
                    {
                        // Issued through InvokeHelper.AsyncInvoke on the document control, so
                        // DoJob does not wait for the re-initialisation to complete.
                        spdoc.DocumentControl.ReInit(true);
                    });
            }
        }

		/// <summary>
		/// The inner implementation gets the same GUI context before the base handler runs, so its
		/// progress reports into the form attached to this job. The cast requires imp to derive
		/// from JobBaseWithExecutionContext&lt;IGuiContextProgressForm&gt;.
		/// </summary>
		protected override void onGUIContextAttached()
		{
			((JobBaseWithExecutionContext<IGuiContextProgressForm>)imp).SetGuiContext(GuiContext);
			// Whether the progress form can be hidden depends on the project's server URL.
			HideableServerJobsHelper.MakeProgressFormHideableIfServerSupportsQueuing(GuiContext,
					projectDocument.ServerURLForServerProject);
			base.onGUIContextAttached();
		}

		/// <summary>
		/// Only raises the flag; the refresh happens at the end of DoJob, and only if that project
		/// is open in ManageOnlineProjectManager at that point.
		/// </summary>
		public void RefreshDocumentListWhenFinished()
		{
			refreshOpenManageProjectsAfterFinished = true;
		}


		/// <summary>
		/// Removes the project documents whose source path equals one of the given paths. It
		/// returns at once on null or empty input, ignores paths that match no document, and
		/// re-initialises the document control after the server job ends.
		/// </summary>
		public void RemoveDocuments(Form parentForm, string[] sourceFilesToRemove)
		{
			if (sourceFilesToRemove == null
				|| sourceFilesToRemove.Length == 0)
				return;

			// Both sides are lowercased with the invariant culture, so the match ignores case. For
			// example, "C:\Docs\A.docx" removes a document stored as "c:\docs\a.docx".
			sourceFilesToRemove = sourceFilesToRemove.Select(f => f.ToLowerInvariant()).ToArray();




			// One Remove change per matching document. If no document matches, the request is
			// still sent, with an empty change list.
			ServerProjectModificationRequest request = new ServerProjectModificationRequest
														{
															DocumentChanges =
																projectDocument.ServerProjectDetailedInfo.Documents.Where(
																	f => Array.IndexOf(sourceFilesToRemove, f.SourceFilePath.ToLowerInvariant()) != -1).Select(
																		doc => new DocumentChange { DocumentGuid = doc.DocumentGuid, Task = DocumentChange.ChangeOperations.Remove }).ToList()
														};
			// The request is started on the server and identified by the returned request id.
			IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.DefaultBehavior);
			Guid requestId = manager.BeginModifyServerProject(projectDocument.ServerProjectGuid,
															  request,
															  ProjectCreationType.Basic);
			// Shows a progress form owned by parentForm for the server job with that request id,
			// before the document control is refreshed.
			ServerJobExecuter.ExecuteWithProgressForm(projectDocument.ServerURLForServerProject, requestId, parentForm, false, false);
			projectDocument.DocumentControl.ReInit(true);
		}

		/// <summary>
		/// This class implements import by calling server side methods from the client.
		/// </summary>
		public class InClient: ServerImportControllerBase, IServerImportController
        {
            /// <summary>
            /// Project document kept for the reimport, listing and update helpers below.
            /// </summary>
            protected ServerProjectDocument projectDocument;
            /// <summary>
            /// Built lazily by TemplateFilterConfigHelper; stays null until first read.
            /// </summary>
            LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper;

			/// <summary>
			/// Options are copied once, at construction, from the project document and the current
			/// user settings. Later setting changes do not affect this instance.
			/// </summary>
			public InClient(ServerProjectDocument projectDocument)
				: base(projectDocument)
			{
				this.projectDocument = projectDocument;
				recordVersionHistory = projectDocument.RecordDocumentVersionHistory;
				createPreview = UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled;
				importEmbeddedObjects = UserSettings.MQLayoutSettings.Instance.ImportEmbeddedObjects;
				importEmbeddedImages = UserSettings.UserApplicationData.Instance.ImportEmbeddedImages;
				// Passed to the reimport matching helpers below.
				reimportFilterConfigHelper = ServerProjectDocReimportConfigProvider.Create(projectDocument);
				// In subvendor mode the import is limited to updating documents.
				RestrictedToUpdate = projectDocument.IsSubvendorMode;
			}

            /// <summary>
            /// Each reimport and listing hook delegates to ServerImportControllerHelpers with this
            /// project document, exactly as InServer does, so both paths find the same reimport
            /// options and matches.
            /// </summary>
            protected override ReimportOptions getReimportOptions(string sourceFile)
            {
                return ServerImportControllerHelpers.GetReimportOptions(projectDocument, sourceFile, JobInfo);
            }
            protected override Dictionary<string, ReimportOptions> getReimportOptions(string[] sourceFiles, IParentForm ownerForm)
            {
                return ServerImportControllerHelpers.GetReimportOptions(projectDocument, sourceFiles, JobInfo, ownerForm);
            }
            protected override void updateReimportOptions(ImportTask[] importTasks)
            {
                ServerImportControllerHelpers.UpdateReimportOptions(projectDocument, importTasks, JobInfo);
            }
            protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchesForReimport(string sourceFile)
            {
                return ServerImportControllerHelpers.DocumentMatchesForReimport(projectDocument, sourceFile, ReimportMatchHints, reimportFilterConfigHelper);
            }
            protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchForEmbeddedReimport(ImportTask parentImportTask, ImportTask embeddedImportTask)
            {
                return ServerImportControllerHelpers.GetDocumentMatchForEmbeddedReimport(projectDocument, parentImportTask, embeddedImportTask, reimportFilterConfigHelper);
            }

            protected override IEnumerable<DocumentMatchForUpdate> listDocumentsInProject()
            {
                return ServerImportControllerHelpers.ListDocumentsInProject(projectDocument);
            }

            /// <summary>
            /// Fills segmentMatchers with one segmentation handler per target language. Returns
            /// false at the first language whose handler cannot be prepared; handlers added for
            /// earlier languages remain in segmentMatchers.
            /// </summary>
            protected override bool prepareSegmentation(IEnumerable<string> segmentationLangCodes)
            {
				// Rule resources whose URL is on the local computer are left out, so only remote
				// rule sets are refreshed before use.
				IEnumerable<Common.ResFx.ResourceRef> remoteResources = projectDocument.SegmentationRuleResources
						.EasyIterator().Where(rr => !Defines.IsMyComputerUrl(rr.Url));
				RemoteResourceUpdater.UpdateResourcesSync(remoteResources.ToList(), "SegRules", false, false);

				// Each target language pairs with the project's source language to build its own
				// translation environment.
				foreach (string targetLangCode in segmentationLangCodes)
				{
					TranslationEnvironment.TranslationEnvironment lm = 
						new TranslationEnvironment.TranslationEnvironment(new LanguagePair(projectDocument.SourceLangCode, targetLangCode), false);
					
					// if initialization of the segmentation handler failed
					if (!lm.PrepareSegmentationHandlerForSourceAndTarget(projectDocument.SegmentationRuleResources))
						return false;
				
					// Handlers are keyed by target language code.
					segmentMatchers.Add(targetLangCode, lm.SegmentationHandler);
				}
				return true;
            }

        	/// <summary>
        	/// Built from SourceFiles on first access and then cached, so changing SourceFiles
        	/// afterwards does not rebuild it.
        	/// </summary>
        	protected override LocalProjectTemplateFilterConfigHelper TemplateFilterConfigHelper
        	{
        		get
        		{
        			if (templateFilterConfigHelper == null)
        			{
        				templateFilterConfigHelper = ServerImportControllerHelpers.GetTemplateFilterConfigHelper(projectDocument, SourceFiles);
        			}
        			return templateFilterConfigHelper;
        		}
        	}

            /// <summary>
            /// Adds the updated content of the matched existing document to the transport and
            /// records an UpdateFromTransport change for it in the request. The target is the
            /// document GUID chosen earlier as MatchForUpdate.
            /// </summary>
            protected override void doUpdate(ServerProjectModificationRequest request, BinaryTransportExporter bt, ImportTask importTask)
            {
                Guid docGuidToUpdate = importTask.ImportOptions.GetAspect<TranslationDocImportOptions>().MatchForUpdate.DocumentGuid;

                // Single throws if the project has no document with that GUID, or has more than
                // one.
                ServerProjectTranslationDocInfo2 serverProjectDocInfo = projectDocument.ServerProjectDetailedInfo.Documents.Single(doc => doc.DocumentGuid == docGuidToUpdate);

                // if the import task has actual image data, we need to update the image layout
                XliffImportAspect xliffImportAspect = importTask.ImportOptions.GetAspect<XliffImportAspect>();
                // The image layout is updated only when the task carries XLIFF image data;
                // otherwise it is left as is.
                if (xliffImportAspect != null && xliffImportAspect.ImageData != null)
                {
                    ImageDocumentUpdater imageDocumentUpdater = new ImageDocumentUpdater(serverProjectDocInfo.DocumentInfo, xliffImportAspect.ImageData, "");
                    imageDocumentUpdater.UpdateFromXliff();
                }
                // The project's LQA model always replaces the task's model here.
                // extendDocumentChanges, by contrast, fills it in only when it is missing or the
                // default empty model.
                importTask.DocumentLQAModel = projectDocument.LQAModel;
                // The task's rows are passed in read-only form, together with its tag definition
                // and preview info.
                bt.AddDocument(serverProjectDocInfo.DocumentInfo, importTask.Content.RowsAsReadOnly(), importTask.TagDefinition, importTask.ExternalPreviewInfo, importTask.DocumentLQAModel);

                // LocalizedImageData is null when the task has no XLIFF aspect.
                request.DocumentChanges.Add(new DocumentChange()
                {
                    DocumentGuid = docGuidToUpdate,
                    Task = DocumentChange.ChangeOperations.UpdateFromTransport,
                    ImportOptions = new DocumentChange.DocumentImportOptions()
                    {
                        UpdateOptions = importTask.ImportOptions.GetAspect<TranslationDocImportOptions>().DocUpdateOptions,
                        LocalizedImageData = importTask.ImportOptions.GetAspect<XliffImportAspect>() != null ? importTask.ImportOptions.GetAspect<XliffImportAspect>().ImageTranslatedFile : null
                    }
                });
            }

            /// <summary>
            /// Sets which existing document a reimport replaces. It also adds that document's child
            /// documents to possibleOrphans so the caller can tell which of them are no longer
            /// produced.
            /// </summary>
            protected override void extendDocumentChanges(DocumentInfo di, ImportTask importTask, DocumentChange dc, bool reimport, List<ServerProjectTranslationDocInfo2> possibleOrphans)
            {
                // Only a missing or default-empty LQA model is replaced by the project's model; a
                // model the task already has is kept.
                if (importTask.DocumentLQAModel == null || importTask.DocumentLQAModel.IsDefaultEmptyModel)
                    importTask.DocumentLQAModel = projectDocument.LQAModel;

                // Stays null when this is not a reimport or when no existing document matches.
                Guid? reimportDocGuid = null;
                if (reimport)
                {
                    // Candidates share the new document's target language and belong to a
                    // multi-doc group named in one of the task's reimport matches.
                    List<ServerProjectTranslationDocInfo2> matchingDocs = (from doc in projectDocument.ServerProjectDetailedInfo.Documents
                                                                           where doc.TargetLangCode == di.TargetLangCode
                                                                                && importTask.ImportOptions.GetAspect<TranslationDocImportOptions>().MatchesForReimport
                                                                                    .Any(m => m.MultiDocGroupId == doc.DocumentInfo.StaticInfo.MultiDocGroupId)
                                                                      select doc).ToList();
                    // One candidate is used directly. With several, the one named like the import
                    // is chosen; Single throws unless exactly one has that name. With none, no
                    // reimport target is set.
                    if (matchingDocs.Count == 1)
                        reimportDocGuid = matchingDocs[0].DocumentGuid;
                    else if (matchingDocs.Count > 1)
                        reimportDocGuid = matchingDocs.Single(doc => importTask.ImportOptions.DocumentName == doc.Name).DocumentGuid;
                }

                // If the document has some embedded xliff
                if (reimportDocGuid != null)
                {
                    // Compile a list of the already existing documents in the project
                    foreach (var childDoc in projectDocument.ServerProjectDetailedInfo.Documents.GetChildDocuments(projectDocument.ServerProjectDetailedInfo.Documents[(Guid)reimportDocGuid]))
                        possibleOrphans.Add(childDoc);
                }
                // Sent to the server as the document to reimport over; null leaves it unset.
                dc.ImportOptions.ReimportDocument = reimportDocGuid;
            }

        }

		/// <summary>
		/// This class implements the import on the server.
		/// </summary>
		public class InServer : ProjectImportControllerBase, IServerImportController
        {
        	/// <summary>
        	/// Project document supplying the server URL, project GUID and document list for the
        	/// upload and import request.
        	/// </summary>
        	protected ServerProjectDocument projectDocument;
            LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper;

			/// <summary>
			/// Unlike InClient, the base constructor also receives the server URL.
			/// </summary>
			public InServer(ServerProjectDocument projectDocument)
				: base(projectDocument, projectDocument.ServerURLForServerProject)
			{
				this.projectDocument = projectDocument;
				recordVersionHistory = projectDocument.RecordDocumentVersionHistory;
				createPreview = UserSettings.MQLayoutSettings.Instance.HtmlPreviewEnabled;
				importEmbeddedObjects = UserSettings.MQLayoutSettings.Instance.ImportEmbeddedObjects;
				importEmbeddedImages = UserSettings.UserApplicationData.Instance.ImportEmbeddedImages;
				reimportFilterConfigHelper = ServerProjectDocReimportConfigProvider.Create(projectDocument);
				RestrictedToUpdate = projectDocument.IsSubvendorMode;
			}

			/// <summary>
			/// Returning null means no import preprocessor is created for the document.
			/// </summary>
			protected override ImportPreprocessor CreateImportProcessorForDocument(ProjectDocumentBase projectDocumentBase)
			{
				// no import page format on client yet.
				return null;
			}
			/// <summary>
			/// Reimport and listing hooks share the same helpers as InClient, so option and match
			/// finding is identical on both paths.
			/// </summary>
			protected override ReimportOptions getReimportOptions(string sourceFile)
			{
				return ServerImportControllerHelpers.GetReimportOptions(projectDocument, sourceFile, JobInfo);
			}
			protected override Dictionary<string, ReimportOptions> getReimportOptions(string[] sourceFiles, IParentForm ownerForm)
			{
				return ServerImportControllerHelpers.GetReimportOptions(projectDocument, sourceFiles, JobInfo, ownerForm);
			}
			protected override void updateReimportOptions(ImportTask[] importTasks)
			{
				ServerImportControllerHelpers.UpdateReimportOptions(projectDocument, importTasks, JobInfo);
			}
			protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchesForReimport(string sourceFile)
			{
				return ServerImportControllerHelpers.DocumentMatchesForReimport(projectDocument, sourceFile, ReimportMatchHints, reimportFilterConfigHelper);
			}
			protected override IEnumerable<DocumentMatchForReimport> getDocumentMatchForEmbeddedReimport(ImportTask parentImportTask, ImportTask embeddedImportTask)
			{
				return ServerImportControllerHelpers.GetDocumentMatchForEmbeddedReimport(projectDocument, parentImportTask, embeddedImportTask, reimportFilterConfigHelper);
			}

			protected override IEnumerable<DocumentMatchForUpdate> listDocumentsInProject()
			{
				return ServerImportControllerHelpers.ListDocumentsInProject(projectDocument);
			}

			protected override LocalProjectTemplateFilterConfigHelper TemplateFilterConfigHelper
			{
				get
				{
					if (templateFilterConfigHelper == null)
					{
						templateFilterConfigHelper = ServerImportControllerHelpers.GetTemplateFilterConfigHelper(projectDocument, SourceFiles);
					}
					return templateFilterConfigHelper;
				}
			}

			/// <summary>
			/// The server project GUID serves as the project GUID for the base class.
			/// </summary>
			protected override Guid ProjectGuid => projectDocument.ServerProjectGuid;

		    /// <summary>
		    /// Copies each importable source file and its metadata into a temporary folder, zips
		    /// and uploads the folder, asks the server to import, and waits for that server job.
		    /// The server results are then turned into Reports and ImportResultMetas. Cancellation
		    /// is checked after packaging, after zipping and after uploading.
		    /// </summary>
		    public override void DoJob()
            {
            	// Three global steps, matching the three increments after zipping, after uploading
            	// and after the server import.
            	JobInfo.MaxGlobalProgress = 3;

            	// Converter names known to the server decide which monolingual tasks can be
            	// imported. Bilingual tasks skip this check.
            	HashSet<string> converterNames =
            		new HashSet<string>(
            			RemotingObjectFactory.GetServerServerResourceManager(projectDocument.ServerURLForServerProject,
            			                                              RemotingGuiBehavior.DefaultBehavior)
            				.GetKnownConverterNames());
            	// Monolingual tasks whose converter is unknown to the server are only logged here.
            	// The same filter leaves them out of the upload loop, so they are not imported.
            	var ssconfErrors =
            		importTasks.Where(
            			t => t.ImportOptions.BilingualFormat == ImportOptions.BilingualFormats.None
            			     && !converterNames.Contains(t.ImportOptions.ImportConfig.ConverterName)).Select(t=>t.ImportOptions.RelativePath).ToList();
				if(ssconfErrors.Count>0)
				{
					JobInfo.LogWarningLocalized(ExceptionMessageSources.EmptyText, "ServerImportController.UnknownConverter");
					ssconfErrors.ForEach(f => JobInfo.LogWarning(String.Format("    {0}", f)));
				}

				using (TempPathHelper.GetTempFolderForScope(out string tmpFolder))
				{
					JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ManagerServerProjectJob.Steps.Prepare"));
					// Counts the importable tasks twice: the loop advances progress once per
					// processed task, and the zip callback advances it further. For example, 3
					// importable tasks give a maximum of 6.
					JobInfo.MaxProgress = importTasks.Count(
						t => (t.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.None
							  || converterNames.Contains(t.ImportOptions.ImportConfig.ConverterName))) * 2;

					IOHelper.EnsureDirExists(tmpFolder);

					// Collects every target language for each multi-doc group across all tasks,
					// because the server receives only one task per group. For example, a group
					// with a German task and a French task is sent once with both languages.
					Dictionary<Guid, List<string>> multiGroupIdToLanguages = new Dictionary<Guid, List<string>>();
					foreach (var it in importTasks.Where(t => t.MultiDocGroupId != null))
					{
						if (!multiGroupIdToLanguages.ContainsKey(it.MultiDocGroupId.Value))
							multiGroupIdToLanguages[it.MultiDocGroupId.Value] = new List<string>();
						multiGroupIdToLanguages[it.MultiDocGroupId.Value].AddRange(it.ImportOptions.TargetLangCodes);
					}

					// HashSet.Add returns false for a group already seen, so only the first task
					// of each multi-doc group is packaged.
					HashSet<Guid> handledMultiDocIds = new HashSet<Guid>();
					List<DocumentImportParams> convertedImp = new List<DocumentImportParams>();
					foreach (var importTask in importTasks.Where(t => t.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.None
						|| converterNames.Contains(t.ImportOptions.ImportConfig.ConverterName)))
					{
						//only import one per multidoc group
						if (importTask.MultiDocGroupId != null && !handledMultiDocIds.Add(importTask.MultiDocGroupId.Value))
							continue;

						// The new GUID names both the copied source file and its .config metadata
						// file, and FileId carries it so the server can pair them. For example,
						// report.docx becomes "<guid>.docx" plus "<guid>.config".
						var newGuid = Guid.NewGuid();
						File.Copy(importTask.ImportOptions.OriginalPath,
								  Path.Combine(tmpFolder, String.Format("{0}{1}", newGuid, Path.GetExtension(importTask.ImportOptions.OriginalPath))));
						importTask.ImportOptions.SaveImportMetaData(tmpFolder, String.Format("{0}.config", newGuid));

						var importOptions = importTask.ImportOptions.GetAspect<TranslationDocImportOptions>();
						var sourcePathAspect = importTask.ImportOptions.GetAspect<SourceFilePathOverrideAspect>();
						var exPath = importTask.ImportOptions.GetAspect<ExportPathOverrideAspect>();
						var telemetryAspect = DocumentImportTelemetryAspectHelper.GetDocumentImportTelemetryAspect(importTask);

						// Any import action other than add or reimport is sent as an update.
						// DocumentsToReimport is null unless there is at least one match and the
						// first is non-null; otherwise it lists project documents whose group is
						// named in some match and whose target language is named in some match.
						// The stored source path is the override path when one exists, else the
						// original path.
						convertedImp.Add(new DocumentImportParams()
						{
							FileId = newGuid,
							ImportAction =
								importOptions.ImportAction == TranslationDocImportOptions.ImportActions.AddNewDocument
									? DocumentImportParams.Action.AddNewDocument
									: (importOptions.ImportAction ==
										TranslationDocImportOptions.ImportActions.ReimportDocument
										? DocumentImportParams.Action.ReimportDocument 
										: DocumentImportParams.Action.UpdateDocument),
							SourceFilePathToStore =
								sourcePathAspect != null ? sourcePathAspect.ImportPath : importTask.ImportOptions.OriginalPath,
							ExportPathToStore = exPath != null ? exPath.ExportPath : null,
							AddLanguageCodeToExportPath = exPath != null ? exPath.AddLanguageCode : false,
							DocumentsToReimport =
								importOptions.MatchesForReimport != null
									&& importOptions.MatchesForReimport.Count > 0
									&& importOptions.MatchesForReimport.First() != null
									? projectDocument.ServerProjectDetailedInfo.Documents
										.Where(
											d =>
											importOptions.MatchesForReimport.Any(m => m.MultiDocGroupId == d.DocumentInfo.StaticInfo.MultiDocGroupId)
											&&
											importOptions.MatchesForReimport.Any(m => m.TargetLangs.Contains(d.TargetLangCode))
									   )
										.Select(d => d.DocumentGuid).ToArray()
										: null,
							BilingualUpdateOptions = importOptions.DocUpdateOptions,
							CreatePreview = importTask.ImportOptions.CreatePreview,
							ImportEmbeddedImages = importTask.ImportOptions.ImportEmbeddedImages,
							ImportEmbeddedObjects = importTask.ImportOptions.ImportEmbeddedObjects,
							TargetLanguages = importTask.MultiDocGroupId == null
								? importTask.ImportOptions.TargetLangCodes.ToArray()
								: multiGroupIdToLanguages[importTask.MultiDocGroupId.Value].ToArray(),
							TelemetryData = new DocumentImportTelemetryData(telemetryAspect.DefaultFilterName, telemetryAspect.FileExtensionOverride)
						});

						// One progress step per packaged task.
						JobInfo.CurrentProgress++;
					}
					// Returning here skips zipping, upload and the server call; nothing has been
					// sent to the server yet.
					if (JobInfo.IsCancelled)
						return;

					// The attachment GUID names the zip file and is the id under which the upload
					// is later referenced in the import request.
					Guid attachmentId = Guid.NewGuid();
					string tmpFile = Path.Combine(tmpFolder, attachmentId.ToString());
					// this then needs to be packaged to a zip file
					ZipHelper.ZipFolderContent(tmpFolder, tmpFile,
						delegate { JobInfo.CurrentProgress++; });

					// Global step one of three: packaging done.
					JobInfo.CurrentGlobalProgress++;
					if (JobInfo.IsCancelled)
						return;

					// upload the file to the server
					JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("ManagerServerProjectJob.Steps.Upload"));
					// The zip is uploaded under the attachment id, with progress reported through
					// JobInfo.
					ClientUploaderDownloader.UploadFile(projectDocument.ServerURLForServerProject, attachmentId, tmpFile, JobInfo, false);

					// Global step two of three: upload done.
					JobInfo.CurrentGlobalProgress++;
					if (JobInfo.IsCancelled)
						return;

					// then call import
					IServerProjectManager projectManager = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.DefaultBehavior);
					// The request names the uploaded attachment and carries the converted import
					// parameters and the version-history setting from the constructor.
					Guid requestId = projectManager.BeginImportDocuments(new DocumentImportRequest(projectDocument.ServerProjectGuid,
							attachmentId, convertedImp.ToArray(), recordVersionHistory, true, "client"));

					// and execute as a client job
					DocumentImportResults results = ClientJobExecuterForEmbedded.RegisterServerJobAsFinishableWithoutClient(this, projectDocument.ServerURLForServerProject, requestId, true, false) as DocumentImportResults;

					// Global step three of three: the server job has been handled.
					JobInfo.CurrentGlobalProgress++;

					// Convert results to a format the project can process
					if (results != null)
					{
						// Only results that carry an import report contribute to Reports. If
						// results is null, Reports and ImportResultMetas are left as they were.
						Reports = results.ImportResults.Where(r => r.ImportReport != null).Select(r => r.ImportReport).ToArray();

						// One meta per server result, appended to the forwarded list. Action
						// values map as in the request: anything not add or reimport counts as an
						// update.
						foreach (var result in results.ImportResults)
						{
							ImportResultMetas.Add(new ImportResultMeta()
							{
								SourcePath = result.SourceFile,
								ImportAction = result.Action == DocumentImportParams.Action.AddNewDocument ? ImportResultMeta.ImportActions.AddNewDocument : (result.Action == DocumentImportParams.Action.ReimportDocument ? ImportResultMeta.ImportActions.ReimportDocument : ImportResultMeta.ImportActions.UpdateDocument),
								IsSuccessful = result.Success,
								ImportException = result.Exception,
								LanguageIndependentGroupId = result.LanguageIndependentGroupId,
								MultiDocGroupId = result.MultiDocGroupId,
								TargetLangGuidMapping = result.TargetLangGuidMapping
							});
						}
					}
            	}
			}

			/// <summary>
			/// No segmentation handlers are prepared on the client for this path; it always reports
			/// success.
			/// </summary>
			protected override bool prepareSegmentation(IEnumerable<string> segmentationLangCodes)
            {
                return true;
            }
        }
    }
}
