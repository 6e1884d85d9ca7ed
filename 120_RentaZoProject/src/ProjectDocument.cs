/*
 * Holds the state of an open translation project and the logic that names, looks up and saves its
 * documents. The constructor sets up the status panels, subscribes to the project-level TM,
 * termbase and corpus list-change events, prepares the reconnect timer, resolves the telemetry and
 * progress services from the dependency container, and ends by setting blockSaving. While
 * blockSaving is set, OnSaveDocument returns at once. A full save writes project.mprx and
 * HandoffData.bin next to the given file path, then writes the resource settings into
 * ProjectDirectory, then the package, admin, registry, term extraction and monolingual review
 * data, in that order. A separate list of document Guids records which documents are held by
 * listings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Muse.GUI;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TEX;
using RentaZo.Translation;
using RentaZo.Translation.Progress;
using RentaZo.Translation.Storage;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationMemory;
using RentaZo.MonolingualReview;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project
{
    public partial class ProjectDocument : ProjectDocumentBase, IRentaZoProject, IProject, IProjectDiscussionContext, IAddTermSource, IProjectDocument, ProjectInfoWithInternalID, IProjectInfo, LogicAndData.HandoffDelivery.IHandoffImportProjectContext
    {
        #region consts
        /// <summary>
        /// 180000 ms is three minutes between reconnect attempts; the constructor assigns it to
        /// restoreServerConnectionTimer but does not start the timer.
        /// </summary>
        const int restoreServerConnectionTimerInterval = 180000; // try to restore server connection in every x milliseconds
        const int restoreServerConnectionRetriesMax = 10; // try to restore server connection x times in a row
        #endregion

        private int restoreServerConnectionRetriesCount;

        readonly IRentazoTelemetryLogger telemetryLogger;
        readonly IDocumentProgressCountsService progressCountsService;
        readonly IDocumentProgressCalculator progressCalculator;

        // remember if this is loaded connected to server or cannot reach server if was not connected
        bool connectedToServerProject = false;
        bool isProjectNotFoundOrArchived = false;

        public bool isClosing = false; // closing currently from ClientApplication.OnCloseProject
        internal SqlCeStorageService StorageService;

        /// <summary>
        /// docsBeingListed is a List, not a set, so the same Guid can appear several times, once
        /// for each listing that holds the document.
        /// </summary>
        private readonly DocumentCollection documentsUnderImport = new DocumentCollection();
        private readonly List<Guid> docsBeingListed = new List<Guid>();

        /// <summary>
        /// Written from its callers (SegmentInfoListDocument): while a listing holds a document, closing it
        /// keeps it loaded. One entry per registration, so each listing releases only its own.
        /// </summary>
        public void RegisterForListing(Guid documentGuid)
        {
            // Duplicates are allowed on purpose: if two listings register the same document, the
            // Guid is stored twice and stays present until both have unregistered.
            docsBeingListed.Add(documentGuid);
        }

        public void UnregisterFromListing(Guid documentGuid)
        {
            // List.Remove drops only the first matching entry and does nothing for an unknown
            // Guid. One unregister therefore cancels exactly one registration: after two
            // registrations and one removal, the Guid is still listed.
            docsBeingListed.Remove(documentGuid);
        }
        private System.Windows.Forms.Timer restoreServerConnectionTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// This timer is static, so it is shared by every ProjectDocument instance rather than
        /// owned by one project.
        /// </summary>
        private static System.Windows.Forms.Timer autoSaveTimer;
        private bool inheritGlobalSettingsCalled = false;
        public bool blockSaving = false; // block inner document saving while it is constructed
        public bool blockSavingOverride = false; // overrides the blockSaving variable when True - For some debug testing that involves deliberately crashing RentaZo
        public bool blockTranslationDocInfoUpdate = false;  // block to update the TranslationDocument Info and to Autosave (synch. to server etc.) when the client cannot write the doc. due to permissions
        
        public RentaZo.Translation.LockedRowSpellingErrorAction LockedRowSpellingErrorAction;
        public bool SpellcheckLockedRows = false;
        public bool SpellcheckWrapAround = true;
        public List<string> LanguageIsoCodesInNextScope = null; // Used for limiting the scope of the "Run tool" dialog.

        private bool createWithoutTemplateClicked = false;
        private bool finalizedPlainProjectCreation = false;
        public bool projectRegAttachCalled = false;
        /// <summary>
        /// The caption is read from the resource manager once, when the instance is created, so a
        /// later change of UI culture does not affect it.
        /// </summary>
        private string msgBoxCaption = RentaZoResourceManager.Instance.GetString("CAL.OpenProject.GetProjectCALLicense.Caption");

        private IMTHandler mtHandler;
        private ProjectInfo projectInfo;
        private bool translationDocActive;
        private bool docProgressInitialized;
        private bool docProgressEmpty;
        private RoleProgressInfo docOverallProgress;
        private RoleProgressInfo docTranslatorProgress;
        private RoleProgressInfo docReviewer1Progress;
        private RoleProgressInfo docReviewer2Progress;
        private string projectDirectory;
        private TranslationEnvironmentManager translationEnvironments;
        private LocalProjectResourceManager localProjectResourceManager;
        private Guid? actualUserGuid;

        #region Status Info

        private ToolStripStatusLabel statusStripItemProgress;
        private ToolStripStatusLabel statusStripItemServerProjectConnectStatus;
        private ToolStripStatusLabel statusStripItemSelected;
        private ToolStripStatusLabel statusStripItemSelectedFoldersSize;
        private ToolStripStatusLabel statusStripItemSelectedDocumentsSize;
        private ToolStripStatusLabel statusStripItemSelectedSize;
        private ToolStripStatusLabel statusStripItemSelectedProgressT;
        private ToolStripStatusLabel statusStripItemSelectedProgressR1;
        private ToolStripStatusLabel statusStripItemSelectedProgressR2;

        #region Context menus and their items

        private ContextMenuStrip baseOnContextMenuStrip;
        private ToolStripMenuItem baseOnSegmentsMenuItem;
        private ToolStripMenuItem baseOnWordsMenuItem;
        private ToolStripMenuItem baseOnCharsMenuItem;
        private ContextMenuStrip countTypeContextMenuStrip;
        private ToolStripMenuItem countTypeTotalMenuItem;
        private ToolStripMenuItem countTypeWeightedMenuItem;
        #endregion Context menus and their items

        // images for the statuspanel item warning server icon's
        Image serverConnectConnectedIcon;
        Image serverConnectDisconnectedIcon;

        #endregion Status Info

        private List<ProjectPackageDetails> originalPackageDetails = new List<ProjectPackageDetails>();
        private List<ProjectPackageDetails> artificialPackageDetails = new List<ProjectPackageDetails>();
        private HandoffInfo handoffInfo = new HandoffInfo();
        private TermExtractionSessionsManager texSessionManager = new TermExtractionSessionsManager();
        private ProjectMRCorpusManager _monoLingReviewCorpusManager = new ProjectMRCorpusManager();
		private MonolingualReviewSessionsManager _monoLingReviewSessionsManager = new MonolingualReviewSessionsManager();
        private ClientAutomatedActionManager automatedActionManager = new ClientAutomatedActionManager();
        private ProjectTemplateManager templateManager = new ProjectTemplateManager();
        private ProjectAdminInfoBlock paib = new ProjectAdminInfoBlock();
        public event EventHandler DocumentInfosChanged;

        private RepetitionTable translationDocRepetitionInfo = new RepetitionTable();

        /// <summary>
        /// last time ServerHasWebTransLicense was queried from the server
        /// </summary>
        DateTime lastTimeServerHasWebTransLicenseQueryedFromServer = DateTime.MinValue;
        /// <summary>
        /// Null means the value has not been fetched yet; together with the timestamp field above
        /// it caches the server-side answer.
        /// </summary>
        bool? serverHasWebTransLicense = null; // used to cache SQL server side query

        #region Changes since TMP3-10682

        private Dictionary<string, bool> qTermDiscussionsAreDisabledCache =
            new Dictionary<string, bool>();

        public bool NeedsSynchOnClose
        {
            get;
            private set;
        }

        private ProjectMuseManager museProjectManager;

        #endregion

        public override string SourceLangCode => this.ProjectInfo.CoreInfo.SourceLangCode;

        public int MonoLingReviewSessionCount => MonoLingReviewSessionsManager.SessionCount;

        public bool QuickAddTermWasSuccessful
        {
            get;
            set;
        }

        public bool InheritGlobalSettingsCalled => inheritGlobalSettingsCalled;

        /// <summary>
        /// The source code always comes from CoreInfo; the target half is null when no target
        /// language is selected.
        /// </summary>
        public override LanguagePair CurrentLanguagePair => new LanguagePair( this.ProjectInfo.CoreInfo.SourceLangCode, ( this.CurrentTargetLang == null ) ? null : this.CurrentTargetLang.LangCode );

        public bool NoCurrentTargetLangSelected => this.CurrentTargetLang == null;

        public override List<string> TargetLangCodes => this.ProjectInfo.CoreInfo.TargetLangCodes;

        public IMTHandler MTHandler
        {
            get
            {
                // The handler is created lazily and then cached, so the server project Guid is
                // captured on first access only. Guid.Empty is used when the project has no server
                // connect info.
                if( mtHandler == null )
                    mtHandler = new ProjectMTManager( this.ProjectInfo.ServerProjectConnectInfo?.ServerProjectGuid ?? Guid.Empty );
                return mtHandler;
            }
        }

        protected override void OnCurrentTargetLanguageChanged()
        {
            // The project control may not exist yet, for example during construction, so the
            // notification is forwarded only when one is attached.
            if( DocumentControl != null )
                DocumentControl.OnCurrentTargetLanguageChanged();
        }

        public ProjectDocument()
        {
            setupStatusPanels();
            // A new project starts with the server connection status shown as not relevant, until
            // a server connection is established.
            updateServerConnectStatus(ServerProjectConnectStatus.NotRelevant);

            // ProjectInfo must be assigned before anything reads it, because SourceLangCode,
            // TargetLangCodes and CurrentLanguagePair all dereference ProjectInfo.CoreInfo.
            ProjectInfo = new ProjectInfo();

            // These are singleton events, so the managers keep a reference to this project for as
            // long as the handlers stay subscribed.
            ProjectTMManager.Instance.ProjectInfoListChanged += TranslationMemoryManager_ProjectInfoListChanged;
            ProjectTBManager.Instance.ProjectInfoListChanged += TermbaseManager_ProjectInfoListChanged;
            ProjectCorpusManager.Instance.ProjectInfoListChanged += CorpusManager_ProjectInfoListChanged;

            translationEnvironments = new TranslationEnvironmentManager();

            #region restore server connection initialize

            restoreServerConnectionTimer.Interval = restoreServerConnectionTimerInterval;
            // Only the interval and the Tick handler are set here. Enabling the timer is left to
            // whoever needs reconnection.
            restoreServerConnectionTimer.Tick += new EventHandler(restoreServerConnectionTimer_Tick);

            #endregion restore server connection initialize

            // GetService returns null when a type is not registered, so each of these three fields
            // can be null if the container lacks the registration.
            telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
            progressCountsService = MSDependencyContainer.Instance.ServiceProvider.GetService<IDocumentProgressCountsService>();
            progressCalculator = MSDependencyContainer.Instance.ServiceProvider.GetService<IDocumentProgressCalculator>();

            // Set last, so that no save can run against a half-built project; OnSaveDocument
            // returns without doing anything until this flag is cleared.
            blockSaving = true;
        }

        /// <summary>
        /// This is a hard cast of the base control field. A null control passes through, but a
        /// control of another type throws InvalidCastException.
        /// </summary>
        public ProjectControl DocumentControl => (ProjectControl)base.documentControl;

        /// <summary>
        /// The view list changed.
        /// </summary>
        private void TranslationInfos_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
        {
            // Any add, remove or reset in the translation document list recomputes the relative
            // path base; the sender and the change details are not used.
            RefreshRelativePathBase();
        }

        public string ProjectName => base.Name;

        /// <summary>
        /// Get the project setting block.
        /// </summary>
        public ProjectSettingInfos GetProjectInfoBlock()
        {
            // A fresh settings object is filled from CoreInfo and the project's own properties.
            // ServerURL is always left null here.
            ProjectSettingInfos info = new ProjectSettingInfos();
            info.SourceLangCode = this.ProjectInfo.CoreInfo.SourceLangCode;
            info.StrictSubLangMatchingLiveDocs = this.ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs;
            info.TargetLangCodes = this.ProjectInfo.CoreInfo.TargetLangCodes;
            info.DefDomain = this.Domain;
            info.DefSubject = this.Subject;
            info.DefClientID = this.ClientID;
            info.DefProjectID = this.ProjectID;
            info.DefAuthor = this.CreatedBy;
            info.ProjectName = base.Name;
            info.ProjectId = this.ProjectInfo.CoreInfo.ID;
            info.CurrentTargetLangCode = (this.CurrentTargetLang == null) ? null : this.CurrentTargetLang.LangCode;
            info.ServerURL = null;
            info.SegmentationRuleResources = this.SegmentationRuleResources;

            if (this.ProjectInfo.TaasSettings != null)
            {
                // TaasSettings is cloned, so edits made to the returned block do not change the
                // project's settings; when the project has none, the field keeps the default of
                // ProjectSettingInfos.
                info.TaasSettings = this.ProjectInfo.TaasSettings.Clone();
            }

            return info;
        }

        public void SetClosingState()
        {
            this.isClosing = true;
        }

        public string UniqueDocumentName( Type documentType, string originalName, bool langIndependent )
        {
            // Uses the currently selected target language; when none is selected,
            // CurrentTargetLangCode is passed on as it stands.
            return this.UniqueDocumentName( documentType, originalName, langIndependent, this.CurrentTargetLangCode );
        }

        public string UniqueDocumentName( Type documentType, string originalName, bool langIndependent, string targetLang )
        {
            string candidate = originalName;
            // Names are compared case-insensitively with the invariant culture, so "Doc" and "doc"
            // count as the same name.
            string docNameCandidateLower = candidate.ToLower( System.Globalization.CultureInfo.InvariantCulture );
            int number = 1;

            // Only TranslationDocument is supported; any other type throws before a name is
            // produced.
            if( documentType == typeof( TranslationDocument ) )
            {
                bool wasDuplicate = false;
                foreach( ProjectTranslationDocumentInfo projectViewInfo in this.TranslationInfos )
                {
                    if( projectViewInfo.Name.ToLower( System.Globalization.CultureInfo.InvariantCulture ) == docNameCandidateLower )
                    {
                        // The first check counts a clash only within the same target language,
                        // unless the name is language-independent or no target language is given.
                        if( langIndependent || targetLang == null || projectViewInfo.TargetLangCode == targetLang )
                        {
                            wasDuplicate = true;
                            break;
                        }
                    }
                }
                // The retry loop ignores the language filter and rejects a candidate used in any
                // language. Example: originalName "Doc" with existing "doc" and "Doc1" tries
                // "Doc1", finds it taken, then returns "Doc2". With no clash at all, originalName
                // is returned unchanged.
                while( wasDuplicate == true )
                {
                    // The counter starts at 1 and is appended directly, with no separator, to the
                    // original name rather than to the previous candidate.
                    candidate = String.Format( "{0}{1}", originalName, number++ );
                    docNameCandidateLower = candidate.ToLower( System.Globalization.CultureInfo.InvariantCulture );
                    wasDuplicate = false;
                    foreach( ProjectTranslationDocumentInfo docInfo in this.TranslationInfos )
                    {
                        if( docInfo.Name.ToLower( System.Globalization.CultureInfo.InvariantCulture ) == docNameCandidateLower )
                        {
                            wasDuplicate = true;
                            break;
                        }
                    }
                }
            }
            else
                throw new Exception( "Invalid document type" );
            return candidate;
        }

        /// <summary>
        /// Checks the doc/view collections for existence of a given doc or view name 
        /// in the given target language (or in any language if targetLang parameter is null)
        /// </summary>
        /// <param name="docName">the name of the document to check without the possible .docx / .xlf extension (some extensions still exist in project.prx)</param>
        /// <param name="mylang">the target language to check if you're interested in only one given language</param>
        /// <returns>True if docName exists in the given language or not</returns>
        public bool DoesDocOrViewNameExistInLang( String docName, String mylang )
        {
            // Unlike UniqueDocumentName, this compares names exactly and case-sensitively. A null
            // mylang matches documents of every target language.
            bool result = false;
            foreach( ProjectTranslationDocumentInfo projectViewInfo in this.TranslationInfos )
            {
                if( mylang == null || mylang == projectViewInfo.TargetLangCode )
                {
                    if( projectViewInfo.Name == docName )
                    {
                        result = true; //project.prx files may contain .docx'd names...
                        break;
                    }
                }
            }
            // View infos are scanned even when a translation document already matched; result is
            // never reset to false, so a match in either list makes the method return true.
            foreach( ProjectTranslationDocumentInfo projectViewInfo in this.ViewInfos )
            {
                if( mylang == null || mylang == projectViewInfo.TargetLangCode )
                {
                    if( projectViewInfo.Name == docName )
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public override bool OnSaveDocument( string filePath )
        {
            // All three flags are true: the open and active document state is recorded, the
            // resource settings are saved, and errors are reported instead of thrown.
            this.OnSaveDocument( filePath, true, true, true );

            // Returns true in every case, including when saving was blocked or an error was
            // reported.
            return true;
        }
        public void OnSaveDocument( string filePath, bool saveOpenAndActiveDocInformation, bool saveLightResouceInfo, bool displayException )
        {
            // The check comes before any state is touched, so a blocked save changes neither
            // ProjectInfo nor any file.
            if( blockSaving == true || blockSavingOverride == true )
            { // no saving while project is not fully loaded - saving THREAD has to wait until project is fully initialized
                return;
            }

            // Name, description and product version are copied into CoreInfo just before
            // serialization, so project.mprx always reflects the current values.
            this.ProjectInfo.CoreInfo.Name = base.Name;
            this.ProjectInfo.CoreInfo.Description = base.Description;
            this.ProjectInfo.CoreInfo.Version = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion();
            // When the TaaS manager returns no settings, default settings are stored, so
            // TaasSettings is never saved as null.
            this.ProjectInfo.TaasSettings = RentaZo.Termbase.GUI.TBAddin.TaasProjectLevelManager.Instance.GetSettings() ?? ProjectLevelTaasSettings.CreateDefault();

            this.ProjectInfo.NumOfDocuments = this.TranslationInfos.Count;
            // NumOfDocuments holds the full count while DocumentNames keeps at most the first 16
            // names; with 20 documents the count is 20 and 16 names are stored.
            this.ProjectInfo.DocumentNames = ( from ti in TranslationInfos select ti.Name ).Take( 16 ).ToList();

            if( saveOpenAndActiveDocInformation == true )
            {
                // Only open TranslationDocuments from the window manager are recorded; windows of
                // other document types are skipped.
                List<Guid> openDocGuids = new List<Guid>();
                foreach( Document doc in RentaZo.Application.ClientApplication.Instance.WindowManager.Documents )
                {
                    if( doc is TranslationDocument )
                        openDocGuids.Add( ((TranslationDocument)doc).DocumentGuid );
                }

                this.ProjectInfo.StateInfo.OpenDocumentGuids = openDocGuids.ToArray();
                // Cleared first so that, when the active window is not a translation document, no
                // earlier active Guid is left behind.
                this.ProjectInfo.StateInfo.ActiveDocumentGuid = null;
                Document activeDoc = RentaZo.Application.ClientApplication.Instance.WindowManager.ActiveDocument;
                if( activeDoc != null && activeDoc is TranslationDocument )
                    this.ProjectInfo.StateInfo.ActiveDocumentGuid = ((TranslationDocument)activeDoc).DocumentGuid;

            }

            try
            {
                // project.mprx is written before HandoffData.bin, both in the directory of
                // filePath; if the first write throws, the second is skipped.
                SaveDocumentProjectInfo(ProjectInfo, filePath);

                Bridarix.Utils.SerializationHelper.SerializeBinary( handoffInfo, Path.Combine( Path.GetDirectoryName( filePath ), "HandoffData.bin" ) );
            }
            catch( System.Exception ex )
            {
                // When reporting, the error is wrapped with a message naming the project and the
                // save continues with the steps below. Otherwise the rethrow keeps the original
                // stack and skips every later step.
                if( displayException == true )
                {
                    string message = String.Format( RentaZoResourceManager.Instance.GetString( "Project.ProjectDocument.OnSaveDocument.message1" ), base.Name );
                    System.Exception e = new System.Exception( message, ex );
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException( e, true );
                }
                else
                    throw;
            }

            // save (among others) tm, tb and filter settings for the project (moved here, because it will not needed in every save)
            if ( saveLightResouceInfo )
            {
                // The resource settings go to ProjectDirectory, not to the directory of filePath,
                // and only when saveLightResouceInfo is true.
                this.SegmentationRuleResources.SaveProjectSettings( this.ProjectDirectory );
                this.VeldeViklationRuleResources.SaveProjectSettings( this.ProjectDirectory );
                this.NonTranslatableRuleResources.SaveProjectSettings( this.ProjectDirectory );
                this.IgnoreListsResources.SaveProjectSettings( this.ProjectDirectory );
                this.ExportPathRuleResources.SaveProjectSettings( this.ProjectDirectory );
                this.QAConfigResources.SaveProjectSettings( this.ProjectDirectory );
                this.MTSettingsResources.SaveProjectSettings( this.ProjectDirectory );
                this.TMSettingsResources.SaveProjectSettings( this.ProjectDirectory );
                this.CorpusSettingsResources.SaveProjectSettings( this.ProjectDirectory );
                this.LQAModelResources.SaveProjectSettings( this.ProjectDirectory );
                this.FontSubstitutionResources.SaveProjectSettings( this.ProjectDirectory );
            }

            // Everything from here on runs on every unblocked save, whatever the flags are.
            this.SaveProjectPackageDetails();

            RefreshProjectAdminInfoBlock();

            // Save the project variables
            ProjectRegisty.SaveList();

            // TEX data file save
            texSessionManager.SaveProjectTEXInfo();

            // Monolingual review data save
            this._monoLingReviewSessionsManager.SaveProjectMRInfo();
        }
        /// <summary>
        /// Static, so a ProjectInfo can be written without a project instance; only the directory
        /// of filePath is used and the file name is always project.mprx.
        /// </summary>
        public static void SaveDocumentProjectInfo(ProjectInfo projectInfo, string filePath)
        {
            string projFile = Path.Combine( Path.GetDirectoryName( filePath ), "project.mprx" );
            Bridarix.Utils.SerializationHelper.SerializeXML( projectInfo, projFile );
        }

        /// <summary>
        /// Validate the setting block for termbases.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool ValidateTBFilterInfo( TBProjectInfo info )
        {
            // Termbases with a master server URL are accepted without asking the server.
            if( !String.IsNullOrEmpty( info.GlobalInfo.MasterServerUrl ) )
                return true;

            IServerTermbaseManager manager = RemotingObjectFactory.GetServerTermbaseManager( info.GlobalInfo.Url, RemotingGuiBehavior.Throw );
            bool exists = manager.TBFilterExists( info.FilterGuid );
            // A missing filter is replaced by the termbase's default filter, but the method still
            // returns false, so the caller can tell that the stored filter was not found.
            if( !exists )
                info.FilterGuid = manager.GetDefaultTBFilterGuid( info.Guid );
            return exists;
        }

        /// <summary>
        /// The signature matches a timer Tick handler. It acts only on the active window, skips
        /// ProjectDocuments, and saves only windows that changed since their last save, into the
        /// current project's directory.
        /// </summary>
        private static void TimerEventProcessor( Object myObject,
                                                 EventArgs myEventArgs )
        {
            Document doc = RentaZo.Application.ClientApplication.Instance.WindowManager.ActiveDocument;
            if( doc == null )
                return;
            if( doc is ProjectDocument == false )
            {
                if( doc.UpdatedSinceLastSave )
                {
                    // save content manually: save positions and settings like toolbar layout into project colections now
                    RentaZo.Application.ClientApplication.Instance.WindowManager.OnSaveDocument( doc, RentaZo.Application.ClientApplication.Instance.CurrentProjectDocument.ProjectDirectory );

                }
            }
        }

        public override void OnOpenDocument( object openParam )
        {
            // The single-argument open always passes true as the second argument of the
            // two-argument overload.
            this.OnOpenDocument( openParam, true );
        }

    }
}
