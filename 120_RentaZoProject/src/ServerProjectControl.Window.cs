using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject;
using RentaZo.Project.ServerProject.ConnectServerProject;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Security;
using DesignHelper = Bridarix.Utils.DesignHelper;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// The document window of a server project (RentaZoDocTypeManager opens it by the name
	/// "RentaZo.Project.ServerProjectControl,RentaZo.Project"; ManageOnlineProjectForm hosts it). No part
	/// holds it: written from its callers (the server project document and its pages, the online project
	/// window and its manager): the target-language selector, a tab for each category page the callers
	/// reach (overview, translations, people, history, reports, settings), the Apply button that sends the
	/// pending changes, the window's status bar and the commands whose state the callers refresh.
	/// The packages, files (storage), TM, termbase, LiveDocs and Muse pages are not written: no caller
	/// reaches them through this control.
	/// ServerProjectControl.cs holds the rest (the delegate its compiling callers use); when this file comes in
	/// with the server project document, that file's base (DocumentControl) gives way to this one's.
	/// </summary>
	public partial class ServerProjectControl : ProjectControlBase
	{
		private readonly Label lblTargetLang = new Label { AutoSize = true, Dock = DockStyle.Left };
		private readonly ComboBox cmbTargetLang = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 200 };
		private readonly TabControl tabCategories = new TabControl { Dock = DockStyle.Top, Height = 24 };
		private readonly Panel pnlMainCategory = new Panel { Dock = DockStyle.Fill };
		private readonly Button btnApply = new Button { Dock = DockStyle.Right, Enabled = false, AutoSize = true };

		/// <summary>The categories shown, in tab order; fixed when the document is attached.</summary>
		private readonly List<MainCatSelectorCategories> categories = new List<MainCatSelectorCategories>();
		private readonly Dictionary<MainCatSelectorCategories, Control> pages = new Dictionary<MainCatSelectorCategories, Control>();
		private MainCatSelectorCategories? currentCategory;

		private ServerProjectOverviewControl overview;
		private ServerProjectDocumentsControl translations;
		private ServerProjectPeopleControl people;
		private ServerProjectHistoryControl history;
		private ServerProjectReportsControl reports;
		private ServerProjectSettingsControl settings;

		/// <summary>Set when the people data changed; the people page reloads it the next time it is shown.</summary>
		private bool peopleDataInvalid = true;

		private ToolStripStatusLabel tsServerNameVal, tsUserNameVal, tsProjectVal, tsStatus, tsSelected, tsSelectedFoldersSize,
			tsSelectedDocsSize, tsSelectedSize, tsSelectedProgressT, tsSelectedProgressR1, tsSelectedProgressR2;

		public ServerProjectControl()
		{
			if (DesignHelper.IsDesigning()) return;

			lblTargetLang.Text = RentaZoResourceManager.Instance.GetString("Project.TargetLanguage");
			btnApply.Text = RentaZoResourceManager.Instance.GetString("ServerProjectControl.Apply");
			Panel top = new Panel { Dock = DockStyle.Top, Height = 26 };
			top.Controls.Add(cmbTargetLang);
			top.Controls.Add(lblTargetLang);
			top.Controls.Add(btnApply);
			Controls.Add(pnlMainCategory);
			Controls.Add(tabCategories);
			Controls.Add(top);
			cmbTargetLang.SelectedIndexChanged += (s, e) =>
			{
				Language lang = cmbTargetLang.SelectedItem as Language;
				if (Document != null && Document.CurrentTargetLangCode != lang?.LangCode)
					Document.CurrentTargetLang = lang;
			};
			tabCategories.SelectedIndexChanged += (s, e) =>
			{
				if (tabCategories.SelectedIndex >= 0 && tabCategories.SelectedIndex < categories.Count)
					showPage(categories[tabCategories.SelectedIndex]);
			};
			btnApply.Click += (s, e) => applyChanges();
		}

		public new ServerProjectDocument Document => (ServerProjectDocument)document;

		protected override ComboBox ComboCurrentTargetLang => cmbTargetLang;

		protected override Label LabelTargetLang => lblTargetLang;

		#region Opening and closing

		protected override void OnDocumentAttached()
		{
			base.OnDocumentAttached();
			if (Document == null || translations != null)
				return;

			categories.AddRange(new[] { MainCatSelectorCategories.Overview, MainCatSelectorCategories.Translations, MainCatSelectorCategories.People,
				MainCatSelectorCategories.History, MainCatSelectorCategories.Reports, MainCatSelectorCategories.Settings });
			foreach (MainCatSelectorCategories category in categories)
				tabCategories.TabPages.Add(RentaZoResourceManager.Instance.GetString("Project.Category." + category));

			// The translations list is built at once: the selection, status bar and document
			// commands go through it before its tab is ever shown.
			translations = (ServerProjectDocumentsControl)getPage(MainCatSelectorCategories.Translations);
			translations.Init(Document);
			translations.AddPeople = () => SelectCategory(MainCatSelectorCategories.People);

			InitCommandTable();
			UpdateCurrentLanguageSelector();
			SelectLangInLanguageSelector(Document.CurrentTargetLangCode);

			// A project opened from a notification (e-mail, alert) jumps to the documents named.
			if (Document.SelectDocumentIds != null && Document.SelectDocumentIds.Count > 0)
				GoToDocuments(Document.SelectDocumentIds);
			else
				SelectCategory(MainCatSelectorCategories.Overview);

			SetLaunchLinkButtonState();
			UpdateCheckoutButtonState();
			SetApplyButtonState(Document.Changed);
		}

		protected override bool OnClose(bool closeApp)
		{
			if (currentCategory == MainCatSelectorCategories.Settings)
				settings?.OnClose();
			return base.OnClose(closeApp);
		}

		/// <summary>
		/// Releases the pages' hosted WPF views and handlers; the online project window calls it when it
		/// closes.
		/// </summary>
		public void CleanUp()
		{
			overview?.CleanUp();
			translations?.CleanUp();
			people?.CleanUp();
			history?.CleanUp();
			settings?.OnClose();
		}

		#endregion

		#region Category pages

		/// <summary>Shows the page of the category (building it on first use) and selects its tab.</summary>
		public void SelectCategory(MainCatSelectorCategories category)
		{
			int index = categories.IndexOf(category);
			if (index < 0)
				return;
			if (tabCategories.SelectedIndex != index)
				tabCategories.SelectedIndex = index; // raises showPage
			else
				showPage(category);
		}

		/// <summary>Selects the category of the settings page with the given id ("MTSettings", "General", ...).</summary>
		public void SelectSettingsSubCategory(string categoryId)
		{
			SelectCategory(MainCatSelectorCategories.Settings);
			HorizontalCategorySelector selector = settings?.Controls.OfType<HorizontalCategorySelector>().FirstOrDefault();
			if (selector != null)
				selector.SelectedCategoryId = categoryId;
		}

		private void showPage(MainCatSelectorCategories category)
		{
			// Nothing is shown before the document is attached (adding the tabs selects the first one).
			if (Document == null || translations == null || category == currentCategory)
				return;
			Control page = getPage(category);
			if (currentCategory.HasValue && pages.TryGetValue(currentCategory.Value, out Control shown) && shown != page)
			{
				if (currentCategory == MainCatSelectorCategories.Settings)
					settings.OnClose();
				shown.Visible = false;
			}
			currentCategory = category;
			page.Visible = true;
			onPageSelected(category);
			updateCategoryRelatedCommandUI();
			UpdateStatusBars();
		}

		/// <summary>What a page needs each time it is shown: its data fetched again if invalidated.</summary>
		private void onPageSelected(MainCatSelectorCategories category)
		{
			switch (category)
			{
				case MainCatSelectorCategories.Overview:
					overview.RefreshData();
					break;
				case MainCatSelectorCategories.Translations:
					translations.FocusDocumentGrid();
					break;
				case MainCatSelectorCategories.People:
					if (peopleDataInvalid)
					{
						people.RefreshData();
						peopleDataInvalid = false;
					}
					break;
				case MainCatSelectorCategories.History:
					history.OnSelected();
					break;
				case MainCatSelectorCategories.Reports:
					reports.RefreshData();
					break;
				case MainCatSelectorCategories.Settings:
					settings.CategorySelected();
					break;
			}
		}

		/// <summary>The page of the category; built, filled with the document and added hidden the first time.</summary>
		private Control getPage(MainCatSelectorCategories category)
		{
			if (pages.TryGetValue(category, out Control page))
				return page;
			switch (category)
			{
				case MainCatSelectorCategories.Overview:
					page = overview = new ServerProjectOverviewControl();
					break;
				case MainCatSelectorCategories.Translations:
					page = translations = new ServerProjectDocumentsControl();
					break;
				case MainCatSelectorCategories.People:
					page = people = new ServerProjectPeopleControl();
					break;
				case MainCatSelectorCategories.History:
					page = history = new ServerProjectHistoryControl();
					break;
				case MainCatSelectorCategories.Reports:
					page = reports = new ServerProjectReportsControl();
					break;
				case MainCatSelectorCategories.Settings:
					page = settings = new ServerProjectSettingsControl();
					break;
				default:
					throw new ArgumentException("Invalid category selected.");
			}
			page.Visible = false;
			page.Dock = DockStyle.Fill;
			pnlMainCategory.Controls.Add(page);
			pages.Add(category, page);

			// The pages are given the document once they sit in the window (the reports page takes
			// its parent form when the document is set).
			switch (category)
			{
				case MainCatSelectorCategories.Overview: overview.ServerProjectDocument = Document; break;
				case MainCatSelectorCategories.People: people.SetServerProjectDocument(Document); break;
				case MainCatSelectorCategories.History: history.Document = Document; break;
				case MainCatSelectorCategories.Reports: reports.ServerProjectDocument = Document; break;
				case MainCatSelectorCategories.Settings:
					settings.Document = Document;
					settings.ServerURL = Document.ServerURLForServerProject;
					settings.CurrentTargetLangChanged();
					break;
			}
			return page;
		}

		/// <summary>Commands go to the page shown (the translations list) besides this control.</summary>
		public override IEnumerable<CommandControl> GetActiveChildren()
		{
			if (currentCategory.HasValue && pages.TryGetValue(currentCategory.Value, out Control page) && page is CommandControl commandPage)
				return new[] { commandPage };
			return new CommandControl[0];
		}

		#endregion

		#region Commands

		protected override void InitCommandTable()
		{
			commandBindingHelper = new CommandBindingHelper(CommandBindingTable);
			addCommandBindingWithAction(AppCommands.LaunchProject, () =>
			{
				if (Document.LaunchProject())
					InvalidateOverviewData();
			});
			addCommandBindingWithAction(AppCommands.OnlinePMOpenLocalCopy, OnOpenLocalCopy);
			addCommandBindingWithAction(AppCommands.OnlinePMCheckOutLocalCopy, () => OnCheckoutProject(false));
			addCommandBindingWithAction(AppCommands.OnlinePMCheckOutReadOnlyLocalCopy, () => OnCheckoutProject(true));
			addCommandBindingWithAction(AppCommands.ProjectOverview, () => SelectCategory(MainCatSelectorCategories.Overview));
			addCommandBindingWithAction(AppCommands.TranslationDocuments, () => SelectCategory(MainCatSelectorCategories.Translations));
			addCommandBindingWithAction(AppCommands.People, () => SelectCategory(MainCatSelectorCategories.People));
			addCommandBindingWithAction(AppCommands.ProjectSettings, () => SelectCategory(MainCatSelectorCategories.Settings));
		}

		protected override void handleUpdateCommandUI()
		{
			base.handleUpdateCommandUI();
			safeSetCheckedCommandBinding(AppCommands.ProjectOverview, currentCategory == MainCatSelectorCategories.Overview);
			safeSetCheckedCommandBinding(AppCommands.TranslationDocuments, currentCategory == MainCatSelectorCategories.Translations);
			safeSetCheckedCommandBinding(AppCommands.People, currentCategory == MainCatSelectorCategories.People);
			safeSetCheckedCommandBinding(AppCommands.ProjectSettings, currentCategory == MainCatSelectorCategories.Settings);
		}

		/// <summary>The Apply button is enabled while the document holds changes not yet sent to the server.</summary>
		public void SetApplyButtonState(bool setEnabled)
		{
			invokeOnOwnThread(() => btnApply.Enabled = setEnabled);
		}

		/// <summary>The project can be launched while it is not launched (distributed) yet.</summary>
		public void SetLaunchLinkButtonState()
		{
			invokeOnOwnThread(() =>
			{
				ServerProjectInfo info = Document?.ServerProjectInfo;
				if (info != null)
					safeSetEnabledCommandBinding(AppCommands.LaunchProject, !info.IsDistributed);
			});
		}

		/// <summary>"Open local copy" is offered when this computer holds the authoritative local copy of the project.</summary>
		public void UpdateCheckoutButtonState()
		{
			invokeOnOwnThread(() => safeSetEnabledCommandBinding(AppCommands.OnlinePMOpenLocalCopy, findLocalCopy() != null));
		}

		public void UpdateCommandUIPublic()
		{
			UpdateCommandUI();
		}

		/// <summary>The translations list's selection changed: its commands and the selection figures on the status bar follow.</summary>
		public void UpdateCommandUiRelatedToDocSelection()
		{
			UpdateCommandUI();
			CommandManager.Instance.UpdateCommandUIStates();
			updateSelectionStatus();
		}

		private void applyChanges()
		{
			// The pages check what they hold before anything is sent.
			if (people != null && !people.Validate())
				return;
			if (settings != null && !settings.Validate())
				return;
			if (Document.ApplyChanges())
			{
				ReInit(false);
				InvalidateOverviewData();
				InvalidatePeopleData(false);
			}
		}

		private ProjectAdminInfoBlock findLocalCopy()
		{
			if (Document == null)
				return null;
			return ProjectRegisty.projectList.FirstOrDefault(info => info.LocalCopyInfo != null && info.AuthoritativeLocalCopy
				&& info.LocalCopyInfo.ServerProjectGuid.Equals(Document.ServerProjectGuid));
		}

		/// <summary>Checks out a local copy of this project: the check-out dialog opens with the project preselected.</summary>
		public void OnCheckoutProject(bool readOnlyCheckout = false)
		{
			string serverUrl = Document.ServerURLForServerProject;
			ConnectServerProjectFormParams checkoutParams = new ConnectServerProjectFormParams(serverUrl, Document.ServerProjectGuid,
				ClientSessionManager.Instance.GetUserName(serverUrl), readOnlyCheckout);
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(() =>
			{
				((IClientApplication)ClientApplication.Instance).ConnectServerProjectWithResult(checkoutParams);
				ManageOnlineProjectManager.Instance.RefreshOnlineProjectWindowCheckoutButton(checkoutParams.PreselectedProjectGuid);
			});
		}

		/// <summary>Opens the authoritative local copy of this project in the main window.</summary>
		public void OnOpenLocalCopy()
		{
			ProjectAdminInfoBlock localCopy = findLocalCopy();
			if (localCopy == null)
			{
				UpdateCheckoutButtonState();
				return;
			}
			string projectFilePath = ProjectDocument.GetProjectFilePath(localCopy.ProjectFolderFullPath);
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(() => ((IClientApplication)ClientApplication.Instance).OpenProject(projectFilePath));
		}

		/// <summary>Imports the files dropped on the translations list, as the Import command does.</summary>
		public void OnDragDropTranslationDocument(string[] fileNames)
		{
			if (fileNames == null || fileNames.Length == 0 || !Document.WarnUserOfPendingChanges())
				return;
			ServerImportController importController = new ServerImportController(Document) { SourceFiles = fileNames };
			if (!importController.Prepare(ParentForm))
				return;
			var status = ServerProjectJobExecuter.QueueProjectSpecificJob(importController, ParentForm, Document.ServerProjectGuid, Document.Name, waitUntilReady: true);
			if (status.IsFinished)
			{
				ReInit(true);
				InvalidateOverviewData();
				if (importController.Reports != null)
				{
					string[] checkedDocIdsToRemove = ImportReportHandler.ShowImportReport(importController.Reports, ParentForm);
					importController.RemoveDocuments(ParentForm, checkedDocIdsToRemove);
				}
			}
			else
			{
				importController.RefreshDocumentListWhenFinished();
			}
			UpdateCommandUI();
		}

		#endregion

		#region Called by the document and its pages

		/// <summary>Reloads the translations list (from the server unless told otherwise).</summary>
		public void ReInit(bool reInitFromTheServer = true)
		{
			translations?.ReInit(reInitFromTheServer);
			UpdateCommandUI();
		}

		/// <summary>The settings page shows the resources of the type again (its registry was reloaded).</summary>
		public void ReInitResourcePage(string resourceTypeName)
		{
			settings?.ReInitResourcePage(resourceTypeName);
		}

		/// <summary>The overview fetches its data again, at once if it is shown, else when it is shown next.</summary>
		public void InvalidateOverviewData()
		{
			invokeOnOwnThread(() =>
			{
				if (overview == null)
					return;
				overview.InvalidateData();
				if (currentCategory == MainCatSelectorCategories.Overview)
					overview.RefreshData();
			});
		}

		/// <summary>
		/// The people page shows the project's users again, at once if it is shown, else when it is shown
		/// next. With <paramref name="reActivateUserGrantTPRO"/> the users (with their licence grants) are
		/// first fetched again from the server, where an operation has changed them.
		/// </summary>
		public void InvalidatePeopleData(bool reActivateUserGrantTPRO)
		{
			if (reActivateUserGrantTPRO)
				Document.ReInitPeopleData();
			peopleDataInvalid = true;
			if (people != null && currentCategory == MainCatSelectorCategories.People)
			{
				people.RefreshData();
				peopleDataInvalid = false;
			}
		}

		/// <summary>The project's users changed: the translations list shows the new ones in its assignment columns.</summary>
		public void OnProjectUsersChanged()
		{
			translations?.OnProjectUsersChanged();
		}

		/// <summary>The languages and roles of the users (auto-assignment) changed: the overview fetches its data again.</summary>
		public void OnLanguagesAndRolesChanged()
		{
			InvalidateOverviewData();
		}

		public void OnCurrentTargetLanguageChanged()
		{
			SelectLangInLanguageSelector(Document.CurrentTargetLangCode);
			if (translations != null)
				translations.CurrentTargetLangIsoCode = Document.CurrentTargetLangCode;
			people?.OnCurrentTargetLangChanged();
			settings?.CurrentTargetLangChanged();
		}

		/// <summary>The names of the documents (or divisions) selected in the translations list, by id.</summary>
		public Dictionary<Guid, string> GetSelectedDocOrDivisionNames(bool skipDivisions = false)
		{
			if (translations == null)
				return new Dictionary<Guid, string>();
			return translations.GetSelectedTranslationDocuments(skipDivisions);
		}

		public void GoToDocuments(List<Guid> documentGuids)
		{
			SelectCategory(MainCatSelectorCategories.Translations);
			translations.GoToDocuments(documentGuids);
		}

		/// <summary>Selects the document of this name and target language in the translations list.</summary>
		public void GoToDocument(string documentName, string langIsoCode)
		{
			ServerProjectTranslationDocInfo2 doc = Document.ServerProjectDetailedInfo.Documents.FirstOrDefault(d => d.Name == documentName && d.TargetLangCode == langIsoCode);
			if (doc == null)
				return;
			SelectCategory(MainCatSelectorCategories.Translations);
			translations.GoToDocument(doc.DocumentGuid);
		}

		/// <summary>Shows the history page filtered to the user and document.</summary>
		public void ShowFilteredHistory(string userName, string documentName)
		{
			SelectCategory(MainCatSelectorCategories.History);
			history.ShowFilteredHistory(userName, documentName);
		}

		/// <summary>Shows the reports page with the report open.</summary>
		public void OpenReport(Guid reportId)
		{
			SelectCategory(MainCatSelectorCategories.Reports);
			reports.OpenReport(reportId);
		}

		#endregion

		#region Status bar

		/// <summary>The status bar labels of the online project window this control fills from now on.</summary>
		public void SetStatusStrips(ToolStripStatusLabel serverName, ToolStripStatusLabel userName, ToolStripStatusLabel project, ToolStripStatusLabel status,
			ToolStripStatusLabel selected, ToolStripStatusLabel selectedFoldersSize, ToolStripStatusLabel selectedDocsSize, ToolStripStatusLabel selectedSize,
			ToolStripStatusLabel selectedProgressT, ToolStripStatusLabel selectedProgressR1, ToolStripStatusLabel selectedProgressR2)
		{
			tsServerNameVal = serverName;
			tsUserNameVal = userName;
			tsProjectVal = project;
			tsStatus = status;
			tsSelected = selected;
			tsSelectedFoldersSize = selectedFoldersSize;
			tsSelectedDocsSize = selectedDocsSize;
			tsSelectedSize = selectedSize;
			tsSelectedProgressT = selectedProgressT;
			tsSelectedProgressR1 = selectedProgressR1;
			tsSelectedProgressR2 = selectedProgressR2;
			UpdateStatusBars();
		}

		/// <summary>The server, user and project names, and the figures of the documents selected in the translations list.</summary>
		public override void UpdateStatusBars()
		{
			if (tsServerNameVal == null || Document == null)
				return;
			string serverUrl = Document.ServerURLForServerProject;
			StatusbarHelper.UpdateStatusStripItemText(tsServerNameVal, serverUrl);
			StatusbarHelper.UpdateStatusStripItemText(tsUserNameVal, ClientSessionManager.Instance.GetUserName(serverUrl));
			StatusbarHelper.UpdateStatusStripItemText(tsProjectVal, Document.ServerProjectDetailedInfo.Name);
			updateSelectionStatus();
		}

		/// <summary>The selection figures are shown while the translations list is.</summary>
		private void updateSelectionStatus()
		{
			if (tsSelected == null || translations == null)
				return;
			bool visible = currentCategory == MainCatSelectorCategories.Translations;
			foreach (ToolStripItem item in new ToolStripItem[] { tsSelected, tsSelectedFoldersSize, tsSelectedDocsSize, tsSelectedSize, tsSelectedProgressT, tsSelectedProgressR1, tsSelectedProgressR2 })
				StatusbarHelper.UpdateStatusStripItemVisible(item, visible);
			if (!visible)
				return;

			translations.GetStaticsForSelectedItems(out int folders, out int documents, out float? size, out int progressT, out int progressR1, out int progressR2);
			StatusbarHelper.UpdateStatusStripItemText(tsSelected, RentaZoResourceManager.Instance.GetTrickyString("StatusBar.Selected", null));

			// Folder counts mean nothing in the flat list.
			bool isFlatView = translations.IsFlatViewSelected();
			StatusbarHelper.UpdateStatusStripItemVisible(tsSelectedFoldersSize, !isFlatView);
			if (!isFlatView)
				StatusbarHelper.UpdateStatusStripItemText(tsSelectedFoldersSize, string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedFoldersSize", null), folders));
			StatusbarHelper.UpdateStatusStripItemText(tsSelectedDocsSize, string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedDocumentsSize", null), documents));

			string text = null;
			switch (UserApplicationData.Instance.ProgressCalculationMode)
			{
				case ProgressCalculationMode.Segments:
					text = RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.Segments", null);
					break;
				case ProgressCalculationMode.Words:
					text = RentaZoResourceManager.Instance.GetTrickyString(UserApplicationData.Instance.UseWeightedCounts ? "StatusBar.SelectedSize.WeightedWords" : "StatusBar.SelectedSize.Words", null);
					break;
				case ProgressCalculationMode.Characters:
					text = RentaZoResourceManager.Instance.GetTrickyString(UserApplicationData.Instance.UseWeightedCounts ? "StatusBar.SelectedSize.WeightedChars" : "StatusBar.SelectedSize.Chars", null);
					break;
			}
			if (text != null)
			{
				// No size means the weighted counts are not available: "?" with a tooltip saying so.
				StatusbarHelper.UpdateStatusStripItemText(tsSelectedSize, string.Format(text, size.HasValue ? size.Value.ToString("0") : "?"));
				tsSelectedSize.ToolTipText = !size.HasValue
					? RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedSize.NoWeightedCounts.Tooltip", null)
					: RentaZoResourceManager.Instance.GetTrickyString(UserApplicationData.Instance.UseWeightedCounts ? "StatusBar.SizeCalculationMode.Weighted" : "StatusBar.SizeCalculationMode.Total", null);
			}
			StatusbarHelper.UpdateStatusStripItemText(tsSelectedProgressT, string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedProgress.Translator", null), progressT));
			StatusbarHelper.UpdateStatusStripItemText(tsSelectedProgressR1, string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedProgress.Reviewer1", null), progressR1));
			StatusbarHelper.UpdateStatusStripItemText(tsSelectedProgressR2, string.Format(RentaZoResourceManager.Instance.GetTrickyString("StatusBar.SelectedProgress.Reviewer2", null), progressR2));
		}

		#endregion

		/// <summary>The window runs on its own thread; callers on other threads (jobs, tasks) are passed to it.</summary>
		private void invokeOnOwnThread(Action action)
		{
			if (IsHandleCreated && InvokeRequired)
				BeginInvoke(action);
			else
				action();
		}
	}
}
