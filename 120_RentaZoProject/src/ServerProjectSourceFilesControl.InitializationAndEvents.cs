/*
 * Hosts a WPF list of a server project's translation documents inside a WinForms control and
 * routes its events, context menu and commands. The constructor wires the context menu and command
 * table, and Initialize binds the control once to a ServerProjectDocument, builds the grid through
 * InitializeTranslationGrid and subscribes to document refresh events. A refresh reloads the list
 * at once while the control is visible; otherwise it sets updateNeeded, and the reload runs when
 * the control becomes visible again. Menu handlers toggle expansion, change the progress mode kept
 * in UserApplicationData and broadcast refresh events, divide a document, and export selections to
 * HTML with file name conflict handling. CleanUp undoes the wiring made by
 * InitializeTranslationGrid.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Common.Framework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Language = RentaZo.Languages.Language;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Project
{
  internal partial class ServerProjectSourceFilesControl : CommandControl, IServerTranslationDocCommandHandler
  {
    /// <summary>
    /// Returns true only when at least one document is selected and every selected document uses
    /// the XML converter filter. The count check is needed because All returns true on an empty
    /// sequence, so an empty selection would otherwise count as all-XML.
    /// </summary>
    private bool checkOnlyXMLFilesInSelection()
    {
      ServerProjectTranslationDocInfoCollection2 selectedDocuments = this.GetSelectedDocuments();
      if (selectedDocuments.Count > 0)
        return ((IEnumerable<ServerProjectTranslationDocInfo2>) selectedDocuments).All<ServerProjectTranslationDocInfo2>((Func<ServerProjectTranslationDocInfo2, bool>) (d => d.FilterName == "RentaZo.DocConverters.XML.XMLConverter"));
      return false;
    }

    /// <summary>
    /// Shows an OK-only warning with localized caption and message text; the dialog result is cast
    /// and discarded, since only one button can be pressed.
    /// </summary>
    private static void ShowInvalidMiroNexAddressMessageBox()
    {
      string str1 = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Caption");
      string str2 = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Message");
      int num = (int) MessageBox.Show(str2, str1, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    /// <summary>
    /// Under the designer the method returns right after InitializeComponent, so no runtime
    /// services, menu handlers or command table are touched at design time. Passing initTexts as
    /// false skips localization of the control and its context menu items, which the public
    /// constructor always performs.
    /// </summary>
    protected ServerProjectSourceFilesControl(bool initTexts)
    {
      this.InitializeComponent();
      if (DesignHelper.IsDesigning())
        return;
      this.contextMenuStrip.Opening += new CancelEventHandler(this.contextMenuStrip_Opening);
      this.contextMenuStrip.Opened += new EventHandler(this.contextMenuStrip_Opened);
      this.InitCommandTable();
      this.setProgressCalculationMode();
      if (!initTexts)
        return;
      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), (Control) this);
      this.localizeContextMenuItems();
    }

    public ServerProjectSourceFilesControl()
      : this(true)
    {
    }

    /// <summary>
    /// Fills the details panel's five command slots, leaving the first and last empty. The assign
    /// command's CanExecute reads the Assign entry of the command table, so it stays enabled
    /// exactly when that entry is; pre-translate and image pack export carry no CanExecute
    /// condition.
    /// </summary>
    private void setDetailsCommands()
    {
      this.translationDocumentsViewModel.DetailsViewModel.SetCommands((ICommand) null, (ICommand) new RelayCommand((Action) (() => this.handleAssign()), (Func<bool>) (() => this.CommandBindingTable[AppCommands.Assign].IsEnabled)), (ICommand) new RelayCommand((Action) (() => this.handlePreTranslate())), (ICommand) new RelayCommand((Action) (() => this.handleExportImageLocalizationPack())), (ICommand) null);
    }

    /// <summary>
    /// Does nothing while the details panel is hidden; the visibility handler calls this again when
    /// the panel is shown, so the panel catches up with the current selection then.
    /// </summary>
    private void updateDetailsPanel()
    {
      if (!this.translationDocumentsViewModel.DetailsAreVisible)
        return;
      ServerProjectTranslationDocInfoCollection2 selectedDocuments = this.GetSelectedDocuments();
      // Passes only real documents from the selection (divisions are dropped by
      // GetSelectedDocuments) along with the project's full document list and project context.
      this.translationDocumentsViewModel.DetailsViewModel.Apply((IEnumerable<ServerProjectTranslationDocInfo2>) selectedDocuments, this.projectDocument.ServerProjectDetailedInfo.Documents, this.translationDocumentsViewModel.SelectionManager, this.projectDocument.SourceLangCode, this.projectDocument.ServerProjectGuid, this.projectDocument.ProjectManager, this.projectDocument.ServerProjectInfo);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string CurrentTargetLangIsoCode
    {
      set
      {
        // Setting the same value again is a no-op, so the view model is notified only on a real
        // change.
        if (!(this.currentTargetLangIsoCode != value))
          return;
        this.currentTargetLangIsoCode = value;
        // Null means all target languages are shown and the view model is always told true. For a
        // concrete code it gets true only when the project has more than one target language, e.g.
        // setting "de" on a project with just one target language passes false.
        if (this.currentTargetLangIsoCode == null)
        {
          this.languageMode = LanguageMode.AllLang;
          this.translationDocumentsViewModel.OnCurrentTargetLangChanged(true);
        }
        else
        {
          this.languageMode = LanguageMode.SelectedLang;
          this.translationDocumentsViewModel.OnCurrentTargetLangChanged(this.projectDocument.TargetLangCodes.Count > 1);
        }
      }
    }

    /// <summary>
    /// Runs once; later calls return without rebinding. The project document must be stored before
    /// InitializeTranslationGrid, which hands it to the new view model. The current language code
    /// is written to the field directly, so the property setter and its view model notification are
    /// bypassed; the view model does not exist yet at this point.
    /// </summary>
    public void Initialize(ServerProjectDocument projectDocument)
    {
      if (this.initialized)
        return;
      this.projectDocument = projectDocument;
      this.currentTargetLangIsoCode = projectDocument.CurrentTargetLangCode;
      this.InitializeTranslationGrid();
      // Subscribes to document refreshes for this server project's GUID; those arrive through
      // OnHandleUpdateGUIEvent.
      this.StartListening(GUIRefreshCategories.Document, projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid);
      this.UpdateCommandUI();
      this.initialized = true;
    }

    /// <summary>
    /// Reverses InitializeTranslationGrid: detaches the view model and drag handlers, cleans up the
    /// view, disposes the element host and clears both references. Any exception raised during this
    /// is caught and ignored, so the call never throws to its caller.
    /// </summary>
    public virtual void CleanUp()
    {
      try
      {
        if (this.translationDocumentsViewModel != null)
        {
          this.translationDocumentsViewModel.SelectionChanged -= new EventHandler(this.translationDocumentsViewModel_SelectionChanged);
          this.translationDocumentsViewModel.DisplayModeChanged -= new EventHandler(this.translationDocumentsViewModel_DisplayModeChanged);
          this.translationDocumentsViewModel.DetailsVisibilityChanged -= new EventHandler(this.translationDocumentsViewModel_DetailsVisibilityChanged);
        }
        if (this.translationDocumentsView != null)
        {
          this.translationDocumentsView.DragEnter -= new System.Windows.DragEventHandler(this.onDragEnter);
          this.translationDocumentsView.Drop -= new System.Windows.DragEventHandler(this.onDrop);
          this.translationDocumentsView.CleanUp();
        }
        ElementHostHelper.DisposeElementHost(this.ehDocumentGrid);
        this.translationDocumentsView = (ServerTranslationDocumentsView) null;
        this.ehDocumentGrid = (ElementHost) null;
        this.PerformLayout();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Clears updateNeeded first, so a deferred refresh is treated as handled even when
    /// reInitFromTheServer is false and only the view model is rebuilt from data already held by
    /// the project document.
    /// </summary>
    public virtual void ReInitDocumentList(bool reInitFromTheServer = true)
    {
      this.updateNeeded = false;
      if (reInitFromTheServer)
        this.projectDocument.ReInitServerProjectTranslationDocs();
      this.translationDocumentsViewModel.ReInit();
    }

    /// <summary>
    /// Wraps the single GUID in a list so the same SelectItems path is used as for several
    /// documents.
    /// </summary>
    public void GoToDocument(Guid documentGuid)
    {
      this.translationDocumentsViewModel.SelectItems(new List<Guid>()
      {
        documentGuid
      });
    }

    public void GoToDocuments(List<Guid> documentGuids)
    {
      this.translationDocumentsViewModel.SelectItems(documentGuids);
    }

    /// <summary>
    /// Maps each selected item's GUID to its display name, keyed by division GUID for divisions and
    /// by document GUID for documents. With skipDivisions set only documents are included.
    /// Dictionary.Add throws on a repeated key, so the selection is expected to hold each GUID
    /// once.
    /// </summary>
    public Dictionary<Guid, string> GetSelectedDocumentOrDivisionNames(bool skipDivisions = false)
    {
      Dictionary<Guid, string> dictionary = new Dictionary<Guid, string>();
      foreach (SelectedServerTranslationItem selectedDocumentsOrDivision in this.translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
      {
        if (selectedDocumentsOrDivision.IsDocumentDivision)
        {
          if (!skipDivisions)
            dictionary.Add(selectedDocumentsOrDivision.DivisionInfo.DivisionGuid, selectedDocumentsOrDivision.Name);
        }
        else
          dictionary.Add(selectedDocumentsOrDivision.DocInfo.DocumentGuid, selectedDocumentsOrDivision.Name);
      }
      return dictionary;
    }

    /// <summary>
    /// Forwards directly to the view model; all six out values come from it unchanged.
    /// </summary>
    public void GetStatisticsForSelectedItems(out int folderscount, out int documentsCount, out float? size, out int progressT, out int progressR1, out int progressR2)
    {
      this.translationDocumentsViewModel.GetStatisticsForSelectedItems(out folderscount, out documentsCount, out size, out progressT, out progressR1, out progressR2);
    }

    public HierarchicalListViewDisplayMode DisplayMode
    {
      get
      {
        return this.translationDocumentsViewModel.DisplayMode;
      }
    }

    /// <summary>
    /// While visible the list is reloaded from the server and the progress menu checks are
    /// resynchronized, each marshalled to the UI thread through Invoke when called from another
    /// thread. While hidden the work is only recorded in updateNeeded and performed by
    /// projectSourceFilesControl_VisibleChanged later.
    /// </summary>
    public override void OnHandleUpdateGUIEvent(GUIRefreshCategories cat, object eventArg)
    {
      if (this.Visible)
      {
        if (this.InvokeRequired)
          this.Invoke((Delegate) new MethodInvoker((() => { this.ReInitDocumentList(); })));
        else
          this.ReInitDocumentList(true);
        if (this.InvokeRequired)
          this.Invoke((Delegate) new MethodInvoker(this.setProgressCalculationMode));
        else
          this.setProgressCalculationMode();
      }
      else
        this.updateNeeded = true;
    }

    /// <summary>
    /// Change notification is suspended so the grid is not refreshed once per item while each item
    /// reacts to the user change; the finally block turns it back on even if one item throws.
    /// </summary>
    public void OnProjectUsersChanged()
    {
      try
      {
        this.translationDocumentsViewModel.suspendableObservableCollection.SuspendChangeNotification = true;
        this.translationDocumentsViewModel.suspendableObservableCollection.ToList<HierarchicalListViewItemViewModelBase>().ForEach((Action<HierarchicalListViewItemViewModelBase>) (i => ((object) i as ServerTranslationItemViewModelBase).OnProjectUsersChanged()));
      }
      finally
      {
        this.translationDocumentsViewModel.suspendableObservableCollection.SuspendChangeNotification = false;
      }
    }

    /// <summary>
    /// Safe to call after CleanUp or before the grid exists, because it returns when the view is
    /// null.
    /// </summary>
    public virtual void FocusDocumentGrid()
    {
      if (this.translationDocumentsView == null)
        return;
      this.translationDocumentsView.FocusDocumentGrid();
    }

    public void OnAutopilotTurnedOff()
    {
      this.UpdateCommandUI();
    }

    /// <summary>
    /// Order matters: handlers are attached before ReInit so the first load's events are handled,
    /// persisted settings are applied after items exist, and the view gets its DataContext before
    /// being placed in the ElementHost. The view model receives this control as its command
    /// handler.
    /// </summary>
    protected virtual void InitializeTranslationGrid()
    {
      this.translationDocumentsView = new ServerTranslationDocumentsView();
      this.translationDocumentsView.AllowDrop = true;
      this.translationDocumentsView.DragEnter += new System.Windows.DragEventHandler(this.onDragEnter);
      this.translationDocumentsView.Drop += new System.Windows.DragEventHandler(this.onDrop);
      this.translationDocumentsViewModel = new ServerTranslationDocumentsViewModel(this.projectDocument, (IServerTranslationDocCommandHandler) this, false);
      this.translationDocumentsViewModel.SelectionChanged += new EventHandler(this.translationDocumentsViewModel_SelectionChanged);
      this.translationDocumentsViewModel.DisplayModeChanged += new EventHandler(this.translationDocumentsViewModel_DisplayModeChanged);
      this.translationDocumentsViewModel.DetailsVisibilityChanged += new EventHandler(this.translationDocumentsViewModel_DetailsVisibilityChanged);
      this.translationDocumentsViewModel.ReInit();
      this.translationDocumentsViewModel.LoadPersistedSettings();
      this.setDetailsCommands();
      this.translationDocumentsView.DataContext = (object) this.translationDocumentsViewModel;
      this.ehDocumentGrid.Child = (System.Windows.UIElement) this.translationDocumentsView;
    }

    /// <summary>
    /// Collects only real documents, skipping divisions, and uses the HashSet so each document GUID
    /// is added once. For example, a selection holding document A twice and one division yields a
    /// collection containing A once.
    /// </summary>
    protected ServerProjectTranslationDocInfoCollection2 GetSelectedDocuments()
    {
      ServerProjectTranslationDocInfoCollection2 translationDocInfoCollection2 = new ServerProjectTranslationDocInfoCollection2();
      HashSet<Guid> guidSet = new HashSet<Guid>();
      foreach (SelectedServerTranslationItem selectedDocumentsOrDivision in this.translationDocumentsViewModel.SelectionManager.SelectedDocumentsOrDivisions)
      {
        if (!selectedDocumentsOrDivision.IsDocumentDivision && guidSet.Add(selectedDocumentsOrDivision.DocInfo.DocumentGuid))
          translationDocInfoCollection2.Add(selectedDocumentsOrDivision.DocInfo);
      }
      return translationDocInfoCollection2;
    }

    private void setProgressCalculationMode()
    {
      // All three mode items are cleared first, so exactly one is checked for a known mode and
      // none for any other value.
      this.tsmiBaseProgressOnSegments.Checked = this.tsmiBaseProgressOnWords.Checked = this.tsmiBaseProgressOnCharacters.Checked = false;
      switch (UserApplicationData.Instance.ProgressCalculationMode)
      {
        case ProgressCalculationMode.Segments:
          this.tsmiBaseProgressOnSegments.Checked = true;
          break;
        case ProgressCalculationMode.Words:
          this.tsmiBaseProgressOnWords.Checked = true;
          break;
        case ProgressCalculationMode.Characters:
          this.tsmiBaseProgressOnCharacters.Checked = true;
          break;
      }
      // Weighted counts are an independent flag and are synced regardless of the mode.
      this.tsmiWeightedCounts.Checked = UserApplicationData.Instance.UseWeightedCounts;
    }

    /// <summary>
    /// Broadcasts refresh requests so other views recompute progress: this server project's
    /// documents, the dashboard with an empty GUID, and, only when an application project is
    /// currently open, its project control, documents and dashboard.
    /// </summary>
    private void progressCalculationModeChanged()
    {
      GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, (object) null);
      GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Dashboard, Guid.Empty, (object) null);
      if (GlobalServiceManager.Instance.BaseServices.Application.CurrentProject == null)
        return;
      GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectControl, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid, (object) null);
      GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid, (object) null);
      GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Dashboard, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ProjectGuid, (object) null);
    }

    /// <summary>
    /// Returns exactly the result of WarnUserOfPendingChanges.
    /// </summary>
    private bool validateProjectStatusChanged()
    {
      if (!this.projectDocument.WarnUserOfPendingChanges())
        return false;
      return true;
    }

    /// <summary>
    /// Updates the command UI of the project's document control when one exists, then refreshes the
    /// details panel for the new selection.
    /// </summary>
    private void translationDocumentsViewModel_SelectionChanged(object sender, EventArgs e)
    {
      this.projectDocument.DocumentControl?.UpdateCommandUI();
      if (this.projectDocument.DocumentControl != null)
        this.projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();
      this.updateDetailsPanel();
    }

    /// <summary>
    /// Only the selection-related command UI depends on the display mode; without a document
    /// control nothing happens.
    /// </summary>
    private void translationDocumentsViewModel_DisplayModeChanged(object sender, EventArgs e)
    {
      if (this.projectDocument.DocumentControl == null)
        return;
      this.projectDocument.DocumentControl.UpdateCommandUiRelatedToDocSelection();
    }

    /// <summary>
    /// Items are refreshed before the details panel is updated so both reflect the new visibility.
    /// </summary>
    private void translationDocumentsViewModel_DetailsVisibilityChanged(object sender, EventArgs e)
    {
      this.translationDocumentsViewModel.RefreshAllItems();
      this.updateDetailsPanel();
    }

    /// <summary>
    /// Runs the deferred reload only when the control has become visible and a refresh arrived
    /// while it was hidden; ReInitDocumentList then clears the flag, so this runs once per missed
    /// refresh.
    /// </summary>
    private void projectSourceFilesControl_VisibleChanged(object sender, EventArgs e)
    {
      if (!this.Visible || !this.updateNeeded)
        return;
      if (this.InvokeRequired)
        this.Invoke((Delegate) new MethodInvoker((() => { this.ReInitDocumentList(true); })));
      else
        this.ReInitDocumentList(true);
      this.setProgressCalculationMode();
    }

    /// <summary>
    /// Syncs the preview item's check mark with the current layout setting right before the menu
    /// opens, since the setting can change elsewhere.
    /// </summary>
    private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
    {
      this.tsmiEnablePreviewForTranslations.Checked = MQLayoutSettings.Instance.HtmlPreviewEnabled;
    }

    private void contextMenuStrip_Opened(object sender, EventArgs e)
    {
      // Runs after opening because visibility of the menu items is known only by then.
      TranslationsTabContextMenuHelper.HideDuplicatedSeparators(this.contextMenuStrip);
    }

    /// <summary>
    /// Accepts only file drops; for other data the effects are left as they were.
    /// </summary>
    private void onDragEnter(object sender, System.Windows.DragEventArgs e)
    {
      if (!e.Data.GetDataPresent(DataFormats.FileDrop))
        return;
      e.Effects = System.Windows.DragDropEffects.All;
    }

    /// <summary>
    /// The dropped file paths are handed as a string array to the project's document control.
    /// </summary>
    private void onDrop(object sender, System.Windows.DragEventArgs e)
    {
      if (!e.Data.GetDataPresent(DataFormats.FileDrop))
        return;
      this.projectDocument.DocumentControl.OnDragDropTranslationDocument((string[]) e.Data.GetData(DataFormats.FileDrop, false));
    }

    /// <summary>
    /// Toggles the item under the cursor, then relabels the menu item with the opposite action:
    /// Collapse after expanding, Expand after collapsing.
    /// </summary>
    private void tsmiExpandCollapse_Click(object sender, EventArgs e)
    {
      this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded = !this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded;
      this.tsmiExpandCollapse.Text = this.translationDocumentsViewModel.SelectionManager.PhisicallySelectedItem.IsExpanded ? RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Collapse") : RentaZoResourceManager.Instance.GetTrickyString("OnlineTranslationsTab.ContextMenuStripItem.Expand");
    }

    private void tsmiExpandAll_Click(object sender, EventArgs e)
    {
      this.translationDocumentsViewModel.SetItemsExpandedState(true);
    }

    private void tsmiCollapseAll_Click(object sender, EventArgs e)
    {
      this.translationDocumentsViewModel.SetItemsExpandedState(false);
    }

    /// <summary>
    /// Divides the single selected document into ranges. It stops if the user declines pending
    /// changes, and asks for confirmation when any of the three checked assignment slots holds
    /// something other than NoUserAssignmentInfo.
    /// </summary>
    private void onSlice()
    {
      if (!this.projectDocument.WarnUserOfPendingChanges())
        return;
      ServerProjectTranslationDocInfo2 selectedDoc = this.translationDocumentsViewModel.SelectionManager.SelectedDocumentOrDivision.DocInfo;
      if (!(selectedDoc.Assignments[(ushort) 1000] is NoUserAssignmentInfo) || !(selectedDoc.Assignments[(ushort) 2000] is NoUserAssignmentInfo) || !(selectedDoc.Assignments[(ushort) 3000] is NoUserAssignmentInfo))
      {
        string caption = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Divide.Caption");
        string message = RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFiles.Divide.Message");
        if (MessageBox.Show((IWin32Window) this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
          return;
      }
      // Row statistics are fetched synchronously on the server inside a delayed progress form: the
      // job is started, then ExecuteSync waits for it and its result is cast to RowStatistics[].
      RowStatistics[] docRowByRow = (RowStatistics[]) null;
      new DelayedProgressForm().Do((Action) (() =>
      {
        Guid jobId = this.projectDocument.ProjectManager.BeginGetDocumentStatisticsByRow(this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, selectedDoc.DocumentGuid);
        docRowByRow = (RowStatistics[]) ServerJobExecuter.ExecuteSync(jobId, this.projectDocument.ServerProjectDetailedInfo.ServerUrl, false);
      }));
      // The divide dialog gets the document name and row statistics; only on OK are the chosen
      // ranges sent to the server, followed by a reload from the server so the new divisions
      // appear.
      using (DivideDocumentForm divideDocumentForm = new DivideDocumentForm(selectedDoc.Name, docRowByRow))
      {
        if (divideDocumentForm.ShowDialog() != DialogResult.OK)
          return;
        this.projectDocument.ProjectManager.DivideDocument(this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo.Guid, selectedDoc.DocumentGuid, divideDocumentForm.Ranges.ToArray());
        this.ReInitDocumentList(true);
      }
    }

    private void tsmiReconsolidate_Click(object sender, EventArgs e)
    {
      this.handleReconsolidate();
    }

    private void tsmiEnablePreviewForTranslations_Click(object sender, EventArgs e)
    {
      // The check mark is flipped first, and the new state is then applied to the application's
      // preview setting.
      this.tsmiEnablePreviewForTranslations.Checked = !this.tsmiEnablePreviewForTranslations.Checked;
      ClientApplication.Instance.EnablePreview(this.tsmiEnablePreviewForTranslations.Checked);
    }

    /// <summary>
    /// Each mode handler returns early when the mode is already active, avoiding a needless round
    /// of refresh broadcasts; otherwise it stores the mode, syncs the checks and broadcasts.
    /// </summary>
    private void tsmiBaseProgressOnSegments_Click(object sender, EventArgs e)
    {
      if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segments)
        return;
      UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Segments;
      this.setProgressCalculationMode();
      this.progressCalculationModeChanged();
    }

    private void tsmiBaseProgressOnWords_Click(object sender, EventArgs e)
    {
      if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
        return;
      UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Words;
      this.setProgressCalculationMode();
      this.progressCalculationModeChanged();
    }

    private void tsmiBaseProgressOnCharacters_Click(object sender, EventArgs e)
    {
      if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Characters)
        return;
      UserApplicationData.Instance.ProgressCalculationMode = ProgressCalculationMode.Characters;
      this.setProgressCalculationMode();
      this.progressCalculationModeChanged();
    }

    /// <summary>
    /// Unlike the mode items this always toggles, so every click changes the setting and broadcasts
    /// refreshes.
    /// </summary>
    private void tsmiWeightedCounts_Click(object sender, EventArgs e)
    {
      UserApplicationData.Instance.UseWeightedCounts = !UserApplicationData.Instance.UseWeightedCounts;
      this.setProgressCalculationMode();
      this.progressCalculationModeChanged();
    }

    /// <summary>
    /// Exports without dialogs: every distinct target language in the selection, ordered by display
    /// name, into the user's document folder.
    /// </summary>
    private void onExportToHTMLWithDefaults()
    {
      ServerProjectTranslationDocInfoCollection2 selectedDocuments = this.GetSelectedDocuments();
      IOrderedEnumerable<Language> targetLangs = ((IEnumerable<ServerProjectTranslationDocInfo2>) selectedDocuments).Select<ServerProjectTranslationDocInfo2, string>((Func<ServerProjectTranslationDocInfo2, string>) (d => d.TargetLangCode)).Distinct<string>().Select<string, Language>((Func<string, Language>) (l => new Language(l))).OrderBy<Language, string>((Func<Language, string>) (l => l.DisplayName));
      this.exportAsHTMLJobCalling(selectedDocuments, (IEnumerable<Language>) targetLangs, UserApplicationData.Instance.DocumentPath);
    }

    private void handleExportToHtmlSpecifySettings()
    {
      ServerProjectTranslationDocInfoCollection2 selectedDocuments = this.GetSelectedDocuments();
      string langCode = this.projectDocument.SourceLang.LangCode;
      IOrderedEnumerable<Language> targetLangs = ((IEnumerable<ServerProjectTranslationDocInfo2>) selectedDocuments).Select<ServerProjectTranslationDocInfo2, string>((Func<ServerProjectTranslationDocInfo2, string>) (d => d.TargetLangCode)).Distinct<string>().Select<string, Language>((Func<string, Language>) (l => new Language(l))).OrderBy<Language, string>((Func<Language, string>) (l => l.DisplayName));
      IEnumerable<Language> exportTargetLangs = (IEnumerable<Language>) null;
      // The language dialog appears only when the selection spans more than one target language;
      // with one or none the list is used as is. Cancelling the dialog or the folder dialog aborts
      // the export.
      if (targetLangs.Count<Language>() > 1)
      {
        using (ExportAsHtmlTargetLanguageSelection targetLanguageSelection = new ExportAsHtmlTargetLanguageSelection(langCode, targetLangs))
        {
          int num = (int) targetLanguageSelection.ShowDialog((IWin32Window) this.ParentForm);
          if (targetLanguageSelection.DialogResult != DialogResult.OK)
            return;
          exportTargetLangs = (IEnumerable<Language>) targetLanguageSelection.ExportTargetLangs;
        }
      }
      else
        exportTargetLangs = (IEnumerable<Language>) targetLangs;
      string folderName = string.Empty;
      using (RentaZo.Utils.Gui.CommonControls.OpenFolderDialog openFolderDialog = new RentaZo.Utils.Gui.CommonControls.OpenFolderDialog())
      {
        string descText = string.Format("{0}:", (object) RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFilesControl.ExportAsHtml.FolderBrowserDescription"));
        openFolderDialog.InitialFolder = UserApplicationData.Instance.DocumentPath;
        if (openFolderDialog.ShowDialog((IWin32Window) this, descText) != DialogResult.OK)
          return;
        folderName = openFolderDialog.SelectedPath;
      }
      this.exportAsHTMLJobCalling(selectedDocuments, exportTargetLangs, folderName);
    }

    private void exportAsHTMLJobCalling(ServerProjectTranslationDocInfoCollection2 selectedDocs, IEnumerable<Language> targetLangs, string targetDirectory)
    {
      // Keeps only documents whose target language is among the chosen languages, so deselected
      // languages in the dialog drop their documents.
      IEnumerable<ServerProjectTranslationDocInfo2> selectedDocumentInfos = ((IEnumerable<ServerProjectTranslationDocInfo2>) selectedDocs).Where<ServerProjectTranslationDocInfo2>((Func<ServerProjectTranslationDocInfo2, bool>) (x => targetLangs.Select<Language, string>((Func<Language, string>) (l => l.LangCode)).Contains<string>(x.TargetLangCode)));
      Dictionary<Guid, string> resultingNames = new Dictionary<Guid, string>();
      foreach (ServerProjectTranslationDocInfo2 selectedDocument in selectedDocumentInfos)
      {
        // Each file is named "{Name}_{TargetLangCode}". A name already taken earlier in this
        // selection gets " (n)" appended, where n starts at the count of earlier entries with
        // exactly that base name and is raised until the name is unused. For example, two
        // documents "Intro" with target "de" become "Intro_de" and "Intro_de (1)".
        string name = string.Format("{0}_{1}", (object) selectedDocument.Name, (object) selectedDocument.TargetLangCode);
        int existNameCount = resultingNames.Values.Count<string>((Func<string, bool>) (n => n == name));
        while (existNameCount > 0 && resultingNames.Values.Contains<string>(string.Format("{0} ({1})", (object) name, (object) existNameCount)))
          ++existNameCount;
        string countPostfix = string.Format(" ({0})", (object) existNameCount);
        string str = existNameCount > 0 ? string.Format("{0}{1}", (object) name, (object) countPostfix) : string.Format("{0}", (object) name);
        resultingNames.Add(selectedDocument.DocumentInfo.DocumentGuid, str);
      }
      // Checks the planned "<dir>\<name>.htm" paths and stops at the first that already exists on
      // disk.
      bool flag = false;
      foreach (string str1 in resultingNames.Values)
      {
        string str2 = string.Format("{0}\\{1}.htm", (object) targetDirectory, (object) str1);
        if (File.Exists(str2))
        {
          flag = true;
          break;
        }
      }
      if (flag)
      {
        DialogResult dialogResult = MessageBox.Show((IWin32Window) this.ParentForm, string.Format("{0}", (object) RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFilesControl.FileAlreadyExistsText")), string.Format("{0}", (object) RentaZoResourceManager.Instance.GetString("ServerProject.ProjectSourceFilesControl.FileAlreadyExistsCaption")), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
        // Cancel aborts the export, No renames clashing files as below, and Yes keeps the planned
        // names unchanged.
        if (dialogResult == DialogResult.Cancel)
          return;
        if (dialogResult == DialogResult.No)
        {
          Dictionary<Guid, string> dictionary = new Dictionary<Guid, string>();
          foreach (KeyValuePair<Guid, string> keyValuePair in resultingNames)
          {
            string path = string.Format("{0}\\{1}.htm", (object) targetDirectory, (object) keyValuePair.Value);
            if (File.Exists(path))
            {
              // Numbering starts at 1 and increases until no such file exists; for example, with
              // "Intro_de.htm" and "Intro_de (1).htm" present the name becomes "Intro_de (2)".
              int num = 1;
              string str = keyValuePair.Value;
              do
              {
                str = string.Format("{0}{1}", (object) keyValuePair.Value, (object) string.Format(" ({0})", (object) num++));
              }
              while (File.Exists(string.Format("{0}\\{1}.htm", (object) targetDirectory, (object) str)));
              dictionary.Add(keyValuePair.Key, str);
            }
          }
          // Replacements are collected first and applied afterwards, because changing a dictionary
          // while enumerating it throws InvalidOperationException.
          foreach (KeyValuePair<Guid, string> keyValuePair in dictionary)
          {
            resultingNames.Remove(keyValuePair.Key);
            resultingNames.Add(keyValuePair.Key, keyValuePair.Value);
          }
        }
      }
      // Final mapping from document GUID to file name, with the .htm extension appended.
      Dictionary<Guid, string> dictionary1 = new Dictionary<Guid, string>();
      foreach (KeyValuePair<Guid, string> keyValuePair in resultingNames)
        dictionary1.Add(keyValuePair.Key, string.Format("{0}.htm", (object) keyValuePair.Value));
      ExportDocumentAsHtmlJob documentAsHtmlJob = new ExportDocumentAsHtmlJob(this.projectDocument.ServerProjectDetailedInfo.ServerUrl, this.projectDocument.ServerProjectDetailedInfo.ServerProjectInfo, selectedDocumentInfos, dictionary1, targetLangs, targetDirectory);
      // The job runs with a progress form over the parent form; the success dialog appears only if
      // the job finished successfully and reported at least one file name.
      ClientJobExecuter.ExecuteWithProgressForm((JobBaseWithExecutionContext<IGuiContextProgressForm>) documentAsHtmlJob, this.ParentForm, false, false);
      if (!documentAsHtmlJob.JobInfo.IsFinishedsuccessfully || documentAsHtmlJob.FileNames.Count<string>() <= 0)
        return;
      using (ExportSuccessForm exportSuccessForm = new ExportSuccessForm(targetDirectory, documentAsHtmlJob.FileNames))
      {
        int num = (int) exportSuccessForm.ShowDialog((IWin32Window) this.ParentForm);
      }
    }

    /// <summary>
    /// Disposes the designer component container when disposing explicitly, then defers to the base
    /// class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }
  }
}
