/*
 * Manages a project hosted on a server as an editable client document. On open it builds remoting
 * managers for the server URL, fetches the project's detailed data, loads one registry per kind of
 * light resource, attaches the project to the project registry and creates a temp working folder.
 * UI edits are recorded as changed objects. ApplyChanges maps those objects by runtime type name
 * to change categories, sends only the changed categories in one modification job, then reloads
 * the documents and clears the recorded changes. Data such as history, e-mail history, alerts,
 * handoff info, server users and the parent template is fetched lazily by Ensure methods and
 * dropped by Invalidate methods, so the next read fetches it again. Nearly every member reads
 * ServerProjectDetailedInfo, so OnOpenDocument must run first.
 */
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.Languages;
using RentaZo.Muse.Common;
using RentaZo.Muse.GUI;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Translation;
using RentaZo.Utils.Gui;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.MinorStore;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectOperations;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.EMailNotification;
using RentaZo.Project.ServerProject.OnlineProjectFilesystem;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationMemory.GUI.Import;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using UserHeaderInfo = RentaZo.Networking.Common.ServerProject.UserHeaderInfo;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	public partial class ServerProjectDocument : ProjectDocumentBase
	{
		/// <summary>
		/// Decides what OnCloseDocument does with pending changes: Question asks the user only when
		/// something is changed, AutoApply applies without asking, and SkipApply leaves them
		/// unapplied.
		/// </summary>
		public enum ApplyModeEnum
		{
			Question,
			AutoApply,
			SkipApply
		}

		/// <summary>
		/// Server-side id of the project, taken from the open info in OnOpenDocument and passed to
		/// most ProjectManager calls.
		/// </summary>
		private Guid serverProjectGuid;

		/// <summary>
		/// True only when the session's sub-vendor type is Admin; a SubVendor user is rejected in
		/// OnOpenDocument before this is ever read.
		/// </summary>
		private bool isSubvendorMode;

		/// <summary>
		/// Objects reported through SetChangedFlag. Each object appears once, the count drives
		/// Changed and the apply button, and ApplyChanges reads the runtime type names to decide
		/// which categories to send.
		/// </summary>
		private List<object> changedObjects = new List<object>();

		/// <summary>
		/// Resource type names of light-resource registries whose lists changed since the last
		/// apply. ApplyChanges sets it to null after a success or when no registry changed, and the
		/// list-changed handler creates it again when needed.
		/// </summary>
		private List<string> changedLightResources = new List<string>();

		/// <summary>
		/// Used only by isServerStorageQuotaReached to read storage statistics.
		/// </summary>
		private IServerMainConfigManager serverConfig;

		/// <summary>
		/// Remoting manager for project calls, created in OnOpenDocument with modal GUI behavior.
		/// </summary>
		public IServerProjectManager ProjectManager;

		/// <summary>
		/// Holds all project data fetched from the server together with client-side edits. It is
		/// null until OnOpenDocument runs and is replaced as a whole by
		/// refreshServerProjectDetailedInfo.
		/// </summary>
		public ClientServerProjectDetailedInfo ServerProjectDetailedInfo;

		public ApplyModeEnum ApplyMode;

		/// <summary>
		/// Temp subfolder set on open and deleted recursively on close.
		/// </summary>
		private string projectDirectory;

		/// <summary>
		/// Last handoff-info download task. It is reused while it is still running, so a second
		/// caller waits on the same download instead of starting another.
		/// </summary>
		private Task downloadServerProjectHandoffInfoTask;

		/// <summary>
		/// Every user header on the server, fetched on the first call of EnsureServerUsersAreSet
		/// and reused afterwards.
		/// </summary>
		public List<RentaZo.Common.Security.UserHeaderInfo> ServerUsers;

		/// <summary>
		/// Fetched once by EnsureParentTemplateIsSet, and only when the project names a parent
		/// template.
		/// </summary>
		public ProjectTemplateData ParentTemplate;

		private ServerProject.LqaModelCache lqaModelCache;

		/// <summary>
		/// User guids as last loaded from the server. When users changed, they are handed to the
		/// modification job as the original user list, alongside the edited collection.
		/// </summary>
		private Guid[] originalServerProjectUserGuids = Array.Empty<Guid>();

		/// <summary>
		/// Created on first access of OnlineProjectFilesystemManager.
		/// </summary>
		private ClientProjectFilesystemManager __onlineProjectFilesystemManager;

		/// <summary>
		/// Cached answer of GetAddingUserToProjectGrantTProLicense; null means the server has not
		/// been asked yet.
		/// </summary>
		private bool? __addingUserToProjectGrantTProLicense;



		public Guid ServerProjectGuid => serverProjectGuid;

		public bool IsSubvendorMode => isSubvendorMode;

		/// <summary>
		/// Null-conditional, so this reads null rather than throwing before the detailed info is
		/// loaded.
		/// </summary>
		public ServerProjectInfo ServerProjectInfo => ServerProjectDetailedInfo?.ServerProjectInfo;

		public List<Guid> SelectDocumentIds { get; private set; }

		/// <summary>
		/// True while at least one object is registered as changed.
		/// </summary>
		public bool Changed => changedObjects.Count > 0;

		/// <summary>
		/// An object already in the list is skipped, so repeated edits through the same control
		/// count once. The apply button is enabled only when the document control is a
		/// ServerProjectControl.
		/// </summary>
		public void SetChangedFlag(object o)
		{
			if (changedObjects.Contains(o))
			{
				return;
			}
			changedObjects.Add(o);
			ServerProjectControl serverProjectControl = base.documentControl as ServerProjectControl;
			if (serverProjectControl != null)
			{
				serverProjectControl.SetApplyButtonState(setEnabled: true);
			}
		}

		/// <summary>
		/// Clears every tracked change and disables the apply button. Called after open, after a
		/// successful apply and after new-language resources are loaded.
		/// </summary>
		public void ResetChangedFlag()
		{
			changedObjects.Clear();
			ServerProjectControl serverProjectControl = base.documentControl as ServerProjectControl;
			if (serverProjectControl != null)
			{
				serverProjectControl.SetApplyButtonState(setEnabled: false);
			}
		}

		/// <summary>
		/// Direct cast: it returns null when no control is set and throws InvalidCastException when
		/// the control is of another type.
		/// </summary>
		public ServerProjectControl DocumentControl => (ServerProjectControl)base.documentControl;

		/// <summary>
		/// Always throws; ReInitProjectHeader calls it when the server returns no project header.
		/// </summary>
		public void ThrowServerProjectNotFound()
		{
			throw new UserException(ExceptionMessageSources.DATABASE, "ServerProject.NotFound");
		}

		public override bool IsSDLPackageProject()
		{
			return ServerProjectDetailedInfo.ServerProjectInfo.SDLStudioPackageProject;
		}

		protected override void OnCurrentTargetLanguageChanged()
		{
			DocumentControl?.OnCurrentTargetLanguageChanged();
		}

		/// <summary>
		/// Saving only persists the project registry list. Project data reaches the server through
		/// ApplyChanges, not through save.
		/// </summary>
		public override bool OnSaveDocument(string projectId)
		{
			ProjectRegisty.SaveList();
			return true;
		}

		/// <summary>
		/// The order of steps matters. The remoting managers must exist before
		/// refreshServerProjectDetailedInfo fetches the data, and that data must be loaded before
		/// the name, the resource registries and the registry attachment read it.
		/// </summary>
		public override void OnOpenDocument(object projectOpenInfo)
		{
			ServerProjectOpenInfo serverProjectOpenInfo = (ServerProjectOpenInfo)projectOpenInfo;
			SelectDocumentIds = serverProjectOpenInfo.SelectDocumentIds;
			serverProjectGuid = serverProjectOpenInfo.ProjectId;
			string serverURL = serverProjectOpenInfo.ServerURL;
			ProjectManager = RemotingObjectFactory.GetServerProjectManager(serverURL, RemotingGuiBehavior.Modal);
			serverConfig = RemotingObjectFactory.GetServerMainConfigManager(serverURL);
			ProjectManager.IsDistributed(serverProjectGuid);
			refreshServerProjectDetailedInfo(serverURL);
			base.name = ServerProjectDetailedInfo.ServerProjectInfo.Name;
			// An Admin sub-vendor type turns sub-vendor mode on. A plain SubVendor user gets an
			// exception before any resource, registry or folder setup happens. Every other type
			// leaves the mode off.
			SubVendorType userSubVendorType = ClientSessionManager.Instance.GetServerInfo(serverURL).UserSubVendorType;
			if (userSubVendorType == SubVendorType.Admin)
			{
				isSubvendorMode = true;
			}
			else if (userSubVendorType == SubVendorType.SubVendor)
			{
				throw new ApplicationException("Subvendor user cannot open server project for management");
			}
			// Both controllers are the remote variants bound to this document;
			// RefreshReportController rebuilds the report controller later.
			base.ReportController = ReportsManager.CreateForRemoteProject(this);
			base.VersionController = DocumentVersionController.CreateRemote(this);
			initProjectResourcesOnOpenProject();
			ProjectRegisty.AttachServerProject(ServerProjectDetailedInfo.ServerProjectInfo.Guid);
			// The working folder is a subfolder of the temp path. It is created here if it does
			// not exist yet and is deleted in OnCloseDocument.
			projectDirectory = IOHelper.GetUniqueSubfolder(TempPathHelper.GetTempPathC(), "mqsp");
			if (!Directory.Exists(ProjectDirectory))
			{
				Directory.CreateDirectory(ProjectDirectory);
			}
			// Handoff info is prefetched in the background only when package creation is allowed
			// and the project is distributed. The task is not awaited here;
			// EnsureServerHandoffInformationIsSet waits on it when the info is needed.
			if (ServerProjectInfo.AllowPackageCreation && ServerProjectInfo.IsDistributed)
			{
				downloadServerProjectHandoffInfoAsync();
			}
			// The document starts with an empty change set and a disabled apply button.
			ResetChangedFlag();
		}

		public override bool OnNewDocument(string name)
		{
			return true;
		}

		/// <summary>
		/// Builds a settings object from the detailed info; the target language list is a new list
		/// copied from the project info. Every call creates a new object and subscribes its
		/// settings-changed event, so any edit through it is tracked with that object as the
		/// changed sender.
		/// </summary>
		public ProjectSettingInfos GetProjectInfoBlock()
		{
			ProjectSettingInfos projectSettingInfos = new ProjectSettingInfos();
			projectSettingInfos.SourceLangCode = ServerProjectDetailedInfo.ServerProjectInfo.SourceLangCode;
			projectSettingInfos.StrictSubLangMatchingLiveDocs = ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatchingLiveDocs;
			projectSettingInfos.TargetLangCodes = new List<string>(ServerProjectDetailedInfo.ServerProjectInfo.TargetLangCodes);
			projectSettingInfos.DefDomain = ServerProjectDetailedInfo.Domain;
			projectSettingInfos.DefSubject = ServerProjectDetailedInfo.Subject;
			projectSettingInfos.DefClientID = ServerProjectDetailedInfo.ClientID;
			projectSettingInfos.DefProjectID = ServerProjectDetailedInfo.ProjectID;
			// The author falls back to an empty string when the server has no active login name.
			projectSettingInfos.DefAuthor = (ClientSessionManager.Instance.GetActiveLoginName(ServerProjectDetailedInfo.ServerUrl) ?? string.Empty);
			projectSettingInfos.ProjectName = ServerProjectDetailedInfo.Name;
			projectSettingInfos.ProjectId = ServerProjectDetailedInfo.ServerProjectInfo.Guid;
			projectSettingInfos.CurrentTargetLangCode = CurrentTargetLang?.LangCode;
			projectSettingInfos.ServerURL = ServerProjectDetailedInfo.ServerUrl;
			projectSettingInfos.ProjectTMList = ServerProjectDetailedInfo.ServerProjectTMs;
			projectSettingInfos.ProjectTBList = ServerProjectDetailedInfo.ServerProjectTBs;
			projectSettingInfos.ProjectRDList = ServerProjectDetailedInfo.ServerProjectRDs;
			projectSettingInfos.ProjectMuseList = ServerProjectDetailedInfo.ServerProjectMuses;
			projectSettingInfos.IsSubvendorMode = isSubvendorMode;
			projectSettingInfos.SegmentationRuleResources = SegmentationRuleResources;
			projectSettingInfos.OnProjectSettingsChanged += pinfo_OnProjectSettingsChanged;
			return projectSettingInfos;
		}

		/// <summary>
		/// The object that raised the event becomes the tracked changed object.
		/// </summary>
		private void pinfo_OnProjectSettingsChanged(object sender, EventArgs e)
		{
			SetChangedFlag(sender);
		}

		/// <summary>
		/// Pending changes are applied before the base close and the resource teardown, so the
		/// registries are still open while ApplyChanges reads them. In Question mode the dialog
		/// appears only when Changed is true, and the changes are applied only on Yes.
		/// </summary>
		public override void OnCloseDocument()
		{
			if (ApplyMode == ApplyModeEnum.AutoApply)
			{
				ApplyChanges();
			}
			else if (ApplyMode == ApplyModeEnum.Question && Changed && DialogResult.Yes == MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("ServerDocument.OnlineDocument.ApplyBeforeClose"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
				ApplyChanges();
			}
			base.OnCloseDocument();
			// After the base close, every light-resource registry is closed. MTSettingsResources
			// is the only one that is null-checked.
			SegmentationRuleResources.CloseAllResources();
			VeldeViklationRuleResources.CloseAllResources();
			NonTranslatableRuleResources.CloseAllResources();
			ExportPathRuleResources.CloseAllResources();
			QAConfigResources.CloseAllResources();
			TMSettingsResources.CloseAllResources();
			CorpusSettingsResources.CloseAllResources();
			LQAModelResources.CloseAllResources();
			FontSubstitutionResources.CloseAllResources();
			IgnoreListsResources.CloseAllResources();
			MTSettingsResources?.CloseAllResources();
			((RentaZo.Controls.ResourceInProjectManager<TMSettings>)TMSettingsManager).Dispose();
			((RentaZo.Controls.ResourceInProjectManager<CorpusSettings>)CorpusSettingsManager).Dispose();
			ExportPathRulesManager.Dispose();
			((RentaZo.Controls.ResourceInProjectManager<FontSubstitutionData>)FontSubstitutionSettingsManager).Dispose();
			// The registry detach and the temp-folder removal, done with retries, come last, after
			// every resource is closed.
			DetachServerProjectFromProjectRegisty();
			if (Directory.Exists(ProjectDirectory))
			{
				IOHelper.DeleteDirectoryRetry(ProjectDirectory, recursive: true);
			}
		}

		/// <summary>
		/// Counterpart of the AttachServerProject call made on open.
		/// </summary>
		public void DetachServerProjectFromProjectRegisty()
		{
			ProjectRegisty.DetachServerProject(ServerProjectDetailedInfo.ServerProjectInfo.Guid);
		}

		/// <summary>
		/// Nothing to clean here; the temp folder is removed in OnCloseDocument.
		/// </summary>
		public override void OnCleanup(string workingDirectory)
		{
		}

		/// <summary>
		/// A new pair is built on every read: the source side comes from the server project info
		/// and the target side is the currently selected language.
		/// </summary>
		public override LanguagePair CurrentLanguagePair => new LanguagePair(new Language(ServerProjectDetailedInfo.ServerProjectInfo.SourceLangCode), CurrentTargetLang);

		/// <summary>
		/// Every read returns a new copy, so changing the returned list does not change the
		/// project.
		/// </summary>
		public override List<string> TargetLangCodes => new List<string>(ServerProjectDetailedInfo.ServerProjectInfo.TargetLangCodes);

		public List<Language> TargetLangList => (from a in ServerProjectDetailedInfo.ServerProjectInfo.TargetLangCodes
			select new Language(a)).ToList();

		public override string SourceLangCode => ServerProjectDetailedInfo.ServerProjectInfo.SourceLangCode;

		public Language SourceLang => new Language(ServerProjectDetailedInfo.ServerProjectInfo.SourceLangCode);

		/// <summary>
		/// Reports the current login name on the project's server as the creator. Setting it always
		/// throws.
		/// </summary>
		public override string CreatedBy
		{
			get
			{
				return ClientSessionManager.Instance.GetActiveLoginName(ServerProjectDetailedInfo.ServerUrl);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override string ServerURLForServerProject => ServerProjectDetailedInfo.ServerUrl;

		public override string ProjectDirectory => projectDirectory;

		public override bool RecordDocumentVersionHistory => ServerProjectDetailedInfo.RecordDocumentVersionHistory;

		/// <summary>
		/// These strict-matching properties read and write straight through to the detailed info.
		/// Writing one does not mark the document as changed.
		/// </summary>
		public override bool StrictSubLangMatching
		{
			get
			{
				return ServerProjectDetailedInfo.StrictSubLangMatching;
			}
			set
			{
				ServerProjectDetailedInfo.StrictSubLangMatching = value;
			}
		}

		public override bool StrictSubLangMatchingLiveDocs
		{
			get
			{
				return ServerProjectDetailedInfo.StrictSubLangMatchingLiveDocs;
			}
			set
			{
				ServerProjectDetailedInfo.StrictSubLangMatchingLiveDocs = value;
			}
		}

		public override bool StrictSubLangMatchingTM
		{
			get
			{
				return ServerProjectDetailedInfo.StrictSubLangMatchingTM;
			}
			set
			{
				ServerProjectDetailedInfo.StrictSubLangMatchingTM = value;
			}
		}

		public override bool IsCCConnected => ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected;

		public override bool HasAnyDocument => ServerProjectDetailedInfo.Documents.Count > 0;

		public override string ProjectID => ServerProjectDetailedInfo.ServerProjectInfo.ProjectID;

		public override string ClientID => ServerProjectDetailedInfo.ServerProjectInfo.ClientID;

		public override string Subject => ServerProjectDetailedInfo.ServerProjectInfo.Subject;

		public override string Domain => ServerProjectDetailedInfo.ServerProjectInfo.Domain;

		protected void initProjectResourcesOnOpenProject()
		{
			InitOrReInitProjectResources(null);
		}

		/// <summary>
		/// Builds the registry for one resource type from the server's resource list. When an
		/// existing registry is passed, its change handlers are removed and its resources closed
		/// first, so the old instance stops reporting changes. Then a new registry is loaded,
		/// subscribed to change tracking and stored through the setter callback. Only on
		/// re-initialization is the matching resource page of the control rebuilt.
		/// </summary>
		private void InitOrReInitProjectResourceRegistry(ProjectResourceRegistry projectResourceRegistry, Action<ProjectResourceRegistry> setProjectResourceRegistry, string resourceTypeName, IEnumerable<string> objectsNeedSettings, ProjectResourceRegistry.ResourceRegistryChangedHandler resourceManagerEventHandler = null)
		{
			bool isReInit = projectResourceRegistry != null;
			if (projectResourceRegistry != null)
			{
				projectResourceRegistry.ListChanged -= projectAssignedResourceList_ListChanged;
				if (resourceManagerEventHandler != null)
				{
					projectResourceRegistry.ListChanged -= resourceManagerEventHandler;
				}
				projectResourceRegistry.CloseAllResources();
			}
			List<ResourceListForObject> resourcesList = ServerProjectDetailedInfo.ServerProjectResources.GetAsResourceForObjectList(ServerProjectDetailedInfo.ServerUrl, resourceTypeName);
			List<ResourceRef> unresolvedResourceRefs;
			ProjectResourceRegistry projectResourceRegistry2 = ProjectResourceRegistry.LoadAndOpenResourcesFromList(resourceTypeName, resourcesList, objectsNeedSettings, out unresolvedResourceRefs);
			projectResourceRegistry2.ListChanged += projectAssignedResourceList_ListChanged;
			setProjectResourceRegistry(projectResourceRegistry2);
			if (isReInit)
			{
				DocumentControl.ReInitResourcePage(resourceTypeName);
			}
		}

		/// <summary>
		/// Wraps the error in an application exception with a localized open-failure message and
		/// hands it to the global exception handler as user-friendly.
		/// </summary>
		private static void handleException(Exception ex)
		{
			string message = RentaZoResourceManager.Instance.GetString("Project.ProjectDocument.OnOpenDocument.message1");
			Exception ex2 = new RentazoAppException(message, ex);
			Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex2, userFriendly: true);
		}

		/// <summary>
		/// Loads the light resources for one newly added language, refetching the project's
		/// resource list from the server first. QA settings and segmentation rules use Find
		/// followed by the first entry, so both must exist for the language or this throws.
		/// VeldeVik, MT settings and ignore lists are skipped when the language has none. The final
		/// ResetChangedFlag clears anything these additions marked as changed.
		/// </summary>
		private void reInitLightResourcesOnNewLang(string newLangCode)
		{
			ServerProjectDetailedInfo.ServerProjectResources = new ServerProjectResourceInfoCollection(ProjectManager.ListServerProjectResources(ServerProjectDetailedInfo.ServerProjectInfo.Guid));
			ResourceRef resourceRef = ServerProjectDetailedInfo.ServerProjectResources.GetAsResourceForObjectList(ServerProjectDetailedInfo.ServerUrl, "QASettings").Find((ResourceListForObject x) => x.ObjectId == newLangCode).Resources[0];
			QAConfigResources.AddToProject(resourceRef, newLangCode);
			ResourceRef resourceRef2 = ServerProjectDetailedInfo.ServerProjectResources.GetAsResourceForObjectList(ServerProjectDetailedInfo.ServerUrl, "SegRules").Find((ResourceListForObject x) => x.ObjectId == newLangCode).Resources[0];
			SegmentationRuleResources.AddToProject(resourceRef2, newLangCode);
			DocumentControl.ReInitResourcePage("SegRules");
			List<ResourceRef> list = ServerProjectDetailedInfo.ServerProjectResources.GetAsResourceForObjectList(ServerProjectDetailedInfo.ServerUrl, "VeldeVik").FirstOrDefault((ResourceListForObject x) => x.ObjectId == newLangCode)?.Resources;
			if (list != null)
			{
				foreach (ResourceRef item in list)
				{
					VeldeViklationRuleResources.AddToProject(item, newLangCode);
				}
			}
			ResourceRef resourceRef3 = ServerProjectDetailedInfo.ServerProjectResources.GetAsResourceForObjectList(ServerProjectDetailedInfo.ServerUrl, "MTSettings").FirstOrDefault((ResourceListForObject x) => x.ObjectId == newLangCode)?.Resources.FirstOrDefault();
			if (resourceRef3 != null)
			{
				MTSettingsResources.AddToProject(resourceRef3, newLangCode);
			}
			List<ResourceRef> list2 = ServerProjectDetailedInfo.ServerProjectResources.GetAsResourceForObjectList(ServerProjectDetailedInfo.ServerUrl, "IgnoreLists").FirstOrDefault((ResourceListForObject x) => x.ObjectId == newLangCode)?.Resources;
			if (list2 != null)
			{
				foreach (ResourceRef item2 in list2)
				{
					// Each ignore list is added to the project once for the new language.
					IgnoreListsResources.AddToProject(item2, newLangCode);
				}
			}
			DocumentControl.ReInitResourcePage("IgnoreLists");
			ResetChangedFlag();
		}

		/// <summary>
		/// Returns at once when changes are pending. The server job adds the languages, and the
		/// refresh below is skipped only when the job was cancelled. After that, the TB list is
		/// refetched, and the TM list too when the project has a parent template. The control is
		/// rebuilt, and light resources are loaded for each new language before the language
		/// selector is updated.
		/// </summary>
		public void AddLanguages(ProjectTBCheckResult tbCheckResult, List<string> languages, bool copyDocsFromSourceLang, string sourceLangCode, bool copyViewsFromSourceLang, bool copyTargetSideFromSourceLang)
		{
			if (!WarnUserOfPendingChanges())
			{
				return;
			}
			AddLanguageJob addLanguageJob = new AddLanguageJob(ServerProjectDetailedInfo.ServerProjectInfo.Guid, new ServerProjectAddLanguagesParams(languages, copyDocsFromSourceLang, sourceLangCode, copyTargetSideFromSourceLang, ProjectFileExportPathRule.Rule, tbCheckResult.AutoAddLanguages), ServerProjectDetailedInfo.ServerUrl);
			ClientJobExecuter.ExecuteWithProgressForm(addLanguageJob, base.parentForm, withAbortDialog: false, cursorBusy: false);
			if (addLanguageJob.JobInfo.IsCancelled)
			{
				return;
			}
			using (new CursorChanger(Cursors.WaitCursor))
			{
				// The TM list is refetched only for projects created from a template.
				if (!string.IsNullOrEmpty(ServerProjectInfo.ParentTemplateName))
				{
					ServerProjectDetailedInfo.ServerProjectTMs = new ServerHeavyResourceInfoCollection(ProjectManager.ListServerProjectTMs(serverProjectGuid));
				}
				ServerProjectDetailedInfo.ServerProjectTBs = new ServerHeavyResourceInfoCollection(ProjectManager.ListServerProjectTBs(serverProjectGuid));
				DocumentControl.ReInit();
				DocumentControl.InvalidateOverviewData();
				DocumentControl.InvalidatePeopleData(reActivateUserGrantTPRO: true);
				foreach (string item in languages)
				{
					reInitLightResourcesOnNewLang(item);
				}
				DocumentControl.UpdateCurrentLanguageSelector();
				DocumentControl?.OnProjectLanguagesChanged();
			}
		}

		/// <summary>
		/// Unlike AddLanguages, this runs no pending-changes check and no job. The server call is
		/// direct, and the control is rebuilt afterwards.
		/// </summary>
		public override void RemoveLanguage(string langCode)
		{
			ProjectManager.RemoveLanguage(serverProjectGuid, langCode);
			DocumentControl.ReInit();
			DocumentControl.UpdateCurrentLanguageSelector();
			DocumentControl?.OnProjectLanguagesChanged();
		}

		/// <summary>
		/// Gathers the guids of every project TB and fetches their global infos from the server in
		/// a single call.
		/// </summary>
		public override TBGlobalInfoCollection GetProjectTBInfos()
		{
			List<Guid> list = new List<Guid>();
			foreach (HeavyResourceInfo item in ServerProjectDetailedInfo.ServerProjectTBs)
			{
				list.Add(item.Guid);
			}
			return TBFunctions.ListRemoteTBs(ServerURLForServerProject, list.ToArray()).GlobalInfos;
		}

		/// <summary>
		/// Any registry list change marks that registry as changed and records its resource type
		/// name once. The name list is recreated if an earlier apply set it to null.
		/// </summary>
		private void projectAssignedResourceList_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
		{
			SetChangedFlag(sender);
			if (changedLightResources == null)
			{
				changedLightResources = new List<string>();
			}
			if (!changedLightResources.Contains(sender.ResourceTypeName))
			{
				changedLightResources.Add(sender.ResourceTypeName);
			}
		}

		/// <summary>
		/// Shows a message and returns false when changes are pending; callers stop their operation
		/// in that case.
		/// </summary>
		public bool WarnUserOfPendingChanges()
		{
			if (Changed)
			{
				MessageBox.Show(base.documentControl, RentaZoResourceManager.Instance.GetString("ServerDocument.OnlineDocument.ApplyBeforeOperation"), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}

		/// <summary>
		/// For every document and every role id, compares the current assignment with the one in
		/// the original snapshot. Throws KeyNotFoundException when a current document is missing
		/// from the snapshot.
		/// </summary>
		public bool CheckIfAssignmentsHaveChanged()
		{
			return ServerProjectDetailedInfo.Documents.Any((ServerProjectTranslationDocInfo2 d) => DocumentUserRoles.RoleIds.Any((ushort r) => !ServerProjectDetailedInfo.OriginalDocuments[d.DocumentGuid].Assignments[r].AssignmentEquals(d.Assignments[r])));
		}

		/// <summary>
		/// Returns true only after a successful job that did not remove the user's own
		/// project-manager role. It returns false when the user declines the confirmation, when the
		/// job does not finish successfully, or after such a removal.
		/// </summary>
		public bool ApplyChanges()
		{
			bool tmChanged = false;
			bool tbChanged = false;
			bool rdChanged = false;
			bool museChanged = false;
			bool usersChanged = false;
			bool autoAssignChanged = false;
			bool lightResourcesChanged = false;
			bool tmMetaChanged = false;
			bool notificationSettingsChanged = false;
			bool packageHubSettingsChanged = false;
			bool contentSourceChanged = false;
			// Matching uses the full runtime type name, so a tracked object of any other type, a
			// subclass of a listed type included, sets no flag.
			foreach (object changedObject in changedObjects)
			{
				switch (changedObject.GetType().ToString())
				{
				case "RentaZo.TranslationMemory.GUI.TMResourceControl":
					tmChanged = true;
					break;
				case "RentaZo.Termbase.GUI.TBResourceControl":
					tbChanged = true;
					break;
				case "RentaZo.ReferenceDocuments.GUI.CorpusManipulatorControl":
					rdChanged = true;
					break;
				case "RentaZo.Muse.GUI.MuseResourceControl":
					museChanged = true;
					break;
				case "RentaZo.Networking.Common.ServerProject.ServerProjectUserInfoCollection":
					usersChanged = true;
					break;
				case "RentaZo.Networking.Common.ServerProject.ServerProjectAutoAssignInfoCollection":
					autoAssignChanged = true;
					break;
				case "RentaZo.Common.ResFx.ProjectResourceRegistry":
					lightResourcesChanged = true;
					break;
				case "RentaZo.TranslationMemory.GUI.Import.TMCustomPropertyValuesControl":
					tmMetaChanged = true;
					break;
				case "RentaZo.Networking.Common.EMailNotification.NotificationSettings":
					notificationSettingsChanged = true;
					break;
				case "RentaZo.Networking.Common.PackageHub.ServerPackageOptions":
					packageHubSettingsChanged = true;
					break;
				case "RentaZo.Project.SPContentSourceSettingsControl":
					contentSourceChanged = true;
					break;
				}
			}
			// Set when the user confirms applying a user list that no longer gives them the
			// ProjectManager role; it changes what happens after a successful job.
			bool projectManagerRemoved = false;
			ServerHeavyResourceInfoCollection tmChanges = tmChanged ? ServerProjectDetailedInfo.ServerProjectTMs : null;
			ServerHeavyResourceInfoCollection tbChanges = tbChanged ? ServerProjectDetailedInfo.ServerProjectTBs : null;
			ServerHeavyResourceInfoCollection rdChanges = rdChanged ? ServerProjectDetailedInfo.ServerProjectRDs : null;
			ServerHeavyResourceInfoCollection museChanges = museChanged ? ServerProjectDetailedInfo.ServerProjectMuses : null;
			ServerProjectUserInfoCollection userChanges;
			if (usersChanged)
			{
				// The confirmation appears only when the current user is not a ProjectManager in
				// the edited user list and has no global ManageProject permission. Answering No
				// returns false before anything is sent to the server.
				if (!ServerProjectDetailedInfo.ServerProjectUsers.Any((ServerProjectUserInfo u) => u.UserSid.Guid.Equals(ClientSessionManager.Instance.GetServerInfo(ServerURLForServerProject).UserSid) && (u.ProjectRoles & ServerProjectRoles.ProjectManager) == ServerProjectRoles.ProjectManager) && !((IAuthorizationManager)RemotingObjectFactory.GetSecurityManager(ServerURLForServerProject, RemotingGuiBehavior.Modal)).HasGlobalPermissionOrAdmin(base.ProjectGuid, RentaZo.Security.ServerProjectPCR.Permissions.ManageProject))
				{
					string caption = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.ConfirmRemoveProjectManager.Caption");
					string text = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.ConfirmRemoveProjectManager.Text");
					if (MessageBox.Show(DocumentControl.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						projectManagerRemoved = true;
					}
					else
					{
						return false;
					}
				}
				// The edited collection itself is sent, with the guid list from the last load as
				// the original list.
				userChanges = ServerProjectDetailedInfo.ServerProjectUsers;
			}
			else
			{
				userChanges = null;
			}
			ServerProjectAutoAssignInfoCollection autoAssignChanges = autoAssignChanged ? ServerProjectDetailedInfo.AutoAssignInfo : null;
			ServerProjectResourceInfo[] lightResChanges;
			// When any registry changed, entries from every registry are sent, not only from the
			// changed ones; changedLightResources names the types that changed. With no registry
			// change, that list is set to null so the job receives no type names.
			if (lightResourcesChanged)
			{
				List<ServerProjectResourceInfo> collection = prepareLightResourcesForApply();
				lightResChanges = collection.ToArray();
			}
			else
			{
				changedLightResources = null;
				lightResChanges = null;
			}
			TMEntryMetadata tMMetaChanges = tmMetaChanged ? ServerProjectDetailedInfo.TMDefaultMetaValues : null;
			NotificationSettings notificationSettingsChanges = notificationSettingsChanged ? ServerProjectDetailedInfo.NotificationSettings : null;
			ServerPackageOptions packageHubSettingsChanges = packageHubSettingsChanged ? ServerProjectDetailedInfo.PackageHubSettings : null;
			ServerProjectContentSourceConnectionInfo sourceConnectionChanges = contentSourceChanged ? ServerProjectDetailedInfo.ContentSourceConnectionInfo : null;
			// Each change property is null for an unchanged category. The current documents and
			// their original snapshot are sent on every apply, whatever the flags say.
			ServerProjectModificationJob serverProjectModificationJob = new ServerProjectModificationJob(base.parentForm, ServerProjectDetailedInfo.ServerProjectInfo, ServerProjectDetailedInfo.ServerUrl)
			{
				LightResChanges = lightResChanges,
				LiveDocsChanges = rdChanges,
				MuseChanges = museChanges,
				TBChanges = tbChanges,
				TMChanges = tmChanges,
				TMMetaChanges = tMMetaChanges,
				UserChanges = userChanges,
				OriginalUserList = (userChanges != null ? originalServerProjectUserGuids : null),
				AutoAssignChanges = autoAssignChanges,
				ChangedLightResources = changedLightResources,
				DocumentsAll = ServerProjectDetailedInfo.Documents,
				DocumentsOriginal = ServerProjectDetailedInfo.OriginalDocuments,
				SourceConnectionChanges = sourceConnectionChanges,
				NotificationSettingsChanges = notificationSettingsChanges,
				PackageHubSettingsChanges = packageHubSettingsChanges
			};
			serverProjectModificationJob.ExecuteWithProgressForm();
			// On success, a null or empty list of documents with a new LQA model means no report.
			// Otherwise the model name is looked up from the LQA entry among the sent light
			// resources, and the affected documents are listed to the user.
			if (serverProjectModificationJob.JobInfo.IsFinishedsuccessfully)
			{
				DocumentImportResult modificationResult = (DocumentImportResult)serverProjectModificationJob.Result;
				if (modificationResult != null && modificationResult.DocumentsAttachedNewLQAModel != null && modificationResult.DocumentsAttachedNewLQAModel.Length != 0)
				{
					IEnumerable<ServerProjectTranslationDocInfo2> changedDocs = from d in ServerProjectDetailedInfo.Documents
						where modificationResult.DocumentsAttachedNewLQAModel.Contains(d.DocumentGuid)
						select d;
					ServerProjectResourceInfo serverProjectResourceInfo = lightResChanges.First((ServerProjectResourceInfo x) => x.ResourceTypeName == "LQA");
					ResourceInfo resourceInfo = ClientResourceManager.Instance.GetResourceInfo(ServerProjectDetailedInfo.ServerUrl, "LQA", serverProjectResourceInfo.ResourceGuid);
					showReportToUser(resourceInfo.Name, changedDocs);
				}
				// Any LQA entry among the sent light resources clears the cached LQA model, so the
				// next read of LQAModel loads it again.
				if (lightResChanges != null && lightResChanges.FirstOrDefault((ServerProjectResourceInfo x) => x.ResourceTypeName == "LQA") != null)
				{
					invalidateLqaModelCache();
				}
				// After the user removed their own project-manager role, tracking is cleared and
				// the form closes without reloading any data, and false is returned.
				if (projectManagerRemoved)
				{
					ResetChangedFlag();
					DocumentControl.ParentForm.Close();
					return false;
				}
				// Refetches the documents, which also rebuilds the original snapshot from the
				// server state, and drops handoff info so it downloads again.
				ServerProjectDetailedInfo.ServerProjectInfo.ResetChanged();
				ReInitServerProjectTranslationDocs();
				InvalidateServerHandoffInformation();
				changedLightResources = null;
				ResetChangedFlag();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lists at most 15 document names followed by "...", except that exactly 16 documents are
		/// all listed, because remaining is raised to 16. Examples: 20 documents give 15 names plus
		/// "...", 16 give 16 names, 17 give 15 names plus "...", and 3 give 3 names. With no
		/// documents, no message is shown.
		/// </summary>
		private void showReportToUser(string modelName, IEnumerable<ServerProjectTranslationDocInfo2> changedDocs)
		{
			int docCount = changedDocs.Count();
			if (docCount <= 0)
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			int remaining = 15;
			if (remaining == docCount - 1)
			{
				remaining++;
			}
			foreach (ServerProjectTranslationDocInfo2 item in changedDocs)
			{
				if (remaining == 0)
				{
					ProjectDocument.AddNiceDocNameToStringBuilder(stringBuilder, "...", "");
					break;
				}
				ProjectDocument.AddNiceDocNameToStringBuilder(stringBuilder, item.Name, item.TargetLangCode);
				remaining--;
			}
			string caption = RentaZoResourceManager.Instance.GetString("Project.LQAModelExtension.Caption");
			string text = string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAModelExtension.ServerProject.Text"), modelName, docCount, stringBuilder.ToString());
			MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(base.parentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Flattens every light-resource registry into one collection, tagging each entry with a
		/// fixed type name per registry.
		/// </summary>
		private ServerProjectResourceInfoCollection prepareLightResourcesForApply()
		{
			ServerProjectResourceInfoCollection serverProjectResourceInfoCollection = new ServerProjectResourceInfoCollection();
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(SegmentationRuleResources, "SegRules"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(ExportPathRuleResources, "PathRules"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(VeldeViklationRuleResources, "VeldeVik"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(NonTranslatableRuleResources, "NonTrans"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(QAConfigResources, "QASettings"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(TMSettingsResources, "TMSettings"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(CorpusSettingsResources, "CorpusSettings"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(LQAModelResources, "LQA"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(FontSubstitutionResources, "FontSubstitution"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(IgnoreListsResources, "IgnoreLists"));
			serverProjectResourceInfoCollection.AddRange(prepareLightResourceForApply(MTSettingsResources, "MTSettings"));
			return serverProjectResourceInfoCollection;
		}

		/// <summary>
		/// Every resource of every object id becomes its own entry, so an object with three
		/// resources yields three entries, and an empty registry adds none.
		/// </summary>
		private ServerProjectResourceInfoCollection prepareLightResourceForApply(ProjectResourceRegistry projectResourceRegistry, string resourceType)
		{
			ServerProjectResourceInfoCollection serverProjectResourceInfoCollection = new ServerProjectResourceInfoCollection();
			foreach (ResourceListForObject item in projectResourceRegistry.GetAsResourceListForObject(null))
			{
				foreach (ResourceRef resource in item.Resources)
				{
					serverProjectResourceInfoCollection.Add(new ServerProjectResourceInfo(resource, item.ObjectId, resourceType));
				}
			}
			return serverProjectResourceInfoCollection;
		}

		/// <summary>
		/// Throws a user exception when the server no longer returns the project. Otherwise it
		/// replaces the header and clears its changed state.
		/// </summary>
		public void ReInitProjectHeader()
		{
			ServerProjectInfo serverProjectInfo = ProjectManager.GetServerProjectInfo(serverProjectGuid);
			if (serverProjectInfo == null)
			{
				ThrowServerProjectNotFound();
			}
			ServerProjectDetailedInfo.ServerProjectInfo = serverProjectInfo;
			ServerProjectDetailedInfo.ServerProjectInfo.ResetChanged();
		}

		/// <summary>
		/// The original snapshot is a separate object graph produced by a protobuf round trip
		/// through memory, so later edits to Documents leave the originals used for change
		/// detection untouched. It is keyed by document guid, and a duplicate guid would make
		/// ToDictionary throw.
		/// </summary>
		public void ReInitServerProjectTranslationDocs()
		{
			ServerProjectDetailedInfo.Documents = ProjectManager.ListServerProjectTranslationDocs2(serverProjectGuid);
			using (MemoryStream stream = new MemoryStream())
			{
				ProtoBuf.Serializer.Serialize(stream, ServerProjectDetailedInfo.Documents.ToDto());
				stream.Position = 0L;
				ServerProjectDetailedInfo.OriginalDocuments = ProtoBuf.Serializer.Deserialize<ServerProjectTranslationDocInfoCollectionDto>(stream).ToTranslationDocInfoCollection2().ToDictionary((ServerProjectTranslationDocInfo2 d) => d.DocumentGuid, (ServerProjectTranslationDocInfo2 d) => d);
			}
		}

		public void ReInitDeletedServerProjectTranslationDocs()
		{
			ServerProjectDetailedInfo.DeletedDocuments = ProjectManager.ListDeletedServerProjectTranslationDocs2(serverProjectGuid);
		}

		/// <summary>
		/// Also resets the baseline user guid list. The group map and the auto-assign data are
		/// fetched only when the server meets the respective minimum version; otherwise those
		/// fields keep their earlier values.
		/// </summary>
		public void ReInitPeopleData()
		{
			ServerProjectDetailedInfo.ServerProjectUsers = ProjectManager.ListServerProjectUsers(serverProjectGuid);
			originalServerProjectUserGuids = ServerProjectDetailedInfo.ServerProjectUsers.Select((ServerProjectUserInfo u) => u.UserSid.Guid).ToArray();
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ICR, ServerURLForServerProject))
			{
				ServerProjectDetailedInfo.ServerProjectUserGroupMap = ProjectManager.ListServerProjectUserGroupMap(serverProjectGuid);
			}
			if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(8, 5, 8), ServerURLForServerProject))
			{
				ServerProjectDetailedInfo.AutoAssignInfo = ProjectManager.GetAutoAssignInfo(serverProjectGuid);
			}
		}

		/// <summary>
		/// Downloads history only when none is cached or the cached data was fetched with a
		/// different filter. Servers below the required version get an empty collection instead of
		/// a download.
		/// </summary>
		public void EnsureDocumentHistoryIsSet(DocumentHistoryItemFilter filter)
		{
			if (ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems == null || !ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems.Filter.Equals(filter))
			{
				if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(6, 0, 60), ServerProjectDetailedInfo.ServerUrl))
				{
					DocumentHistoryDownloadController documentHistoryDownloadController = new DocumentHistoryDownloadController(this, filter);
					ClientJobExecuter.ExecuteNoProgressForm(documentHistoryDownloadController, DocumentControl.ParentForm);
					ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems = (DocumentHistoryData)documentHistoryDownloadController.Result;
				}
				else
				{
					ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems = new DocumentHistoryData();
				}
			}
		}

		/// <summary>
		/// Same lazy pattern without a filter; InvalidateEMailHistory clears the cache.
		/// </summary>
		public void EnsureEMailHistoryIsSet()
		{
			if (ServerProjectDetailedInfo.EMailHistoryItems == null)
			{
				if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(6, 0, 60), ServerProjectDetailedInfo.ServerUrl))
				{
					EMailHistoryDownloadController eMailHistoryDownloadController = new EMailHistoryDownloadController(this);
					ClientJobExecuter.ExecuteNoProgressForm(eMailHistoryDownloadController, DocumentControl.ParentForm);
					ServerProjectDetailedInfo.EMailHistoryItems = (EMailHistoryInfoCollection)eMailHistoryDownloadController.Result;
				}
				else
				{
					ServerProjectDetailedInfo.EMailHistoryItems = new EMailHistoryInfoCollection();
				}
			}
		}

		/// <summary>
		/// Unlike the other history downloads, this one runs without a server version check.
		/// </summary>
		public void EnsureArchivedEmailHistoryIsSet()
		{
			if (ServerProjectDetailedInfo.ArchivedEmailHistoryItems == null)
			{
				ArchivedEmailHistoryDownloadController archivedEmailHistoryDownloadController = new ArchivedEmailHistoryDownloadController(this);
				ClientJobExecuter.ExecuteNoProgressForm(archivedEmailHistoryDownloadController, DocumentControl.ParentForm);
				ServerProjectDetailedInfo.ArchivedEmailHistoryItems = (ArchivedEmailHistoryInfoCollection)archivedEmailHistoryDownloadController.Result;
			}
		}

		/// <summary>
		/// Returns a completed task when alerts are already cached. The continuation stores the
		/// result only when the download succeeded. On a fault or cancellation the returned task
		/// ends canceled and Alerts stays null, so a later call tries again.
		/// </summary>
		public Task EnsureAlertsAreSetAsync()
		{
			if (ServerProjectDetailedInfo.Alerts == null)
			{
				AlertFilter alertFilter = new AlertFilter(ServerProjectDetailedInfo.ServerProjectInfo.Guid);
				return AlertDownloadHelper.DownloadAlertsAsync(ServerProjectDetailedInfo.ServerUrl, alertFilter).ContinueWith((Task<AlertCollection> t) => ServerProjectDetailedInfo.Alerts = t.Result, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// Servers at or above the version check dismiss alerts by guid; older ones dismiss this
		/// project's event log entries with the same guids.
		/// </summary>
		public void DismissAlerts(List<Guid> alertGuids)
		{
			IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.Modal);
			if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 8, 0), ServerProjectDetailedInfo.ServerUrl))
			{
				serverProjectManager.DismissAlerts(new DismissAlertRequest(alertGuids));
			}
			else
			{
				serverProjectManager.DismissProjectEventLogEntries(new DismissEventLogEntryRequest(serverProjectGuid, alertGuids));
			}
		}

		/// <summary>
		/// Starts a new download unless the previous task is still running, and returns whichever
		/// task is current so callers can wait on it.
		/// </summary>
		private Task downloadServerProjectHandoffInfoAsync()
		{
			if (downloadServerProjectHandoffInfoTask == null || downloadServerProjectHandoffInfoTask.Status != TaskStatus.Running)
			{
				downloadServerProjectHandoffInfoTask = Task.Run(delegate
				{
					ServerProjectDetailedInfo.ServerHandoffInformation = ProjectManager.GetServerProjectHandoffInfo(serverProjectGuid);
				});
			}
			return downloadServerProjectHandoffInfoTask;
		}

		/// <summary>
		/// Blocks the caller until the download ends. An exception thrown by the download surfaces
		/// here as an AggregateException from Wait.
		/// </summary>
		public void EnsureServerHandoffInformationIsSet()
		{
			if (ServerProjectInfo.AllowPackageCreation && ServerProjectDetailedInfo.ServerHandoffInformation == null)
			{
				downloadServerProjectHandoffInfoAsync().Wait();
			}
		}

		/// <summary>
		/// Both package-assignment lookups first make sure the handoff info is present and pass the
		/// original document snapshot, not the edited documents.
		/// </summary>
		public DocumentRoleId[] GetAllPackageAssignmentsInProgress()
		{
			EnsureServerHandoffInformationIsSet();
			return ProjectOperations.PackageAssignmentHelper.GetAllPackageAssignmentsInProgress(ServerProjectInfo, ServerProjectDetailedInfo.ServerHandoffInformation?.Packages, ServerProjectDetailedInfo.OriginalDocuments.Select((KeyValuePair<Guid, ServerProjectTranslationDocInfo2> d) => d.Value).ToList());
		}

		public DocumentRoleId[] GetPackageAssignmentsInProgress(DocumentRoleId[] assignments)
		{
			EnsureServerHandoffInformationIsSet();
			return ProjectOperations.PackageAssignmentHelper.GetPackageAssignmentsInProgress(ServerProjectInfo, ServerProjectDetailedInfo.ServerHandoffInformation?.Packages, ServerProjectDetailedInfo.OriginalDocuments.Select((KeyValuePair<Guid, ServerProjectTranslationDocInfo2> d) => d.Value).ToList(), assignments);
		}

		/// <summary>
		/// Each Invalidate method nulls one cached value, so the matching Ensure method fetches it
		/// again.
		/// </summary>
		public void InvalidateDocumentHistory()
		{
			ServerProjectDetailedInfo.ServerProjectDocumentHistoryItems = null;
		}

		public void InvalidateEMailHistory()
		{
			ServerProjectDetailedInfo.EMailHistoryItems = null;
		}

		public void InvalidateAlerts()
		{
			ServerProjectDetailedInfo.Alerts = null;
		}

		public void InvalidateServerHandoffInformation()
		{
			ServerProjectDetailedInfo.ServerHandoffInformation = null;
		}

		public void EnsureServerUsersAreSet()
		{
			if (ServerUsers == null)
			{
				ServerUsers = RemotingObjectFactory.GetSecurityManager(ServerURLForServerProject, RemotingGuiBehavior.Modal).ListUserHeaders().ToList();
			}
		}

		public void EnsureParentTemplateIsSet()
		{
			if (!string.IsNullOrEmpty(ServerProjectInfo.ParentTemplateName) && ParentTemplate == null)
			{
				ParentTemplate = ProjectManager.GetParentTemplate(serverProjectGuid);
			}
		}

		/// <summary>
		/// Returns an empty string when no target language is selected.
		/// </summary>
		public override string GetTargetLanguageCode()
		{
			if (currentTargetLang == null)
			{
				return "";
			}
			return currentTargetLang.LangCode;
		}

		/// <summary>
		/// Both refresh methods build object ids from the current TM or corpus guids and pass them,
		/// with the resource type, to UpdateRemoteResource.
		/// </summary>
		public void RefreshTMSettings(bool silent = false)
		{
			UpdateRemoteResource(TMSettingsResources, RentaZo.TranslationMemory.TMSettingsManager.GetObjectIDsFromTMGuids(ServerProjectDetailedInfo.ServerProjectTMs.GetGuids()), "TMSettings", silent);
		}

		public void RefreshCorpusSettings(bool silent = false)
		{
			UpdateRemoteResource(CorpusSettingsResources, RentaZo.ReferenceDocuments.CorpusSettingsManager.GetObjectIDsFromCorpusGuids(ServerProjectDetailedInfo.ServerProjectRDs.GetGuids()), "CorpusSettings", silent);
		}

		/// <summary>
		/// Refuses to run while changes are pending and returns false when the options dialog is
		/// cancelled. Distribution runs with no remoting timeout. Afterwards the distributed state
		/// is read again from the server, the handoff info is dropped and the launch button state
		/// is updated.
		/// </summary>
		public bool LaunchProject()
		{
			if (!WarnUserOfPendingChanges())
			{
				return false;
			}
			using (ProjectDistributionOptionsForm projectDistributionOptionsForm = new ProjectDistributionOptionsForm(ServerProjectDetailedInfo.NotificationSettings.AttachDistributionFile))
			{
				if (projectDistributionOptionsForm.ShowDialog(DocumentControl.ParentForm) == DialogResult.OK)
				{
					using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Unlimited))
					{
						DistributeProjectJob distributeProjectJob = new DistributeProjectJob(serverProjectGuid, projectDistributionOptionsForm.AttachDistributionFile, ServerURLForServerProject);
						distributeProjectJob.ExecuteWithProgressForm();
					}
					ServerProjectInfo.IsDistributed = ProjectManager.IsDistributed(serverProjectGuid);
					InvalidateServerHandoffInformation();
					DocumentControl.SetLaunchLinkButtonState();
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// After clearing, reads the distributed state again from the server and drops the e-mail
		/// history and handoff info caches.
		/// </summary>
		public void ClearNotificationHistory()
		{
			ProjectManager.ClearNotificationHistory(serverProjectGuid);
			ServerProjectInfo.IsDistributed = ProjectManager.IsDistributed(serverProjectGuid);
			InvalidateEMailHistory();
			InvalidateServerHandoffInformation();
		}

		/// <summary>
		/// Returns an empty dictionary when no control is attached.
		/// </summary>
		public Dictionary<Guid, string> GetSelectedDocOrDivisionNames()
		{
			if (DocumentControl != null)
			{
				return DocumentControl.GetSelectedDocOrDivisionNames();
			}
			return new Dictionary<Guid, string>();
		}

		public LQAModel LQAModel => lqaModelCache.Get();

		private void invalidateLqaModelCache()
		{
			lqaModelCache.Clear();
		}

		/// <summary>
		/// Created on first access and kept for as long as the document is open.
		/// </summary>
		public ClientProjectFilesystemManager OnlineProjectFilesystemManager
		{
			get
			{
				if (__onlineProjectFilesystemManager == null)
				{
					__onlineProjectFilesystemManager = new ClientProjectFilesystemManager(ServerURLForServerProject, ServerProjectGuid);
				}
				return __onlineProjectFilesystemManager;
			}
		}

		/// <summary>
		/// A document counts as assigned when any assignment's exact type is not
		/// NoUserAssignmentInfo. It reads the original snapshot, so unapplied edits are ignored,
		/// and it throws when the guid is missing from the snapshot.
		/// </summary>
		public bool HasAssignmentsForDocument(Guid documentGuid)
		{
			return ServerProjectDetailedInfo.OriginalDocuments[documentGuid].Assignments.Any((DocumentAssignmentInfo a) => !a.GetType().Equals(typeof(NoUserAssignmentInfo)));
		}

		/// <summary>
		/// Single throws unless exactly one division has the given guid.
		/// </summary>
		public bool HasAssignmentsForDocumentDivision(Guid documentGuid, Guid divisionGuid)
		{
			return (from d in ServerProjectDetailedInfo.OriginalDocuments[documentGuid].Divisions
				where d.DivisionGuid.Equals(divisionGuid)
				select d).Single().WorkflowInfo.Assignments.Any((DocumentAssignmentInfo a) => !a.GetType().Equals(typeof(NoUserAssignmentInfo)));
		}

		public void RefreshReportController()
		{
			base.ReportController = ReportsManager.CreateForRemoteProject(this);
		}

		/// <summary>
		/// Does nothing until detailed info with a server URL exists.
		/// </summary>
		public void RefreshServerProjectDetailedInfo()
		{
			if (ServerProjectDetailedInfo != null && !string.IsNullOrEmpty(ServerProjectDetailedInfo.ServerUrl))
			{
				refreshServerProjectDetailedInfo(ServerProjectDetailedInfo.ServerUrl);
			}
		}

		/// <summary>
		/// The view mode is cleared locally first. Servers at or above the version check get a call
		/// that also carries turnOffAutomation; older servers only get a view-mode change, so the
		/// flag has no effect there.
		/// </summary>
		public void TurnOffAutopilot(bool turnOffAutomation)
		{
			ServerProjectInfo.ViewMode = ServerProjectViewMode.None;
			if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(7, 0, 50), ServerURLForServerProject))
			{
				ProjectManager.TurnOffAutopilot(new TurnOffAutopilotParams(serverProjectGuid, turnOffAutomation));
			}
			else
			{
				ProjectManager.SetServerProjectViewMode(serverProjectGuid, ServerProjectViewMode.None);
			}
		}

		public void UpdateStatusbarTexts()
		{
			DocumentControl.UpdateStatusBars();
		}

		/// <summary>
		/// Throws on an empty URL. Servers that meet the optimized-opening minimum use the second
		/// management call, and older servers use the first.
		/// </summary>
		private ClientServerProjectDetailedInfo GetServerProjectDetailedInfoFromServer(string serverUrl)
		{
			if (string.IsNullOrEmpty(serverUrl))
			{
				throw new ArgumentNullException("serverUrl");
			}
			RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(serverUrl);
			if (!ServerMinVersions.OptimizedOnlinePMOpening.IsMinimumRequirementMetBy(serverVersion))
			{
				return new ClientServerProjectDetailedInfo(ProjectManager.GetProjectDataForManagement(serverProjectGuid));
			}
			return new ClientServerProjectDetailedInfo(ProjectManager.GetProjectDataForManagement2(serverProjectGuid));
		}

		/// <summary>
		/// Shows a message and cancels processing when no data comes back. Otherwise the header is
		/// refetched, the user baseline is recorded, and the server URL is stored on the new
		/// object, which later members read for their server calls.
		/// </summary>
		private void refreshServerProjectDetailedInfo(string serverUrl)
		{
			ServerProjectDetailedInfo = GetServerProjectDetailedInfoFromServer(serverUrl);
			if (ServerProjectDetailedInfo == null)
			{
				string text = RentaZoResourceManager.Instance.GetString("Project.ServerProject.NotConnectedDeleted");
				MessageBox.Show(text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				throw new ProcessingCancelledException();
			}
			ReInitProjectHeader();
			originalServerProjectUserGuids = ServerProjectDetailedInfo.ServerProjectUsers.Select((ServerProjectUserInfo u) => u.UserSid.Guid).ToArray();
			ServerProjectDetailedInfo.ServerUrl = serverUrl;
		}

		/// <summary>
		/// Always false in sub-vendor mode. Otherwise the server is asked once and the answer
		/// cached. Servers below the licensing-settings minimum count as true, and newer ones
		/// answer from their licensing configuration.
		/// </summary>
		public bool GetAddingUserToProjectGrantTProLicense()
		{
			if (IsSubvendorMode)
			{
				return false;
			}
			return (__addingUserToProjectGrantTProLicense ?? (__addingUserToProjectGrantTProLicense = (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.LicensingProjectSettings, ServerURLForServerProject) ? RemotingObjectFactory.GetELMServer(ServerURLForServerProject, RemotingGuiBehavior.Modal).GetProjectLicensingConfiguration().AddingUsersToProjectsGrantDesktopLicense : true))).Value;
		}

		public override WeightConfig ProjectWeightConfig => ServerProjectDetailedInfo.ProjectWeightConfig;

		/// <summary>
		/// These setters have the same Action shape that InitOrReInitProjectResourceRegistry takes
		/// for storing a new registry.
		/// </summary>
		private void setSegmentationRuleResources(ProjectResourceRegistry r)
		{
			SegmentationRuleResources = r;
		}

		private void setExportPathRuleResources(ProjectResourceRegistry r)
		{
			ExportPathRuleResources = r;
		}

		private void setIgnoreListsResources(ProjectResourceRegistry r)
		{
			IgnoreListsResources = r;
		}

		private void setVeldeViklationRuleResources(ProjectResourceRegistry r)
		{
			VeldeViklationRuleResources = r;
		}

		private void setNonTranslatableRuleResources(ProjectResourceRegistry r)
		{
			NonTranslatableRuleResources = r;
		}

		private void setQAConfigResources(ProjectResourceRegistry r)
		{
			QAConfigResources = r;
		}

		private void setLQAModelResources(ProjectResourceRegistry r)
		{
			LQAModelResources = r;
		}

		private void setFontSubstitutionResources(ProjectResourceRegistry r)
		{
			FontSubstitutionResources = r;
		}

		private void setTMSettingsResources(ProjectResourceRegistry r)
		{
			TMSettingsResources = r;
		}

		private void setCorpusSettingsResources(ProjectResourceRegistry r)
		{
			CorpusSettingsResources = r;
		}

		private void setMTSettingsResources(ProjectResourceRegistry r)
		{
			MTSettingsResources = r;
		}

		/// <summary>
		/// Resolves to false without any server call unless the server info exists, is a cloud
		/// server and meets the storage-statistics minimum. Otherwise the check runs on a
		/// thread-pool thread.
		/// </summary>
		public Task<bool> IsServerStorageQuotaReachedAsync()
		{
			ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(ServerProjectDetailedInfo.ServerUrl);
			if (serverInfo == null || !serverInfo.IsCloudServer || !serverInfo.ServerVersion.IsVersionMinimum(ServerMinVersions.StorageSpaceStatistics))
			{
				return Task.FromResult(result: false);
			}
			return Task.Run(isServerStorageQuotaReached);
		}

		/// <summary>
		/// Missing statistics count as not reached. Usage of 100 percent or more counts as reached,
		/// so 99 gives false and 100 gives true.
		/// </summary>
		private bool isServerStorageQuotaReached()
		{
			ServerStorageSpaceStatistics latestStorageSpaceStatistics = serverConfig.GetLatestStorageSpaceStatistics();
			if (latestStorageSpaceStatistics == null)
			{
				return false;
			}
			return latestStorageSpaceStatistics.UsagePercent >= 100;
		}
	}
}
