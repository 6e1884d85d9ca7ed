using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Security;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow
using static RentaZo.Activator.Common.Edition;

namespace RentaZo.Project
{
	/// <summary>
	/// Members of the project document that its other files call and none of them holds (the
	/// status panels, the server connection of a local copy, the project's light resources and the
	/// project context handed to its translation documents), written from those callers.
	/// </summary>
	public partial class ProjectDocument
	{
		#region Light resources

		public void RefreshVeldeViklationRules(bool silent = false) => UpdateRemoteResource(VeldeViklationRuleResources, GetProjectAllTargetLangCodes(), "VeldeVik", silent);
		public void RefreshVeldeViklationRules(string targetLangCode, bool silent) => UpdateRemoteResource(VeldeViklationRuleResources, new[] { targetLangCode }, "VeldeVik", silent);
		public void RefreshNonTranslatables(bool silent = false) => UpdateRemoteResource(NonTranslatableRuleResources, null, "NonTrans", silent);
		public void RefreshAutoCorrect(bool silent = false) => UpdateRemoteResource(AutoCorrectResources, GetProjectAllTargetLangCodes(), "AutoCorrect", silent);
		public void RefreshAutoCorrect(string targetLangCode, bool silent) => UpdateRemoteResource(AutoCorrectResources, new[] { targetLangCode }, "AutoCorrect", silent);
		public void RefreshQAConfigs(bool silent = false) => UpdateRemoteResource(QAConfigResources, GetProjectAllTargetLangCodes(), "QASettings", silent);
		public void RefreshQAConfigs(string targetLangCode, bool silent) => UpdateRemoteResource(QAConfigResources, new[] { targetLangCode }, "QASettings", silent);
		public void RefreshMTSettings(bool silent = false) => UpdateRemoteResource(MTSettingsResources, GetProjectAllTargetLangCodes(), "MTSettings", silent);
		public void RefreshMTSettings(string targetLangCode, bool silent) => UpdateRemoteResource(MTSettingsResources, new[] { targetLangCode }, "MTSettings", silent);
		public void RefreshTMSettings(bool silent = false) => UpdateRemoteResource(TMSettingsResources, new[] { projectLevelObjectId }, "TMSettings", silent);

		/// <summary>The background refresh of the light resources (MT settings among them) that opening the project starts.</summary>
		private System.Threading.Tasks.Task resourceRefreshTask;

		/// <summary>
		/// Waits until the light resources that opening the project refreshes in the background
		/// (MT settings among them) are loaded, when <paramref name="waitForMT"/> is set. Nothing
		/// here loads LiveDocs in the background, so <paramref name="waitForLiveDocs"/> adds no wait.
		/// </summary>
		public void WaitForAsyncResourceLoading(bool waitForMT, bool waitForLiveDocs = false)
		{
			if (waitForMT)
				resourceRefreshTask?.Wait();
		}

		/// <summary>The id the project-level settings (TM and corpus settings) are stored under.</summary>
		const string projectLevelObjectId = TMSettingsManager.ProjectTMSettingsId;

		/// <summary>
		/// Loads the light resources assigned to the project in <paramref name="projectDirectory"/>
		/// (languages without a setting get the user's defaults) and opens the managers on them. The MT settings report
		/// the language pairs their plug-ins do not support.
		/// </summary>
		private RentaZo.TranslationEnvironment.MT.Common.GlobalMTSettingsInheritanceResult initProjectResourcesOnOpenProject(string projectDirectory)
		{
			var targets = GetProjectAllTargetLangCodes();
			var missing = new List<ResourceRef>();
			ProjectResourceRegistry load(string type, IEnumerable<string> objectIds)
			{
				// Object ids go only to a type assigned per language or other object; the registry refuses them for the others.
				if (ResourceManager.Instance.GetResourceType(type).AssociationType != ResourceAssociationType.PerLanguageOrOtherObject)
					objectIds = null;
				var registry = ProjectResourceRegistry.LoadAndOpenProjectResources(type, projectDirectory, true, objectIds, out List<ResourceRef> m);
				if (m != null)
					missing.AddRange(m);
				return registry;
			}
			SegmentationRuleResources = load("SegRules", GetProjectSourceAndAllTargetCodes());
			VeldeViklationRuleResources = load("VeldeVik", targets);
			NonTranslatableRuleResources = load("NonTrans", null);
			IgnoreListsResources = load("IgnoreLists", targets);
			AutoCorrectResources = load("AutoCorrect", targets);
			WebSearchResources = load("WebSearch", targets.Select(t => SourceLangCode + "#" + t).ToList());   // by language pair, as WebSearchResourceHandler names them
			ExportPathRuleResources = load("PathRules", new[] { "File", "Folder" });
			QAConfigResources = load("QASettings", targets);
			MTSettingsResources = load("MTSettings", targets);
			LQAModelResources = load("LQA", null);
			FontSubstitutionResources = load("FontSubstitution", null);
			TMSettingsResources = load("TMSettings", new[] { projectLevelObjectId });
			CorpusSettingsResources = load("CorpusSettings", new[] { projectLevelObjectId });

			TMSettingsManager = new TMSettingsManager();
			TMSettingsManager.OpenAllResources(TMSettingsResources, projectLevelObjectId);
			CorpusSettingsManager = new RentaZo.ReferenceDocuments.CorpusSettingsManager();
			CorpusSettingsManager.OpenAllResources(CorpusSettingsResources, projectLevelObjectId);
			ExportPathRulesManager = new RentaZo.Project.LogicAndData.ExportPath.ExportPathRulesManager();
			ExportPathRulesManager.OpenAllResources(ExportPathRuleResources);   // the manager takes the registry alone (its two-argument form refuses)
			FontSubstitutionSettingsManager = new RentaZo.Controls.FontSubstitution.FontSubstitutionSettingsManager(FontSubstitutionResources);

			var mtResult = new RentaZo.TranslationEnvironment.MT.Common.GlobalMTSettingsInheritanceResult();
			if (translationEnvironments != null)
			{
				translationEnvironments.SetVeldeViklatableRules(VeldeViklationRuleResources);
				translationEnvironments.SetNonTranslatables(NonTranslatableRuleResources);
				translationEnvironments.SetAutoCorrect(AutoCorrectResources);
				translationEnvironments.SetWebSearchResources(WebSearchResources);
				translationEnvironments.SetQAConfiguration(QAConfigResources);
				mtResult = translationEnvironments.SetMTSettingsConfiguration(MTSettingsResources);
			}
			foreach (var rr in missing)
				RentaZo.Controls.MailBox.MailBox.Instance.AddNewMessage(string.Format(RentaZoResourceManager.Instance.GetString("Project.LightResourceError.Text"), rr.Name));
			return mtResult;
		}

		/// <summary>
		/// Web search set up for the project (again, after WebSearchManager.Close): its translation environments open the
		/// project's web search resource. No part holds it: written from its callers (FinalizeProjectCreation, the project's
		/// open, a local copy's reconnect).
		/// </summary>
		public override void InitializeWebSearch()
		{
			translationEnvironments?.SetWebSearchResources(WebSearchResources);
		}

		/// <summary>
		/// A new project (or a new local copy) takes the user's global settings: its folder is made, its languages get
		/// their translation environments and its light resources are the user's defaults (it has none of its own yet;
		/// saving the project writes them into its folder).
		/// </summary>
		public RentaZo.TranslationEnvironment.MT.Common.GlobalMTSettingsInheritanceResult InheritGlobalSettings()
		{
			System.IO.Directory.CreateDirectory(ProjectDirectory);
			translationEnvironments.Init(ProjectInfo.CoreInfo, MTHandler);
			VersionController = RentaZo.Project.MinorStore.DocumentVersionController.CreateLocal(this);   // as the project's open sets it up (the export's minor versions)
			ReportController = RentaZo.Project.LogicAndData.POVReports.ReportsManager.CreateForLocalProject(this);   // its report store, as the project's open makes it (the home's reports, the statistics' reports)
			inheritGlobalSettingsCalled = true;
			return initProjectResourcesOnOpenProject(ProjectDirectory);
		}

		/// <summary>The remote TMs and term bases of the project get the user's current rights from their servers.</summary>
		private void updateServerRightsOnResourceProjectInfos(bool silent)
		{
			ProjectTMManager.Instance.UpdateProjectTMInfosFromRemote(ProjectInfo.TMProjectInfos);
			ProjectTBManager.Instance.UpdateProjectTBInfosFromRemote(ProjectInfo.TBProjectInfos);
		}

		#endregion

		#region Heavy resources: project parameters

		private void updateTMProjectParams()
		{
			ProjectTMManager.Instance.SetProjectParams(TMSettingsManager, new TMEntryInfo(
				ProjectInfo.CoreInfo.Subject, ProjectInfo.CoreInfo.Domain, ProjectInfo.CoreInfo.ClientID,
				ProjectInfo.CoreInfo.ProjectID, ProjectInfo.CoreInfo.CreatedBy, ProjectInfo.TMMetaDefaultValues),
				ProjectInfo.CoreInfo.SourceLanguage.MajorLang, ProjectInfo.CoreInfo.StrictSubLangMatchingTM);
		}

		private void updateTBProjectParams()
		{
			ProjectTBManager.Instance.SetProjectParams(null, new TBEntryInfo(
				ProjectInfo.CoreInfo.Subject, ProjectInfo.CoreInfo.Domain, ProjectInfo.CoreInfo.ClientID,
				ProjectInfo.CoreInfo.ProjectID, ProjectInfo.CoreInfo.CreatedBy, ProjectInfo.LanguagePair.Source.LangCode, ProjectInfo.LanguagePair.Target.LangCode),
				ProjectInfo.CoreInfo.StrictSubLangMatching, ProjectInfo.CoreInfo.OmitHitsWithNoTargetTerm, ProjectInfo.CoreInfo.TargetLangCodes);
		}

		private void updateCorpusProjectParams()
		{
			ProjectCorpusManager.Instance.SetProjectParams(ProjectInfo.CoreInfo.ID, ProjectInfo.RDProjectInfos, CorpusSettingsManager, GetUserNamePovider(), ProjectInfo.CoreInfo.StrictSubLangMatchingLiveDocs);
		}

		/// <summary>New TM and TB entries carry the project's metadata (creator, subject, domain, client, project id).</summary>
		private void updateEntryInfosBasedOnProjectMetaData()
		{
			updateTMProjectParams();
			updateTBProjectParams();
		}

		// The managers' lists of the project's resources changed (added, removed, reordered in
		// their dialogs): the project takes them over and saves.
		private void TranslationMemoryManager_ProjectInfoListChanged(object sender, EventArgs e)
		{
			ProjectInfo.TMProjectInfos = ProjectTMManager.Instance.GetProjectInfos();
			AutoSave();
		}

		private void TermbaseManager_ProjectInfoListChanged(object sender, ProjectInfoListChangedArgs e)
		{
			ProjectInfo.TBProjectInfos = ProjectTBManager.Instance.GetProjectInfos();
			AutoSave();
		}

		private void CorpusManager_ProjectInfoListChanged(object sender, EventArgs e)
		{
			AutoSave();
		}

		internal void RemoveEventHandlers()
		{
			ProjectTMManager.Instance.ProjectInfoListChanged -= TranslationMemoryManager_ProjectInfoListChanged;
			ProjectTBManager.Instance.ProjectInfoListChanged -= TermbaseManager_ProjectInfoListChanged;
			ProjectCorpusManager.Instance.ProjectInfoListChanged -= CorpusManager_ProjectInfoListChanged;
			restoreServerConnectionTimer.Tick -= restoreServerConnectionTimer_Tick;
		}

		#endregion

		/// <summary>The project's entry in the project registry, brought up to date.</summary>
		public ProjectAdminInfoBlock RefreshProjectAdminInfoBlock()
		{
			paib.CoreInfo = new ProjectAdminInfoBlock.ProjectRegistryCoreInfo(ProjectInfo.CoreInfo);
			paib.LocalCopyInfo = ProjectInfo.ServerProjectConnectInfo == null ? null : ProjectAdminInfoBlock.ProjectRegistryServerProjectConnectInformation.Create(ProjectInfo.ServerProjectConnectInfo);
			paib.SourceConnectionInfo = ProjectInfo.SourceConnectionInfo == null ? null : ProjectAdminInfoBlock.ProjectRegistrySouceConnectionInfo.Create(ProjectInfo.SourceConnectionInfo);
			paib.ProjectFolderFullPath = ProjectDirectory;
			return paib;
		}

		#region Assignment roles

		string assignedUserName => LocalCopyCreator?.Username ?? CreatedBy;

		/// <summary>The user the project's corpus documents are changed under.</summary>
		public RentaZo.ReferenceDocuments.Common.IUserNameProvider GetUserNamePovider() => new RentaZo.ReferenceDocuments.Common.Mediation.Documents.SimpleUserNameProvider(assignedUserName);

		/// <summary>The repetitions of the project's documents, loaded per document (AssureRepetitionsLoadedForDocument).</summary>
		internal RepetitionTable TranslationDocRepetitionInfo { get; } = new RepetitionTable();

		public bool ConnectedToServerProject => connectedToServerProject;

		/// <summary>The assigned division of the document that holds the row (null: none does).</summary>
		static DocDivisionInfo divisionAt(ProjectTranslationDocumentInfo tdi, int rowIndex) => tdi.AssignedDivisions.FirstOrDefault(d => d.FirstRowIndex <= rowIndex && rowIndex <= d.LastRowIndex);

		/// <summary>The user's role from a workflow's assignment; where the user holds more than one, the role of the current phase.</summary>
		static ushort userRole(BasicWorkflowInfo w, ushort status, string userName)
		{
			bool tr = string.Equals(userName, w.TranslatorName, StringComparison.InvariantCultureIgnoreCase);
			bool r1 = string.Equals(userName, w.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase);
			bool r2 = string.Equals(userName, w.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase);
			if (r2 && (status >= 5000 || !(tr || r1))) return DocumentAssignmentRoles.Reviewer2;
			if (r1 && (status >= 3000 || !tr)) return DocumentAssignmentRoles.Reviewer1;
			if (tr) return DocumentAssignmentRoles.Translator;
			return DocumentAssignmentRoles.NotDefined;
		}

		/// <summary>
		/// The current user's role on a document. For a local project it follows the project's
		/// confirm status; in a local copy a project manager is ProjectManager unless
		/// <paramref name="considerAssignmentsForPM"/> asks for the PM's own assignment. Otherwise
		/// it is the user's assignment: of the division that holds <paramref name="rowIndex"/> if
		/// one does, else of the document.
		/// </summary>
		public ushort GetDocumentAssignmentRole(Guid documentGuid, bool considerAssignmentsForPM = false, int? rowIndex = null)
		{
			if (!IsLocalCopyProject)
				return RoleForLocalProject;
			if (UserIsPMInOnlineProject && !considerAssignmentsForPM)
				return DocumentAssignmentRoles.ProjectManager;
			ProjectTranslationDocumentInfo tdi = TranslationInfos[documentGuid];
			if (tdi == null)
				return DocumentAssignmentRoles.NotDefined;
			if (rowIndex.HasValue && tdi.HasAssignedDivisions)
			{
				var division = divisionAt(tdi, rowIndex.Value);
				if (division != null)
					return division.GetUserRole(assignedUserName);
			}
			return userRole(tdi.WorkflowInfo.BasicWorkflowInfo, tdi.WorkflowStatus, assignedUserName);
		}

		/// <summary>The current user's role on a division of a document; with no such division, the role on the document.</summary>
		public ushort GetDivisionAssignmentRole(Guid documentGuid, Guid divisionGuid, bool considerAssignmentsForPM = false)
		{
			var division = TranslationInfos[documentGuid]?.AssignedDivisions?.FirstOrDefault(d => d.DivisionGuid == divisionGuid);
			return division != null ? division.GetUserRole(assignedUserName) : GetDocumentAssignmentRole(documentGuid, considerAssignmentsForPM);
		}

		/// <summary>
		/// The highest role (Translator, Reviewer1, Reviewer2) the current user holds on any document or division of
		/// the project; NotDefined when none. A local project's role and a PM's role are returned as they are.
		/// </summary>
		public ushort GetMaxDocumentAssignmentRole()
		{
			if (!IsLocalCopyProject)
				return RoleForLocalProject;
			if (UserIsPMInOnlineProject)
				return DocumentAssignmentRoles.ProjectManager;
			ushort max = DocumentAssignmentRoles.NotDefined;
			foreach (ProjectTranslationDocumentInfo tdi in TranslationInfos)
			{
				IEnumerable<ushort> roles = tdi.HasAssignedDivisions
					? tdi.AssignedDivisions.Select(d => d.GetUserRole(assignedUserName))
					: new[] { GetDocumentAssignmentRole(tdi.DocumentGuid, true) };
				foreach (ushort role in roles)
					if (DocumentAssignmentRoles.RolesForAssignment.Contains(role) && (max == DocumentAssignmentRoles.NotDefined || role > max))
						max = role;
			}
			return max;
		}

		/// <summary>False when the row lies outside the divisions assigned to the user (a document with no divisions is all assigned).</summary>
		public bool IsDocumentRowInAssignedRegion(Guid documentGuid, int rowIndex)
		{
			ProjectTranslationDocumentInfo tdi = TranslationInfos[documentGuid];
			return tdi == null || !tdi.HasAssignedDivisions || divisionAt(tdi, rowIndex) != null;
		}

		/// <summary>The documents selected in the project window's document list (those of selected divisions once each); null when nothing is selected there.</summary>
		public ProjectTranslationDocumentInfo[] SelectedTranslationDocuments
		{
			get
			{
				IDocumentInfo[] selected = DocumentControl?.GetSelectedDocumentsAndDivisions();
				return selected?.Select(d => d is DivisionForScopeOperations division ? division.DocumentInfo : d as ProjectTranslationDocumentInfo)
					.Where(d => d != null).Distinct().ToArray();
			}
		}

		/// <summary>The named views selected in the project window's view list; null unless that list is shown (120's FindReplaceDocumentCollector).</summary>
		public ProjectTranslationDocumentInfo[] SelectedViews => DocumentControl?.GetSelectedNamedViews();

		/// <summary>The project's language pair (its source and first target language); setting it makes that pair the project's languages (120's NewProjectFormBase, before the project is created).</summary>
		public LanguagePair LanguagePair
		{
			get { return ProjectInfo.LanguagePair; }
			set
			{
				ProjectInfo.CoreInfo.SourceLangCode = value.Source.LangCode;
				ProjectInfo.CoreInfo.TargetLangCodes = new List<string> { value.Target.LangCode };
			}
		}

		#endregion

		#region Status panels

		private void setupStatusPanels()
		{
			statusStripItemProgress = new ToolStripStatusLabel { Name = "statusStripItemProgress" };
			statusStripItemServerProjectConnectStatus = new ToolStripStatusLabel { Name = "statusStripItemServerProjectConnectStatus", Visible = false };
			statusStripItemSelected = new ToolStripStatusLabel { Name = "statusStripItemSelected" };
			statusStripItemSelectedFoldersSize = new ToolStripStatusLabel { Name = "statusStripItemSelectedFoldersSize" };
			statusStripItemSelectedDocumentsSize = new ToolStripStatusLabel { Name = "statusStripItemSelectedDocumentsSize" };
			statusStripItemSelectedSize = new ToolStripStatusLabel { Name = "statusStripItemSelectedSize" };
			statusStripItemSelectedProgressT = new ToolStripStatusLabel { Name = "statusStripItemSelectedProgressT" };
			statusStripItemSelectedProgressR1 = new ToolStripStatusLabel { Name = "statusStripItemSelectedProgressR1" };
			statusStripItemSelectedProgressR2 = new ToolStripStatusLabel { Name = "statusStripItemSelectedProgressR2" };

			// Progress: counted by segments, words or characters.
			baseOnSegmentsMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("StatusBar.ProgressCalculationMode.Segments"), null, (s, e) => setProgressCalculationMode(ProgressCalculationMode.Segments));
			baseOnWordsMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("StatusBar.ProgressCalculationMode.Words"), null, (s, e) => setProgressCalculationMode(ProgressCalculationMode.Words));
			baseOnCharsMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("StatusBar.ProgressCalculationMode.Characters"), null, (s, e) => setProgressCalculationMode(ProgressCalculationMode.Characters));
			baseOnContextMenuStrip = new ContextMenuStrip();
			baseOnContextMenuStrip.Items.AddRange(new ToolStripItem[] { baseOnSegmentsMenuItem, baseOnWordsMenuItem, baseOnCharsMenuItem });

			// Selected size: total or weighted counts.
			countTypeTotalMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("StatusBar.SelectedSize.Total"), null, (s, e) => setUseWeightedCounts(false));
			countTypeWeightedMenuItem = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("StatusBar.SelectedSize.Weighted"), null, (s, e) => setUseWeightedCounts(true));
			countTypeContextMenuStrip = new ContextMenuStrip();
			countTypeContextMenuStrip.Items.AddRange(new ToolStripItem[] { countTypeTotalMenuItem, countTypeWeightedMenuItem });

			serverConnectConnectedIcon = new Bitmap(16, 16);
			serverConnectDisconnectedIcon = new Bitmap(16, 16);

			statusStripItemProgress.MouseDown += statusStripItemProgress_MouseDown;
			statusStripItemSelectedSize.MouseDown += statusStripItemSelectedSize_MouseDown;
			statusStripItemServerProjectConnectStatus.Click += statusStripItemServerProjectConnectStatus_Click;
		}

		private void setProgressCalculationMode(ProgressCalculationMode mode)
		{
			UserApplicationData.Instance.ProgressCalculationMode = mode;
			UpdateStatusBarText();
		}

		private void setUseWeightedCounts(bool weighted)
		{
			UserApplicationData.Instance.UseWeightedCounts = weighted;
			UpdateStatusBarText();
		}

		private void statusStripItemProgress_MouseDown(object sender, MouseEventArgs e)
		{
			var mode = UserApplicationData.Instance.ProgressCalculationMode;
			baseOnSegmentsMenuItem.Checked = mode == ProgressCalculationMode.Segments;
			baseOnWordsMenuItem.Checked = mode == ProgressCalculationMode.Words;
			baseOnCharsMenuItem.Checked = mode == ProgressCalculationMode.Characters;
			baseOnContextMenuStrip.Show(Control.MousePosition);
		}

		private void statusStripItemSelectedSize_MouseDown(object sender, MouseEventArgs e)
		{
			countTypeTotalMenuItem.Checked = !UserApplicationData.Instance.UseWeightedCounts;
			countTypeWeightedMenuItem.Checked = UserApplicationData.Instance.UseWeightedCounts;
			countTypeContextMenuStrip.Show(Control.MousePosition);
		}

		/// <summary>A click on the disconnected icon tries to reach the server at once.</summary>
		private void statusStripItemServerProjectConnectStatus_Click(object sender, EventArgs e)
		{
			if (IsLocalCopyProject && !connectedToServerProject)
				ConnectProject(true);
		}

		private void updateServerConnectStatus(ServerProjectConnectStatus status)
		{
			statusStripItemServerProjectConnectStatus.Visible = status != ServerProjectConnectStatus.NotRelevant;
			statusStripItemServerProjectConnectStatus.Image = status == ServerProjectConnectStatus.Connected ? serverConnectConnectedIcon : serverConnectDisconnectedIcon;
			statusStripItemServerProjectConnectStatus.ToolTipText = status == ServerProjectConnectStatus.NotRelevant ? null
				: RentaZoResourceManager.Instance.GetString("StatusBar.ServerProjectConnectStatus." + status);
		}

		#endregion

		#region Called from the project's screens and jobs

		/// <summary>
		/// The resource of a type (a ResourceType name) set in the project for an object (a language code): from the
		/// project's registry of that type; null when the project keeps no such registry or no resource.
		/// </summary>
		public ResourceRef GetSingleResource(string resourceType, string objectId)
		{
			ProjectResourceRegistry registry = new[]
			{
				SegmentationRuleResources, ExportPathRuleResources, VeldeViklationRuleResources, IgnoreListsResources, NonTranslatableRuleResources,
				QAConfigResources, TMSettingsResources, CorpusSettingsResources, LQAModelResources, FontSubstitutionResources, MTSettingsResources,
				AutoCorrectResources, WebSearchResources
			}.FirstOrDefault(r => r != null && r.ResourceTypeName == resourceType);
			return registry?.GetSingleResource(objectId);
		}

		/// <summary>Tells the listeners (the documents list) that the document infos changed.</summary>
		public void FireDocumentInfosChangedEvent(object sender) => DocumentInfosChanged?.Invoke(sender, EventArgs.Empty);

		/// <summary>Asks which role's handoff history to clear and clears it.</summary>
		public void ClearHandoffHistory() => HandoffInfo.ClearHandoffHistory(this);

		/// <summary>Delivers whole documents of a local copy to the server (LocalCopyDeliveryController).</summary>
		public void DeliverDocuments(ProjectTranslationDocumentInfo[] docInfos, bool deliverForwardAndSkipProblematicItems)
			=> LocalCopyDeliveryController.ExecuteDeliverDocuments(parentForm, docInfos.Select(d => new LocalCopyDeliveryItem { DocInfo = d }), this, deliverForwardAndSkipProblematicItems);

		/// <summary>Delivers the documents selected in the project window's document list (LocalProjectSourceFilesControl's Deliver command).</summary>
		public void DeliverSelectedDocuments()
		{
			ProjectTranslationDocumentInfo[] selected = SelectedTranslationDocuments;
			if (selected != null && selected.Length > 0)
				DeliverDocuments(selected, false);
		}

		/// <summary>
		/// Synchronizes the documents of the local copy with its server (LocalProjectSourceFilesControl's Synchronize command):
		/// every translation document, or only the active document (else the documents selected in the list).
		/// </summary>
		public void OnSynchronizeProjectButtonPressed(SyncProjectOrActiveDoc what)
		{
			if (!IsLocalCopyProject)
				return;
			List<Guid> documents;
			if (what == SyncProjectOrActiveDoc.ActiveOrSelectedDoc)
				documents = RentaZo.ApplicationFramework.MainWindowManager.Instance.ActiveDocument is RentaZo.Translation.TranslationDocument active && TranslationInfos[active.DocumentGuid] != null
					? new List<Guid> { active.DocumentGuid }
					: (SelectedTranslationDocuments ?? new ProjectTranslationDocumentInfo[0]).Select(d => d.DocumentGuid).ToList();
			else
				documents = TranslationInfos.Where(d => !d.IsView).Select(d => d.DocumentGuid).ToList();
			syncDocuments(documents);
		}

		/// <summary>
		/// Bids for (or, <paramref name="bidForDocuments"/> false, declines) documents of a local copy offered to several users
		/// (first accept): sends the request to the server project, then synchronizes those documents.
		/// </summary>
		public void BidForDocument(RentaZo.Networking.Common.ServerProject.BiddingDocumentRequest[] documents, bool bidForDocuments)
		{
			if (!IsLocalCopyProject || documents == null || documents.Length == 0)
				return;
			var request = new RentaZo.Networking.Common.ServerProject.BiddingRequest(ServerProjectGuid.Value, bidForDocuments, documents);
			var serverProjectManager = new RentaZo.Common.Remoting.RemoteCachedObject<RentaZo.Networking.Common.ServerProject.IServerProjectManager>("ServerProjectManager")
				.GetObject(ServerURLForServerProject, RentaZo.Common.Remoting.RemotingGuiBehavior.Interactive);
			// The server answers false when another user took a document first; the sync below shows each document's real state.
			serverProjectManager.BidDocumentsEx(request);
			syncDocuments(documents.Select(d => d.DocumentGuid).Distinct().ToList());
		}

		/// <summary>Sends the documents' changes to the server and takes the server's (DocumentSyncJob), then refreshes the document list.</summary>
		private void syncDocuments(List<Guid> documentGuids)
		{
			if (documentGuids.Count == 0)
				return;
			new RentaZo.Controls.DelayedProgressForm(RentaZoResourceManager.Instance.GetString("ServerProject.OnlineDocumentServer.UpdateProgressCaption"))
				.Do(() => new RentaZo.Project.LogicAndData.LocalCopyProject.DocumentSyncJob(this, documentGuids).ExecuteSynhro());
			DocumentControl?.ReInitTranslationLists();
		}

		/// <summary>
		/// The loaded document or view with this guid (null: none, or closed and not to be opened). A closed one is
		/// opened when <paramref name="openIfClosed"/>; <paramref name="activate"/> brings its window to the front.
		/// </summary>
		public RentaZo.Translation.TranslationDocument GetDocumentOrViewById(Guid documentGuid, bool activate = false, bool openIfClosed = true)
		{
			ProjectTranslationDocumentInfo tdi = TranslationInfos[documentGuid] ?? ViewInfos[documentGuid];
			if (tdi != null && (tdi.Document == null ? openIfClosed : activate))
				ShowTranslationDocument(tdi, activate, activate);
			return tdi?.Document;
		}

		/// <summary>
		/// Before the project closes (RentaZoApp.TryCloseCurrentlyOpenProject), a user who logs time on this project
		/// is asked for the time spent, by roles (TimeLoggingManager); that dialog does not keep the project open.
		/// </summary>
		public bool OnBeforeClosing() => RentaZo.Project.LTTimeLogging.TimeLoggingManager.LogTimeByRoles(this);

		/// <summary>
		/// Fills this new document with a local copy of the server project (ServerProjectImportController's job under a
		/// progress form). False when the import was cancelled or failed.
		/// </summary>
		public bool ImportServerProject(RentaZo.Project.Synchronization.ServerProjectImportParams importParams, ServerProjectCheckoutParams importOptions, Form ownerForm)
			=> RentaZo.Project.Synchronization.ServerProjectImportController.Execute(ownerForm, this, importParams, importOptions);

		/// <summary>
		/// After a server project is checked out (ServerProjectImportController, written from its callers), tells the user
		/// which kinds of plug-ins (MT, terminology, TM) the project disables, as UpdatePluginDisabledStates has just set them.
		/// Nothing is shown when the project disables none, or when <paramref name="silent"/>.
		/// </summary>
		public void ShowDisabledPluginsMessage(bool silent)
		{
			var kinds = new List<string>();
			if (ProjectInfo.CoreInfo.MTPluginsDisabled)
				kinds.Add(RentaZoResourceManager.Instance.GetString("Project.DisabledPlugins.MT"));
			if (ProjectInfo.CoreInfo.TBPluginsDisabled)
				kinds.Add(RentaZoResourceManager.Instance.GetString("Project.DisabledPlugins.TB"));
			if (ProjectInfo.CoreInfo.TMPluginsDisabled)
				kinds.Add(RentaZoResourceManager.Instance.GetString("Project.DisabledPlugins.TM"));
			if (silent || kinds.Count == 0)
				return;
			string text = RentaZoResourceManager.Instance.GetString("Project.DisabledPlugins.Text") + Environment.NewLine + string.Join(Environment.NewLine, kinds);
			MessageBoxEx.ShowFromUIThread(text, RentaZoResourceManager.Instance.GetString("Project.DisabledPlugins.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// After a checkout, the project's MT settings are set on its languages' translation environments again; the
		/// language pairs their MT plug-ins do not support are shown in a warning.
		/// </summary>
		public void CheckSupportedMTLanguages()
		{
			if (translationEnvironments == null || MTSettingsResources == null)
				return;
			var result = translationEnvironments.SetMTSettingsConfiguration(MTSettingsResources);
			if (result.IsAnyMTSettingsWarning)
				UnsupportedLanguagesDialog.ShowWarning(result.GetMTSettingsWarningMessage());
		}

		#endregion

		#region Server connection of a local copy

		public bool ConnectProject(bool interactive) => ConnectProject(interactive, out bool _);

		/// <summary>
		/// Logs on to the server of the local copy (asking for the login when
		/// <paramref name="interactive"/>). Unreachable: the project works offline and the timer
		/// retries. <paramref name="canceled"/>: the user cancelled the login.
		/// </summary>
		public bool ConnectProject(bool interactive, out bool canceled)
		{
			canceled = false;
			if (ProjectInfo.ServerProjectConnectInfo == null)
				return false;
			try
			{
				ClientSessionManager.Instance.ValidateAndGetUserSession(ProjectInfo.ServerProjectConnectInfo.ServerName,
					interactive ? RentaZo.Common.Remoting.RemotingGuiBehavior.Auto : RentaZo.Common.Remoting.RemotingGuiBehavior.Silent, LocalCopyCreator, interactive);
				connectedToServerProject = true;
				restoreServerConnectionRetriesCount = 0;
				restoreServerConnectionTimer.Stop();
				updateServerConnectStatus(ServerProjectConnectStatus.Connected);
			}
			catch (ProcessingCancelledException)
			{
				canceled = true;
			}
			catch (Exception ex)
			{
				Log.WriteWarning("Could not connect the local copy to its server: " + ex.Message);
			}
			if (!connectedToServerProject)
			{
				updateServerConnectStatus(isProjectNotFoundOrArchived ? ServerProjectConnectStatus.NotFound : ServerProjectConnectStatus.Disconnected);
				if (!canceled && !restoreServerConnectionTimer.Enabled)
					restoreServerConnectionTimer.Start();
			}
			return connectedToServerProject;
		}

		/// <summary>
		/// A server call of the local copy failed (its sync and delivery jobs report it here). When the server could not be
		/// reached the project works offline: the status bar shows it and the timer retries. <paramref name="isCommunicationError"/>:
		/// the caller has already found it to be a communication error.
		/// </summary>
		public void OnUnsuccessfulServerConnect(Exception ex, bool isCommunicationError = false)
		{
			if (!IsLocalCopyProject || !(isCommunicationError || RentaZo.Common.Application.ExceptionHandlerHelper.IsServerCommunicationError(ex, true)))
				return;
			Log.WriteWarning("The local copy lost the connection to its server: " + ex?.Message);
			connectedToServerProject = false;
			Action showOffline = () =>
			{
				updateServerConnectStatus(ServerProjectConnectStatus.Disconnected);
				if (!isClosing && !restoreServerConnectionTimer.Enabled)
					restoreServerConnectionTimer.Start();
			};
			if (documentControl != null)
				InvokeHelper.SyncInvoke(documentControl, showOffline);
			else
				showOffline();
		}

		private void disconnectProject()
		{
			connectedToServerProject = false;
			updateServerConnectStatus(ServerProjectConnectStatus.NotRelevant);
		}

		/// <summary>Retries the lost server connection, at most restoreServerConnectionRetriesMax times in a row.</summary>
		private void restoreServerConnectionTimer_Tick(object sender, EventArgs e)
		{
			if (connectedToServerProject || isClosing || ++restoreServerConnectionRetriesCount > restoreServerConnectionRetriesMax)
			{
				restoreServerConnectionTimer.Stop();
				return;
			}
			ConnectProject(false);
		}

		#endregion

		/// <summary>
		/// The project as the translation documents see it: user roles, assignments, storage and
		/// versions, keyed by document guid.
		/// </summary>
		private sealed class TranslationDocumentProjectContext : RentaZo.Translation.IProjectContext
		{
			readonly ProjectDocument project;

			public TranslationDocumentProjectContext(ProjectDocument project)
			{
				this.project = project;
			}

			ProjectTranslationDocumentInfo info(Guid documentGuid) => project.TranslationInfos[documentGuid];

			public string UserName => project.assignedUserName;
			public bool IsUserProofreaderForRow(Guid documentGuid, int rowIndex) => project.IsUserProofreaderForMasterProject(documentGuid, rowIndex);
			public bool IsRowReadonly(Guid documentGuid, int rowIndex) => !IsRowInAssignedRegion(documentGuid, rowIndex);

			public bool IsRowInAssignedRegion(Guid documentGuid, int rowIndex)
			{
				var tdi = info(documentGuid);
				return tdi == null || !tdi.HasAssignedDivisions || divisionAt(tdi, rowIndex) != null;
			}

			public bool CanLockRows => !project.IsLocalCopyProject || project.ProjectInfo.ServerProjectConnectInfo.SegmentLockingAllowed;
			public string OnlineDocumentServerUrl => project.ServerUrl;
			public Guid OnlineDocumentProjectGuid => project.ServerProjectGuid ?? Guid.Empty;
			public ushort UserRoleForDocument(Guid documentGuid, bool considerAssignmentForPM = false) => project.GetDocumentAssignmentRole(documentGuid, considerAssignmentForPM);

			public ushort GetDivisionAssignmentRole(Guid documentGuid, Guid divisionGuid, bool considerAssignmentsForPM = false)
			{
				var division = info(documentGuid)?.AssignedDivisions?.FirstOrDefault(d => d.DivisionGuid == divisionGuid);
				return division != null ? division.GetUserRole(UserName) : UserRoleForDocument(documentGuid, considerAssignmentsForPM);
			}

			public IReadOnlyDictionary<ushort, bool> RolesAssigned(Guid documentGuid)
			{
				var tdi = info(documentGuid);
				return new Dictionary<ushort, bool>
				{
					{ DocumentAssignmentRoles.Translator, tdi != null && tdi.IsTranslatorAssigned },
					{ DocumentAssignmentRoles.Reviewer1, tdi != null && tdi.IsReviewer1Assigned },
					{ DocumentAssignmentRoles.Reviewer2, tdi != null && tdi.IsReviewer2Assigned },
				};
			}

			public ushort UserRoleForDocumentForConfirm(Guid documentGuid, int rowIndex) => project.GetDocumentAssignmentRole(documentGuid, true, rowIndex);

			public ushort UserRoleForConfirmAll(Guid documentGuid, int rowIndex, ushort? defaultRole)
			{
				ushort role = UserRoleForDocumentForConfirm(documentGuid, rowIndex);
				return role == DocumentAssignmentRoles.NotDefined && defaultRole.HasValue ? defaultRole.Value : role;
			}

			public ushort UserRoleForDocumentOrChosenRole(Guid documentGuid, int rowIndex) => UserRoleForDocumentForConfirm(documentGuid, rowIndex);
			public ushort UserRoleForChangeTrackingSettings(Guid documentGuid, int? rowIndex = null) => project.GetDocumentAssignmentRole(documentGuid, true, rowIndex);
			public ushort PreferredConfirmStatus(Guid documentGuid, int rowIndex) => DocumentAssignmentRoles.GetTranslationStateForAssignmentRole(UserRoleForDocumentForConfirm(documentGuid, rowIndex));
			public bool NoSplitJoin(Guid documentGuid) => project.IsLocalCopyProject && !project.ProjectInfo.ServerProjectConnectInfo.AllowSplitJoin;
			public RentaZo.Translation.IKnowRepetitions RepDetectDocument(Guid documentGuid)
			{
				project.AssureRepetitionsLoadedForDocument(documentGuid);
				return project.TranslationDocRepetitionInfo;
			}

			public bool IsRepetition(Guid documentGuid, Guid rowGuid) => RepDetectDocument(documentGuid).IsRepetition(documentGuid, rowGuid);
			public bool IsRepetition(Guid documentGuid, Guid rowGuid, out bool isFirstOccurence, out int numberOfOccurences) =>
				RepDetectDocument(documentGuid).IsRepetition(documentGuid, rowGuid, out isFirstOccurence, out numberOfOccurences);

			public bool DocumentHasVersionHistory(Guid documentGuid) => project.VersionController != null && info(documentGuid) != null && project.VersionController.HasVersionHistory(info(documentGuid));
			public RentaZo.Translation.Storage.ISqlCeStorageService StorageService => project.StorageService;
			public string ProjectDirectory => project.ProjectDirectory;
			public RentaZo.Translation.LockedRowSpellingErrorAction LockedRowSpellingErrorAction { get => project.LockedRowSpellingErrorAction; set => project.LockedRowSpellingErrorAction = value; }
			public bool SpellcheckLockedRows { get => project.SpellcheckLockedRows; set => project.SpellcheckLockedRows = value; }
			public bool SpellcheckWrapAround { get => project.SpellcheckWrapAround; set => project.SpellcheckWrapAround = value; }
			public bool IsLocalProject => project.IsLocalProject;
			public ushort RoleForLocalProject => project.RoleForLocalProject;
			public bool IsLocalCopyProject => project.IsLocalCopyProject;
			public bool LocalCopyAutoSyncToServer => project.IsLocalCopyProject && project.connectedToServerProject;
			/// <summary>A local copy sends and fetches the documents' changes through the server; a local project has nothing to sync.</summary>
			public RentaZo.Translation.SyncResult SyncDocuments(List<Guid> docGuids, bool forceFullSynch = false)
			{
				if (!project.IsLocalCopyProject || !project.connectedToServerProject)
					return RentaZo.Translation.SyncResult.Nop;
				var result = new RentaZo.Project.LogicAndData.LocalCopyProject.DocumentSyncJob(project, docGuids).ExecuteSynhro();
				if (!result.Documents.Any(d => d.Result == RentaZo.Translation.SynchronizationResults.Success))
					return RentaZo.Translation.SyncResult.Nop;
				return forceFullSynch ? RentaZo.Translation.SyncResult.FullDocument : RentaZo.Translation.SyncResult.QuickDocument;
			}
			/// <summary>The document's division infos (workflow of each division) go to storage with its workflow info.</summary>
			public void SaveChangedDivisionInfos(Guid documentGuid, RentaZo.Translation.Storage.SavePreferences savePref)
			{
				var tdi = info(documentGuid);
				if (tdi != null && tdi.HasAssignedDivisions)
					project.StorageService.SaveDocumentWorkflowInfo(tdi.DocumentInfo, tdi.WorkflowInfo, savePref);
			}
			public IDocumentSliceInfo[] GetDocumentDivisionInfos(Guid documentGuid) => info(documentGuid)?.AssignedDivisions?.Cast<IDocumentSliceInfo>().ToArray() ?? new IDocumentSliceInfo[0];
			public bool IsProjectClosing => project.isClosing;
			public void CreateDocumentMinor(Guid documentGuid, MinorVersionCreateParams createParams) => project.VersionController.CreateMinor(info(documentGuid).DocumentInfo, createParams);
			public void RevertToMinorVersion(Guid documentGuid, int minorVersionToRevertTo) => project.VersionController.RevertDocumentMinorVersion(info(documentGuid).DocumentInfo, minorVersionToRevertTo);
			public MajorVersionInfo GetDocumentCurrentVersion(Guid DocumentGuid) => project.VersionController.GetDocumentCurrentVersion(info(DocumentGuid).DocumentInfo);
			public RentaZo.Translation.TranslationDocumentCore LoadDocumentMinorVersion(Guid documentGuid, int majorVersion, int minorVersion) => project.VersionController.LoadMinorVersion(info(documentGuid).DocumentInfo, majorVersion, minorVersion);
			public List<TranslationRow> GetRowVersionHistory(Guid documentGuid, Guid rowId) => project.VersionController.GetRowVersionHistory(info(documentGuid).DocumentInfo, rowId);
			public DocumentInfo GetDocumentInfo(Guid documentGuid) => info(documentGuid)?.DocumentInfo;
			public string GetDocumentQualifiedName(Guid documentGuid) => info(documentGuid)?.DocumentInfo.CalculateQualifiedName(project.RelativePathBase);
			public string RelativePathBase => project.RelativePathBase;

			public void OpenDocumentAndJumpToRow(Guid documentGuid, int rowIndex)
			{
				var tdi = info(documentGuid);
				if (tdi != null && project.ShowTranslationDocument(tdi))
					((RentaZo.Translation.TranslationControl)tdi.Document.DocumentControl).JumpToRow(rowIndex);
			}

			public string SourceLangCode => project.SourceLangCode;

			public Roles UserRoleForTM(Guid documentGuid, int rowIndex, out bool changeable)
			{
				changeable = true;
				switch (UserRoleForDocumentForConfirm(documentGuid, rowIndex))
				{
					case DocumentAssignmentRoles.Reviewer1: return Roles.Reviewer1;
					case DocumentAssignmentRoles.Reviewer2: return Roles.Reviewer2;
					default: return Roles.Translator;
				}
			}

			public Roles RoleForConfirm { get => project.RoleForConfirm; set => project.RoleForConfirm = value; }
			public EditionTypes StrongestEditionAtOpen { get; } = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient))?.EditionType ?? EditionTypes.Community;
			public void InitSegmentationHandlers(string targetLangCode) => project.TranslationEnvironments[targetLangCode].PrepareSegmentationHandlerForSourceAndTarget(project.SegmentationRuleResources);
			public bool IsProjectNotFoundOrArchived => project.isProjectNotFoundOrArchived;
			public bool SourceTextEditingIsAllowed => !project.IsLocalCopyProject || project.ProjectInfo.ServerProjectConnectInfo.SourceTextEditingIsAllowed;
		}
	
		#region Local copy sync: added languages and open views

		/// <summary>
		/// Adds the target language of <paramref name="options"/> to this local project (nothing when
		/// it has it already) and saves the project file. Written from its callers (the local copy sync).
		/// </summary>
		public void AddLanguage(AddLanguageOptions options)
		{
			if (string.IsNullOrEmpty(options.LangCode) || ProjectInfo.CoreInfo.TargetLangCodes.Contains(options.LangCode))
				return;

			ProjectInfo.CoreInfo.TargetLangCodes.Add(options.LangCode);
			RentaZo.ApplicationFramework.MainWindowManager.Instance.OnSaveDocument(this, ProjectDirectory);
		}

		/// <summary>
		/// After a sync wrote the given documents straight to the project database, the open views that
		/// show rows of them take the new content of those rows (read from the database).
		/// </summary>
		public static void UpdateOpenViews(IEnumerable<Guid> documentGuids)
		{
			var project = RentaZo.Application.RentaZoApp.Instance.CurrentProject;
			var synced = new HashSet<Guid>(documentGuids);
			if (project == null || synced.Count == 0)
				return;

			foreach (var view in openViewsShowing(synced))
			{
				using (var scope = new RentaZo.Project.LogicAndData.TranslationDocCoreReadonlyScope(project))
				{
					foreach (Guid memberGuid in view.ViewInfo.MemberDocuments.Where(synced.Contains))
					{
						var member = scope.OpenDocument(memberGuid);
						refreshViewRows(view, member.Length, i => member[i]);
					}
				}
			}
		}

		/// <summary>
		/// The open <paramref name="view"/> takes the content of the rows it shares with the document
		/// that was just synced (<paramref name="doc"/>); a view without rows of it is left as it is.
		/// </summary>
		public static void RefreshViewFromRecentlySyncedDocument(RentaZo.Translation.TranslationDocument view, RentaZo.Translation.DocumentAccessor.DocAccessorForSynchronization doc)
		{
			if (view == null || !view.IsView || !view.ViewInfo.MemberDocuments.Contains(doc.DocumentGuid))
				return;

			refreshViewRows(view, doc.RowCount, doc.GetRow);
		}

		private static IEnumerable<RentaZo.Translation.TranslationDocument> openViewsShowing(HashSet<Guid> documentGuids)
			=> RentaZo.ApplicationFramework.MainWindowManager.Instance.OpennedDocuments
				.OfType<RentaZo.Translation.TranslationDocument>()
				.Where(d => d.IsView && d.ViewInfo.MemberDocuments.Any(documentGuids.Contains))
				.ToList();

		/// <summary>Copies the given rows into the view's rows of the same segment and redraws the view.</summary>
		private static void refreshViewRows(RentaZo.Translation.TranslationDocument view, int rowCount, Func<int, RentaZo.CoreStructures.TranslationRow> getRow)
		{
			var rowsById = new Dictionary<Guid, RentaZo.CoreStructures.TranslationRow>();
			for (int n = 0; n < rowCount; n++)
			{
				var row = getRow(n);
				rowsById[row.RowID] = row;
			}

			InvokeHelper.SyncInvoke(view.DocumentControl, () =>
			{
				var viewRows = view.Accessor.GetDocSyncAccessor(false, false);
				bool changed = false;
				for (int n = 0; n < viewRows.RowCount; n++)
				{
					if (rowsById.TryGetValue(viewRows.GetRow(n).RowID, out var synced))
					{
						viewRows.UpdateRowFromServerSynchInfo(n, synced);
						changed = true;
					}
				}
				if (changed)
					(view.DocumentControl as RentaZo.Translation.TranslationControl)?.ForceUpdateFullView();
			});
		}

		#endregion

		#region Language Terminal finances (written from the local finances model, TabDocuments/Finances/LocalFinancesModel)

		/// <summary>
		/// For each document of the project, when its most recent analysis report was created; documents with no
		/// analysis report are left out.
		/// </summary>
		public Dictionary<Guid, DateTime> GetMostRecentAnalysisReportCreationTimes()
		{
			var result = new Dictionary<Guid, DateTime>();
			foreach (ProjectTranslationDocumentInfo document in TranslationInfos)
			{
				var analyses = ReportController.ListReportsForDocument(document.DocumentGuid)
					.Where(r => r.ReportType == RentaZo.Project.POVReports.ReportType.Analysis).ToList();
				if (analyses.Count > 0)
				{
					result[document.DocumentGuid] = analyses.Max(r => r.Created);
				}
			}
			return result;
		}

		/// <summary>
		/// Delivers the given documents to the Language Terminal through the delivery job, whose dialog asks which
		/// files (bilingual, exported, source) to send; assembleToBilingualAndExport false, the only value its caller
		/// passes, leaves that choice to the dialog.
		/// </summary>
		public void DeliverToLanguageTerminal(ProjectTranslationDocumentInfo[] documents, bool assembleToBilingualAndExport)
		{
			new RentaZo.Project.LogicAndData.DeliverToLTJob(this, documents).DeliverToLT(ThreadParentFormHelper.ApplicationMainForm?.AsForm());
		}

		#endregion
	}
}
