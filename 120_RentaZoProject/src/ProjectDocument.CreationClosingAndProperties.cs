/*
 * Creates, finishes and tears down a project document, and exposes most of its settings as
 * pass-through properties over the ProjectInfo object. OnNewDocument shows either the plain
 * new-project dialog or the template dialog. On success it makes sure the storage database exists,
 * may import content, and ends in FinalizeProjectCreation, which logs telemetry, attaches the
 * project to the registry and starts the project-level managers. OnCloseDocument undoes this: it
 * disposes storage, unhooks handlers, resets the shared TM, TB and corpus managers, releases
 * resource collections and singletons, then detaches and disconnects. The import methods pause
 * document refresh events while a LocalImportController job runs.
 */
namespace RentaZo.Project
{
    using Bridarix.Utils;
    using Bridarix.Utils.Application;
    using Bridarix.Utils.Delegates;
    using RentaZo.ActivatorGUI;
    using RentaZo.Application;
    using RentaZo.ApplicationFramework;
    using RentaZo.Common;
    using RentaZo.Common.Application;
    using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
    using RentaZo.Common.Interfaces;
    using RentaZo.Common.ResFx;
    using RentaZo.Common.Telemetry;
    using HashHelper = Bridarix.Telemetry.Utils.HashHelper;
    using RentaZo.Common.Telemetry.AppInsights;
    using RentaZo.Controls;
    using RentaZo.Controls.Job;
    using RentaZo.Controls.ResFx;
    using RentaZo.Controls.ServerSelector;
    using RentaZo.CoreStructures;
    using RentaZo.MonolingualReview;
    using RentaZo.Muse.GUI;
    using RentaZo.Networking.Common.ServerProject;
    using RentaZo.Project.ConcordanceUI;
    using RentaZo.Project.Dialogs.ProjectCreateForms;
    using RentaZo.Project.LogicAndData.AppModel;
    using RentaZo.Project.LogicAndData.ContentSource;
    using RentaZo.Project.LogicAndData.HandoffDelivery;
    using RentaZo.Project.Scopes;
    using RentaZo.Project.TabDocuments;
    using RentaZo.Project.Telemetry;
    using RentaZo.Project.TranslationDocImportExport;
    using RentaZo.ReferenceDocuments.Common;
    using RentaZo.ReferenceDocuments.CorpusManager;
    using RentaZo.Security;
    using RentaZo.Termbase;
    using RentaZo.Termbase.Common;
    using RentaZo.Termbase.GUI;
    using RentaZo.Termbase.GUI.TBAddin;
    using RentaZo.TranslationEnvironment.GrammarChecker;
    using RentaZo.TranslationEnvironment.MT;
    using RentaZo.TranslationEnvironment.MT.Common;
    using RentaZo.TranslationEnvironment.MT.GUI;
    using RentaZo.TranslationEnvironment.TMPlugin;
    using RentaZo.TranslationEnvironment.WebSearch;
    using RentaZo.TranslationMemory;
    using RentaZo.TranslationMemory.Common;
    using RentaZo.Translation;
    using RentaZo.Translation.Storage;
    using Microsoft.Extensions.DependencyInjection;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public partial class ProjectDocument : ProjectDocumentBase, IRentaZoProject, IProject, IProjectDiscussionContext, IAddTermSource, IProjectDocument, ProjectInfoWithInternalID, IProjectInfo, IHandoffImportProjectContext
    {
        /// <summary>
        /// Backing field for the CustomCodeExecutionManager property, which creates it on first
        /// access and then reuses it for the life of the document.
        /// </summary>
        private CustomCodeExecutionManager customCodeExecutionManager;

        /// <summary>
        /// Returns true only when a project was actually created. A false return means the dialog
        /// was cancelled or creation failed, after any partly built project has been closed and its
        /// directory removed.
        /// </summary>
        public override bool OnNewDocument(string name)
        {
            ProjectDocumentOpenEnvironment documentEnvironment = base.DocumentEnvironment as ProjectDocumentOpenEnvironment;
            // With no open environment, both flags fall back to their defaults: a plain project
            // and no automatic import.
            bool createFromTemplate = (documentEnvironment != null) && documentEnvironment.CreateFromTemplate;
            string[] filesToImportAutomatically = (documentEnvironment != null) ? documentEnvironment.FilesToImportAutomatically : null;
            // Points the user's default document folder at the folder of the first file passed in,
            // so later file dialogs open there.
            if ((filesToImportAutomatically != null) && (filesToImportAutomatically.Length != 0))
            {
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(filesToImportAutomatically[0]);
            }
            if (!createFromTemplate)
            {
                using (NewProjectForm form = new NewProjectForm())
                {
                    // If Initialize fails, the dialog is never shown and the code takes the cancel
                    // path below, the same as if the user had cancelled.
                    bool initialized = form.Initialize(this, filesToImportAutomatically);
                    if (base.parentForm != null)
                    {
                        base.parentForm.SetAsOwner(form);
                    }
                    if (initialized && (form.ShowDialog() == DialogResult.OK))
                    {
                        this.finalizedPlainProjectCreation = true;
                        // The dialog may leave no inheritance result. Only a result that reports
                        // an MT settings warning produces the unsupported-languages message.
                        if ((form.GlobalSettingsInheritancenResult != null) && form.GlobalSettingsInheritancenResult.IsAnyMTSettingsWarning)
                        {
                            UnsupportedLanguagesDialog.ShowWarning(form.GlobalSettingsInheritancenResult.GetMTSettingsWarningMessage());
                        }
                    }
                    else
                    {
                        // Global settings may already have been inherited into a half-built
                        // project, so its resources are released through the normal close path
                        // before the directory is deleted.
                        if (this.inheritGlobalSettingsCalled)
                        {
                            this.OnCloseDocument();
                        }
                        // Deletes the working directory only when both a directory and a project
                        // name were set and the folder really exists. A dialog cancelled before
                        // these were chosen leaves the disk untouched.
                        if ((!string.IsNullOrEmpty(this.ProjectDirectory) && !string.IsNullOrEmpty(this.ProjectName)) && Directory.Exists(this.projectDirectory))
                        {
                            this.OnCleanup(this.projectDirectory);
                        }
                        // The user left the local dialog to create an online project. The first
                        // recent server that is not the local computer is offered, or null when
                        // every entry is local or the list is empty.
                        if (form.CreateOnlineProjectInstead)
                        {
                            ServerSelectorConfig config = new ServerSelectorConfig(true, true, false, "");
                            IEnumerable<string> source = from s in RecentServerManager.Instance.GetServerList(config)
                                where !Defines.IsMyComputerUrl(s)
                                select s;
                            string serverUrl = source.FirstOrDefault<string>();
                            ((IClientApplication) ClientApplication.Instance).OnNewOnlineProject(serverUrl);
                        }
                        // Both cancel and the online switch end here, so this document is never
                        // finished as a local project.
                        return false;
                    }
                    // Creates the local database in the project directory only when one is not
                    // already attached. This keeps an existing database rather than creating a
                    // second one.
                    if (this.StorageService == null)
                    {
                        this.StorageService = SqlCeStorageService.CreateDatabase(this.ProjectDirectory, this.ProjectGuid, this.GetTranslationDocumentProjectContext());
                    }
                    // A content-source import runs only if the project has a source connection and
                    // the user ticked the initial-import option.
                    if ((this.ProjectInfo.SourceConnectionInfo != null) && form.ImportInitialContentFromContentSource)
                    {
                        ImportFromContentSourceJob.GetChangesFromSource(base.parentForm, this, false);
                    }
                    if (filesToImportAutomatically != null)
                    {
                        // Files handed in when the document was opened are imported after storage
                        // exists, because ImportDocument needs the storage service.
                        this.ImportDocument(base.parentForm, filesToImportAutomatically, false);
                    }
                }
            }
            else
            {
                using (NewProjectFromTemplateForm templateForm = new NewProjectFromTemplateForm(null))
                {
                    // A template chosen before opening is preselected. An empty Guid means no
                    // template was chosen and is ignored.
                    if (((documentEnvironment != null) ? documentEnvironment.FormContext : null) != null)
                    {
                        if (documentEnvironment.FormContext.TemplateGuid != default(Guid))
                        {
                            templateForm.TemplateGuid = documentEnvironment.FormContext.TemplateGuid;
                        }
                    }
                    // When files are waiting to be imported, the template dialog shows the
                    // create-without-template link and routes it to npf_CreateWithoutTemplate,
                    // which re-enters this method on the plain path.
                    if (filesToImportAutomatically != null)
                    {
                        templateForm.SetLinkVisibility(true);
                        templateForm.CreateWithoutTemplate += new SimpleDelegate(this.npf_CreateWithoutTemplate);
                    }
                    bool filesInitialized = true;
                    if (filesToImportAutomatically != null)
                    {
                        filesInitialized = templateForm.InitializeFiles(filesToImportAutomatically.ToList<string>());
                    }
                    // If the files cannot be prepared for the template dialog, creation stops
                    // before any dialog is shown.
                    if (!filesInitialized)
                    {
                        return false;
                    }
                    if (templateForm.ShowDialog(base.parentForm) == DialogResult.OK)
                    {
                        GlobalMTSettingsInheritanceResult result;
                        // CreateProjectFromTemplateJob builds the project from the dialog's
                        // parameters. On failure the same cleanup runs as for a cancelled plain
                        // dialog: close the project if settings were inherited, then delete the
                        // directory if it exists.
                        if (!CreateProjectFromTemplateJob.CreateProject(base.parentForm, this, templateForm.CreateProjectParams, templateForm.DocSourceParams, out result))
                        {
                            if (this.inheritGlobalSettingsCalled)
                            {
                                this.OnCloseDocument();
                            }
                            if ((!string.IsNullOrEmpty(this.ProjectDirectory) && !string.IsNullOrEmpty(this.ProjectName)) && Directory.Exists(this.projectDirectory))
                            {
                                this.OnCleanup(this.projectDirectory);
                            }
                            return false;
                        }
                        // result can be null after a successful creation. The null-conditional
                        // check shows the warning only when a result exists and reports an MT
                        // settings problem.
                        if (result?.IsAnyMTSettingsWarning == true)
                        {
                            UnsupportedLanguagesDialog.ShowWarning((result != null) ? result.GetMTSettingsWarningMessage() : null);
                        }
                    }
                    else
                    {
                        // The dialog ended without OK. The outer call reports success only if the
                        // without-template link re-entered this method and that nested call
                        // finished a plain project.
                        if (!this.createWithoutTemplateClicked)
                        {
                            return false;
                        }
                        if (!this.finalizedPlainProjectCreation)
                        {
                            return false;
                        }
                        // The nested plain call has already run FinalizeProjectCreation, so
                        // returning here avoids finishing the project twice.
                        return true;
                    }
                }
            }
            // Saving stays blocked until creation has succeeded, so a project that was cancelled
            // halfway is never written.
            this.blockSaving = false;
            if (this.RDProjectInfos == null)
            {
                // Makes sure the reference corpus list exists before the managers started in
                // FinalizeProjectCreation use it.
                this.RDProjectInfos = new CorpusCollection();
            }
            this.FinalizeProjectCreation(createFromTemplate, false);
            return true;
        }

        /// <summary>
        /// Runs the steps shared by every successful creation path. isClone only affects the
        /// telemetry type, and only when no command-line scope is active.
        /// </summary>
        public void FinalizeProjectCreation(bool fromTemplate, bool isClone = false)
        {
            // Starts from the basic creation type: template or desktop. The checks below may
            // refine it.
            CreateProjectEvent telemEvent = new CreateProjectEvent
            {
                ProjectGuid = this.projectInfo.CoreInfo.ID,
                SourceLanguage = this.projectInfo.CoreInfo.SourceLangCode,
                TargetLanguages = this.projectInfo.CoreInfo.TargetLangCodes.ToArray<string>(),
                Type = fromTemplate ? CreateProjectEvent.ProjectCreationType.CreatedFromTemplate : CreateProjectEvent.ProjectCreationType.CreatedInDesktop,
                IsConnected = this.projectInfo.IsSourceConnected
            };
            // An active command-line scope takes priority over the clone flag. For example,
            // fromTemplate false and isClone true with a scope gives CreatedInDesktopFromCSV.
            // Without a scope the same input gives CreatedByCloneFunction.
            if (CommandLineScope.Current != null)
            {
                telemEvent.Type = fromTemplate ? CreateProjectEvent.ProjectCreationType.CreatedFromTemplateFromCSV : CreateProjectEvent.ProjectCreationType.CreatedInDesktopFromCSV;
            }
            else if (!fromTemplate && isClone)
            {
                telemEvent.Type = CreateProjectEvent.ProjectCreationType.CreatedByCloneFunction;
            }
            IRentazoTelemetryLogger service = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            service.TrackEvent<CreateProjectEvent>(telemEvent);
            // Registers the project in the shared registry. The flag set a few steps later lets
            // OnCloseDocument detach only projects that were attached here.
            ProjectRegisty.Attach(this.RefreshProjectAdminInfoBlock());
            AddTBEntryFormManager.ResetLastOpenDialogType();
            // Starts the TM, TB and corpus managers before the flag is set and web search is
            // started.
            this.initHeavyResourceManagers();
            this.projectRegAttachCalled = true;
            this.InitializeWebSearch();
            this.automatedActionManager.Initialize(this);
            // The template manager and MT telemetry are started only for projects not made from a
            // template; the template job handles its own template setup.
            if (!fromTemplate)
            {
                this.templateManager.Initialize(this, false);
            }
            if (!fromTemplate)
            {
                this.createMTTelemetryMeasurements();
            }
        }

        /// <summary>
        /// Sends one telemetry event for each MT provider in each distinct MT settings resource
        /// used by the project's target languages.
        /// </summary>
        private void createMTTelemetryMeasurements()
        {
            // Several target languages can share one MT settings resource. Recording processed
            // Guids stops it being opened and reported twice. For example, de and fr using the
            // same resource produce its events once.
            HashSet<Guid> alreadyProcessedResources = new HashSet<Guid>();
            foreach (string str in this.TargetLangCodes)
            {
                // Reset for each language, so the finally block closes only the resource opened in
                // this iteration.
                ResourceInfo resourceInfo = null;
                try
                {
                    // Languages without a single assigned MT settings resource are skipped.
                    ResourceRef singleResource = base.MTSettingsResources.GetSingleResource(str);
                    if ((singleResource != null) && !alreadyProcessedResources.Contains(singleResource.Guid))
                    {
                        resourceInfo = ClientResourceManager.Instance.GetResourceInfo(singleResource.Url, "MTSettings", singleResource.Guid, false);
                        if (resourceInfo != null)
                        {
                            // The resource is opened before its data is read. The finally block
                            // closes it whether the steps after this succeed or throw.
                            ClientResourceManager.Instance.OpenResource(resourceInfo.Url, "MTSettings", singleResource.Guid);
                            MTSettingsData data = (MTSettingsData) ClientResourceManager.Instance.GetData(singleResource.Url, "MTSettings", singleResource.Guid);
                            // Collects the plugin ids of all configured MT settings. Each id
                            // becomes one event, and the list also feeds the adaptive plugin
                            // lookup.
                            List<string> enabledProviders = data.MTSettings.Select<MTSettingsData.MTSetting, string>(delegate (MTSettingsData.MTSetting setting) {
                                return setting.PluginId;
                            }).ToList<string>();
                            enabledProviders.ForEach(delegate (string provider) {
                                IRentazoTelemetryLogger telemetryLogger = this.telemetryLogger;
                                // If the telemetry logger field is null, no events are sent, but
                                // the resource is still marked as processed.
                                if (telemetryLogger != null)
                                {
                                    // Resource and project Guids are sent only as hashes.
                                    // ProjectIsLocal is always sent as true here.
                                    telemetryLogger.TrackEvent<AddMachineTranslationSettingsEvent>(new AddMachineTranslationSettingsEvent {
                                        ProjectIsLocal = true.ToString(),
                                        MachineTranslationSettingsIsLocal = resourceInfo.IsLocal().ToString(),
                                        PluginId = provider,
                                        ResourceIdHash = HashHelper.ComputeHash(resourceInfo.Guid, false),
                                        PreTranslationPluginId = data.PreTranslationPluginId,
                                        LookupMode = convertLookupLevel(data.LookupMode),
                                        MatchPatchPluginId = data.MatchPatchPluginId,
                                        AdaptivePluginId = enabledProviders.FirstOrDefault<string>(delegate (string pluginId) {
                                            // AdaptivePluginId is set only when the adaptive
                                            // plugin is one of the configured providers; otherwise
                                            // it is null.
                                            return pluginId == data.AdaptiveMTPluginId;
                                        }),
                                        ProjectIdHash = HashHelper.ComputeHash(this.ProjectGuid, false)
                                    });
                                }
                            });
                            // The Guid is marked only after its events are sent. If an exception
                            // is thrown before this, the resource is not marked.
                            alreadyProcessedResources.Add(singleResource.Guid);
                        }
                    }
                }
                finally
                {
                    // resourceInfo is set as soon as lookup succeeds, so the resource is closed
                    // even if OpenResource or reading its data throws.
                    if (resourceInfo != null)
                    {
                        ClientResourceManager.Instance.CloseResource(resourceInfo.Url, resourceInfo.Guid);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the lookup level into the text value sent with MT telemetry.
        /// </summary>
        private static string convertLookupLevel(LookupLevels level)
        {
            switch (level)
            {
                case LookupLevels.Never:
                    return "never";

                case LookupLevels.OnNoExactTMMatch:
                    return "onNoExactTMMatch";

                case LookupLevels.OnNoGoodTMMatch:
                    return "onNoGoodTMMatch";

                case LookupLevels.Always:
                    return "always";
            }
            // Any other value throws. Inside createMTTelemetryMeasurements the exception leaves
            // the per-provider loop, and the finally block still closes the resource.
            throw new ArgumentOutOfRangeException("level");
        }

        /// <summary>
        /// Handles the create-without-template link in the template dialog. It switches the
        /// environment to a plain project and runs OnNewDocument again, nested inside the
        /// still-open template dialog.
        /// </summary>
        private void npf_CreateWithoutTemplate()
        {
            ((ProjectDocumentOpenEnvironment) base.DocumentEnvironment).CreateFromTemplate = false;
            // Set before the nested call, so that after the template dialog closes, the outer
            // OnNewDocument knows the user chose this route.
            this.createWithoutTemplateClicked = true;
            this.OnNewDocument("");
        }

        /// <summary>
        /// Releases everything the open project holds, in a set order. Storage is disposed first,
        /// then UI handlers, then the heavy managers, light resources, environment singletons,
        /// registry entry, server session and licence.
        /// </summary>
        public override void OnCloseDocument()
        {
            if (this.StorageService != null)
            {
                this.StorageService.Dispose();
            }
            // Unsubscribes status strip handlers so the controls no longer call back into this
            // closed document.
            this.statusStripItemProgress.MouseDown -= new MouseEventHandler(this.statusStripItemProgress_MouseDown);
            this.statusStripItemSelectedSize.MouseDown -= new MouseEventHandler(this.statusStripItemSelectedSize_MouseDown);
            this.statusStripItemServerProjectConnectStatus.Click -= new EventHandler(this.statusStripItemServerProjectConnectStatus_Click);
            this.RemoveEventHandlers();
            this.uninitHeavyResourceManagers();
            this.uninitLightResourceManagers();
            this.uninitProjectEnvironment();
            // Detaches only if FinalizeProjectCreation attached the project. A project cancelled
            // before that point was never registered.
            if (this.projectRegAttachCalled)
            {
                ProjectRegisty.Detach(this.ProjectInfo.CoreInfo.ID);
            }
            this.uninitServerConnections();
            this.uninitLocalCopy();
            // Updates the cache of local resources used by projects from this project's info after
            // everything else has been released.
            LocalResourceUsedInProjectCache.Instance.UpdateResourceInfos(this.ProjectInfo);
            // Forces a full garbage collection and waits for pending finalizers before close
            // returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Shuts down the translation environment and resets the shared services it used: the TM
        /// plugin manager, web search, concordance, mailbox, spelling providers and
        /// spelling/grammar engines.
        /// </summary>
        private void uninitProjectEnvironment()
        {
            this.translationEnvironments.Dispose();
            TMPluginManager.Instance.CleanUp();
            WebSearchManager.Close();
            ConcordanceForm.CloseConcordance();
            RentaZo.Controls.MailBox.MailBox.Instance.RemoveAll();
            ActiveSpellingServices.Instance.DestroyProviders(false);
            RentaZo.Translation.SpellingGrammar.Spelling.SpellCheckingManager.Instance.UnInitializeEngine();
            GCManager.Instance.Cleanup();
            RentaZo.Translation.SpellingGrammar.SpellingGrammarForQAProviderCollection.Instance.Dispose();
        }

        /// <summary>
        /// Only a local copy of an online project has a project licence to return.
        /// </summary>
        private void uninitLocalCopy()
        {
            if (this.IsLocalCopyProject)
            {
                ClientCALManager.Instance.ReturnProjectCALLicenseIfHadAny();
            }
        }

        /// <summary>
        /// Stops the timer that restores the server connection before disconnecting. This keeps the
        /// timer from reconnecting the closing project.
        /// </summary>
        private void uninitServerConnections()
        {
            if (this.restoreServerConnectionTimer.Enabled)
            {
                this.restoreServerConnectionTimer.Stop();
            }
            if (this.ProjectInfo.ServerProjectConnectInfo != null)
            {
                this.disconnectProject();
            }
            // Clears cached server permissions and resets the login and refresh suppression flags,
            // so the next project starts without this project's server state.
            ClientSessionManager.Instance.ClearPermissionCacheOnActiveServers();
            ClientSessionManager.Instance.SurpressLoginWindowUntilCurrentProjectOpen = false;
            RemoteResourceUpdater.SuppressResourceRefresh = false;
        }

        /// <summary>
        /// Closes every resource collection that exists and then disposes the settings managers.
        /// The null-conditional calls allow a project closed before these were created.
        /// </summary>
        private void uninitLightResourceManagers()
        {
            base.SegmentationRuleResources?.CloseAllResources();
            base.VeldeViklationRuleResources?.CloseAllResources();
            base.NonTranslatableRuleResources?.CloseAllResources();
            base.IgnoreListsResources?.CloseAllResources();
            base.AutoCorrectResources?.CloseAllResources();
            base.WebSearchResources?.CloseAllResources();
            base.ExportPathRuleResources?.CloseAllResources();
            base.QAConfigResources?.CloseAllResources();
            base.MTSettingsResources?.CloseAllResources();
            base.LQAModelResources?.CloseAllResources();
            base.FontSubstitutionResources?.CloseAllResources();
            base.TMSettingsResources?.CloseAllResources();
            base.CorpusSettingsResources?.CloseAllResources();
            // The managers are disposed but not set to null. These properties should not be used
            // again after close.
            if ((this.TMSettingsManager != null))
            {
                this.TMSettingsManager.Dispose();
            }
            if ((this.CorpusSettingsManager != null))
            {
                this.CorpusSettingsManager.Dispose();
            }
            if ((base.ExportPathRulesManager != null))
            {
                base.ExportPathRulesManager.Dispose();
            }
            if ((base.FontSubstitutionSettingsManager != null))
            {
                base.FontSubstitutionSettingsManager.Dispose();
            }
        }

        /// <summary>
        /// Resets the shared TM and TB managers to empty project lists and default parameters and
        /// removes this document's change handlers. The next project therefore does not inherit
        /// this one's resources.
        /// </summary>
        private void uninitHeavyResourceManagers()
        {
            ProjectTMManager.Instance.SetProjectInfos(new TMProjectInfoCollection());
            ProjectTMManager.Instance.ProjectInfoListChanged -= new EventHandler(this.TranslationMemoryManager_ProjectInfoListChanged);
            ProjectTMManager.Instance.SetProjectParams(null, new TMEntryInfo(), null, false);
            ProjectTBManager.Instance.SetProjectInfos(new TBProjectInfoCollection(), false, null);
            ProjectTBManager.Instance.ProjectInfoListChanged -= new EventHandler<ProjectInfoListChangedArgs>(this.TermbaseManager_ProjectInfoListChanged);
            // The TB reset still passes this project's target languages, so ProjectInfo must still
            // be set at this point.
            ProjectTBManager.Instance.SetProjectParams(null, new TBEntryInfo(), false, false, this.ProjectInfo.CoreInfo.TargetLangCodes);
            ProjectTBManager.Instance.CloseAllTEXTTB();
            ProjectCorpusManager.Instance.ProjectDisconnected();
            // The monolingual review corpus manager and the project manager held in
            // museProjectManager may never have been created; the null checks allow that.
            this._monoLingReviewCorpusManager?.Dispose();
            TaasProjectLevelManager.Instance.SetSettings(ProjectLevelTaasSettings.CreateDefault());
            this.museProjectManager?.Dispose();
        }

        /// <summary>
        /// Recursively deletes the project's working directory. Any failure is passed to the
        /// exception handler with a resource message instead of being thrown to the caller.
        /// </summary>
        public override void OnCleanup(string workingDirectory)
        {
            try
            {
                if (Directory.Exists(workingDirectory))
                {
                    Directory.Delete(workingDirectory, true);
                }
            }
            catch (Exception innerException)
            {
                string message = RentaZoResourceManager.Instance.GetString("Project.ProjectDocument.OnCleanup.message");
                RentazoAppException appException = new RentazoAppException(message, innerException);
                ExceptionHandler.Instance.ProcessException(appException, true);
            }
        }

        /// <summary>
        /// Always returns the localized project-home caption. The setter ignores assigned values.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("ProjectHome.Caption");
            }
            set
            {
            }
        }

        /// <summary>
        /// Setting a new ProjectInfo moves the TranslationInfos change handler from the old info to
        /// the new one. The new value must not be null, because its collection is subscribed to at
        /// once.
        /// </summary>
        public ProjectInfo ProjectInfo
        {
            get
            {
                return this.projectInfo;
            }
            set
            {
                if (this.projectInfo != null)
                {
                    this.ProjectInfo.TranslationInfos.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.TranslationInfos_CollectionChanged);
                }
                this.projectInfo = value;
                this.ProjectInfo.TranslationInfos.CollectionChanged += new NotifyCollectionChangedEventHandler(this.TranslationInfos_CollectionChanged);
            }
        }

        /// <summary>
        /// Direct references into ProjectInfo, so changes made through them change the project's
        /// own collections.
        /// </summary>
        public ProjectTranslationDocumentInfoCollection TranslationInfos
        {
            get
            {
                return this.ProjectInfo.TranslationInfos;
            }
        }

        public ProjectTranslationDocumentInfoCollection ViewInfos
        {
            get
            {
                return this.ProjectInfo.ViewInfos;
            }
        }

        public ProjectTranslationDocumentInfoCollection DeletedTranslationInfos
        {
            get
            {
                return this.ProjectInfo.DeletedTranslationInfos;
            }
        }

        /// <summary>
        /// Looks up translation documents first, then views. This assumes the collection indexer
        /// returns null for an unknown Guid. If neither has the Guid, InvalidOperationException is
        /// thrown instead of returning null.
        /// </summary>
        public ProjectTranslationDocumentInfo GetTranslationDocumentOrViewInfo(Guid documentGuid)
        {
            ProjectTranslationDocumentInfo info = this.TranslationInfos[documentGuid];
            if (info != null)
            {
                return info;
            }
            info = this.ViewInfos[documentGuid];
            if (info != null)
            {
                return info;
            }
            throw new InvalidOperationException("Cannot find the document.");
        }

        /// <summary>
        /// Also resolves division Guids. Document and view Guids are checked before any division,
        /// and divisions are searched only in translation documents that have assigned divisions.
        /// </summary>
        public IDocumentInfo GetTranslationDocumentOrViewOrDivisionInfo(Guid documentGuid)
        {
            ProjectTranslationDocumentInfo info = this.TranslationInfos[documentGuid];
            if (info != null)
            {
                return info;
            }
            info = this.ViewInfos[documentGuid];
            if (info != null)
            {
                return info;
            }
            foreach (ProjectTranslationDocumentInfo documentInfo in from d in this.TranslationInfos
                where d.HasAssignedDivisions
                select d)
            {
                // Takes the first division of this document whose Guid matches and wraps it with
                // its parent document, so scope operations get both.
                DocDivisionInfo divisionInfo = documentInfo.AssignedDivisions.FirstOrDefault<DocDivisionInfo>(delegate (DocDivisionInfo d) {
                    return d.DivisionGuid == documentGuid;
                });
                if (divisionInfo != null)
                {
                    return new DivisionForScopeOperations(documentInfo, divisionInfo);
                }
            }
            throw new InvalidOperationException("Cannot find the document.");
        }

        public TMProjectInfoCollection TMProjectInfos
        {
            get
            {
                return this.ProjectInfo.TMProjectInfos;
            }
            set
            {
                this.ProjectInfo.TMProjectInfos = value;
            }
        }

        public TBProjectInfoCollection TBProjectInfos
        {
            get
            {
                return this.ProjectInfo.TBProjectInfos;
            }
            set
            {
                this.ProjectInfo.TBProjectInfos = value;
            }
        }

        /// <summary>
        /// The getter returns a new collection of cloned corpus entries, so callers can edit it
        /// without changing the project. The setter stores the given collection directly, without
        /// cloning.
        /// </summary>
        public CorpusCollection RDCompactProjectInfos
        {
            get
            {
                // Gets a new collection with a copy of each corpus entry. For example, a project
                // with two corpora returns two clones, and editing either one leaves ProjectInfo
                // unchanged.
                CorpusCollection infos = new CorpusCollection();
                foreach (CorpusInfo info in this.ProjectInfo.RDProjectInfos.CorpusList)
                {
                    infos.CorpusList.Add(info.Clone());
                }
                return infos;
            }
            set
            {
                this.ProjectInfo.RDProjectInfos = value;
            }
        }

        /// <summary>
        /// XmlSerializer skips this property. The same corpus data is still reachable through
        /// RDCompactProjectInfos, which has no such attribute.
        /// </summary>
        [XmlIgnore]
        public CorpusCollection RDProjectInfos
        {
            get
            {
                return this.ProjectInfo.RDProjectInfos;
            }
            set
            {
                this.ProjectInfo.RDProjectInfos = value;
            }
        }

        [XmlIgnore]
        public ProjectMuseCollection MuseInfos
        {
            get
            {
                return this.ProjectInfo.MuseProjectInfos;
            }
            set
            {
                this.ProjectInfo.MuseProjectInfos = value;
            }
        }

        public TMEntryMetadata TMMetaDefaultProps
        {
            get
            {
                return this.ProjectInfo.TMMetaDefaultValues;
            }
        }

        /// <summary>
        /// Stored in ProjectInfo. RoleForConfirm and RoleForLocalProject both derive their values
        /// from it and recognise only 3000, 3200 and 5000.
        /// </summary>
        public ushort StatusForConfirm
        {
            get
            {
                return this.ProjectInfo.StatusForConfirm;
            }
            set
            {
                this.ProjectInfo.StatusForConfirm = value;
            }
        }

        /// <summary>
        /// Maps the stored confirm status to a role and back. For example, setting Reviewer1 stores
        /// 3200, and reading it back returns Reviewer1.
        /// </summary>
        public Roles RoleForConfirm
        {
            get
            {
                switch (this.StatusForConfirm)
                {
                    case 3000:
                        return Roles.Translator;

                    case 3200:
                        return Roles.Reviewer1;

                    case 5000:
                        return Roles.Manager;
                }
                // Any other stored status is passed to Veri.Fy with a message, and the getter then
                // falls back to Roles.Nobody.
                Veri.Fy(false, string.Format("Invalid status for confirm: {0}", this.StatusForConfirm));
                return Roles.Nobody;
            }
            set
            {
                // Setting a role other than Translator, Reviewer1 or Manager leaves the stored
                // status unchanged.
                switch (value)
                {
                    case Roles.Translator:
                        this.StatusForConfirm = 3000;
                        return;

                    case Roles.Reviewer1:
                        this.StatusForConfirm = 3200;
                        return;

                    case Roles.Manager:
                        this.StatusForConfirm = 5000;
                        return;
                }
            }
        }

        /// <summary>
        /// Converts the confirm status into the role value for a local project: 3000 gives 1000,
        /// 3200 gives 2000 and 5000 gives 3000. Any other status throws NotSupportedException.
        /// </summary>
        public ushort RoleForLocalProject
        {
            get
            {
                ushort num;
                switch (this.StatusForConfirm)
                {
                    case 3000:
                        num = 1000;
                        break;

                    case 3200:
                        num = 2000;
                        break;

                    case 5000:
                        num = 3000;
                        break;

                    default:
                        throw new NotSupportedException();
                }
                return num;
            }
        }

        /// <summary>
        /// Each strict-matching setter stores the flag and then refreshes the parameters of the one
        /// manager it affects: TB here, the corpus manager for live docs, TM for the TM flag.
        /// </summary>
        public override bool StrictSubLangMatching
        {
            get
            {
                return this.ProjectInfo.CoreInfo.StrictSubLangMatching;
            }
            set
            {
                this.ProjectInfo.CoreInfo.StrictSubLangMatching = value;
                this.updateTBProjectParams();
            }
        }

        public override bool StrictSubLangMatchingLiveDocs
        {
            get
            {
                return this.ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs;
            }
            set
            {
                this.ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs = value;
                this.updateCorpusProjectParams();
            }
        }

        public override bool StrictSubLangMatchingTM
        {
            get
            {
                return this.ProjectInfo.CoreInfo.StrictSubLangMatchingTM;
            }
            set
            {
                this.ProjectInfo.CoreInfo.StrictSubLangMatchingTM = value;
                this.updateTMProjectParams();
            }
        }

        public override bool OmitHitsWithNoTargetTerm
        {
            get
            {
                return this.ProjectInfo.CoreInfo.OmitHitsWithNoTargetTerm;
            }
            set
            {
                this.ProjectInfo.CoreInfo.OmitHitsWithNoTargetTerm = value;
                this.updateTBProjectParams();
            }
        }

        /// <summary>
        /// Unlike the matching flags, this setter only stores the value and refreshes no manager
        /// parameters.
        /// </summary>
        public override bool RecordDocumentVersionHistory
        {
            get
            {
                return this.ProjectInfo.CoreInfo.RecordDocumentVersionHistory;
            }
            set
            {
                this.ProjectInfo.CoreInfo.RecordDocumentVersionHistory = value;
            }
        }

        /// <summary>
        /// Always false unless this is a local copy of an online project. The short-circuit means
        /// ServerProjectConnectInfo is read only in that case.
        /// </summary>
        public bool UserIsPMInOnlineProject
        {
            get
            {
                return (this.IsLocalCopyProject && ServerProjectRoleHelper.IsProjectManager(this.ProjectInfo.ServerProjectConnectInfo.UserRolesInOnlineProject));
            }
        }

        public bool UserTerminologistInOnlineProject
        {
            get
            {
                return (this.IsLocalCopyProject && ServerProjectRoleHelper.IsTerminologist(this.ProjectInfo.ServerProjectConnectInfo.UserRolesInOnlineProject));
            }
        }

        /// <summary>
        /// Ignored for projects that are not local copies. If the roles show the user is no longer
        /// in the project, the stored roles are reset to the default value instead of being kept.
        /// </summary>
        public void UpdateUserRolesInOnlineProject(ServerProjectRoles projectRoles)
        {
            if (!this.IsLocalCopyProject)
            {
                return;
            }
            if (!ServerProjectRoleHelper.IsInProject(projectRoles))
            {
                this.ProjectInfo.ServerProjectConnectInfo.UserRolesInOnlineProject = default(ServerProjectRoles);
                return;
            }
            this.ProjectInfo.ServerProjectConnectInfo.UserRolesInOnlineProject = projectRoles;
        }

        public HandoffInfo HandoffInfo
        {
            get
            {
                return this.handoffInfo;
            }
        }

        internal RentaZo.TEX.TermExtractionSessionsManager TEXSessionManager
        {
            get
            {
                return this.texSessionManager;
            }
        }

        internal RentaZo.MonolingualReview.ProjectMRCorpusManager MonoLingReviewCorpusManager
        {
            get
            {
                return this._monoLingReviewCorpusManager;
            }
        }

        internal MonolingualReviewSessionsManager MonoLingReviewSessionsManager
        {
            get
            {
                return this._monoLingReviewSessionsManager;
            }
        }

        public ProjectMuseManager MuseProjectManager
        {
            get
            {
                return this.museProjectManager;
            }
        }

        public ClientAutomatedActionManager AutomatedActionManager
        {
            get
            {
                return this.automatedActionManager;
            }
        }

        public ProjectTemplateManager TemplateManager
        {
            get
            {
                return this.templateManager;
            }
        }

        /// <summary>
        /// Created on first read with this document as its owner, then the same instance is
        /// returned every time.
        /// </summary>
        internal CustomCodeExecutionManager CustomCodeExecutionManager
        {
            get
            {
                if (this.customCodeExecutionManager == null)
                {
                    this.customCodeExecutionManager = new CustomCodeExecutionManager(this);
                }
                return this.customCodeExecutionManager;
            }
        }

        /// <summary>
        /// Does nothing while the document has no name or when the application has no window
        /// manager. Otherwise it saves through the window manager into the project directory.
        /// </summary>
        public void AutoSave()
        {
            if (this.name != null)
            {
                if (((IAppModel) ClientApplication.Instance).WindowManager != null)
                {
                    ((IAppModel) ClientApplication.Instance).WindowManager.OnSaveDocument(this, this.ProjectDirectory);
                }
            }
        }

        /// <summary>
        /// Wraps a Windows Forms owner in a parent form and forwards to the IParentForm overload.
        /// </summary>
        internal void ImportDocument(Form owner, string[] sourceFiles = null, bool restrictToUpdate = false)
        {
            this.ImportDocument(RentaZo.Controls.ParentForm.CreateParentForm(owner), sourceFiles, restrictToUpdate);
        }

        /// <summary>
        /// Document refresh events stay suspended while the import runs. The finally block resumes
        /// them even if the import throws.
        /// </summary>
        internal void ImportDocument(IParentForm owner, string[] sourceFiles = null, bool restrictToUpdate = false)
        {
            try
            {
                GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Documents);
                // Creates the local database on first import if the project has none yet.
                if (this.StorageService == null)
                {
                    this.StorageService = SqlCeStorageService.CreateDatabase(this.ProjectDirectory, this.ProjectGuid, this.GetTranslationDocumentProjectContext());
                }
                LocalImportController controller = new LocalImportController(this, null);
                // With no files or an empty array, the controller gets no source files or base
                // path and runs with its own defaults. Otherwise the base path is the folder of
                // the first file.
                if ((sourceFiles != null) && (sourceFiles.Length != 0))
                {
                    controller.SourceFiles = sourceFiles;
                    controller.BasePath = Path.GetDirectoryName(sourceFiles[0]);
                }
                controller.RestrictedToUpdate = restrictToUpdate;
                this.executeImportJob(controller, owner);
            }
            finally
            {
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Documents);
            }
        }

        /// <summary>
        /// Nothing happens if Prepare returns false. Otherwise the job runs behind a progress form,
        /// any import reports are shown, and the translation lists are rebuilt.
        /// </summary>
        private void executeImportJob(LocalImportController adder, IParentForm owner)
        {
            if (adder.Prepare(owner))
            {
                ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(adder, owner, false, false);
                if (adder.Reports != null)
                {
                    // The report dialog returns the documents the user chose to drop, and the
                    // controller removes them after the import.
                    string[] documentsToRemove = ImportReportHandler.ShowImportReport(adder.Reports, owner);
                    adder.RemoveDocuments(documentsToRemove);
                }
                // The document lists are rebuilt only when the project's document control exists.
                if (this.DocumentControl != null)
                {
                    this.DocumentControl.ReInitTranslationLists();
                }
            }
        }

        /// <summary>
        /// Does nothing for a null or empty array. Unlike ImportDocument, it does not create the
        /// storage service, so it relies on one already being attached.
        /// </summary>
        internal void ImportDocuments(string[] fileNames)
        {
            if ((fileNames != null) && (fileNames.Length != 0))
            {
                try
                {
                    GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Documents);
                    LocalImportController controller = new LocalImportController(this, null) {
                        SourceFiles = fileNames,
                        BasePath = Path.GetDirectoryName(fileNames[0])
                    };
                    this.executeImportJob(controller, base.parentForm);
                }
                finally
                {
                    GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Documents);
                }
            }
        }
    }
}
