/*
 * Shows a review tab listing change-mark and conflict entries for segments, and lets the user
 * dismiss change marks one at a time or all at once. The control extends a listing base class and
 * binds its keyboard commands. When a document is attached it rebuilds the grid columns, then
 * styles each row from a SegmentInfoData that finds the translation document and row index behind
 * the entry. Dismissing clears the row's change mark through the document accessor and saves that
 * translation document. Building SegmentInfoData also rewrites the entry's Ignore flag when not
 * committing, so refreshing a row changes the listed entry itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.QA;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Utils.Gui;
using System.Collections.ObjectModel;
using DesignHelper = RentaZo.Common.DesignHelper;
using Keys = System.Windows.Forms.Keys;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
  /// <summary>
  /// The grid, command table, panels, links and getInfoByRowIndex used here are inherited, because
  /// this class declares only the refresh button, the two dismiss links and the dismiss shortcut
  /// label.
  /// </summary>
  public class ReviewDocConflictsChangesControl : SegmentInfoListingControlEx
  {
    private IContainer components;
    private Button btnRefreshData;
    private LinkLabelEx lnkDismiss;
    private LinkLabelEx lnkDismissAll;
    private Label lblShortcutDismiss;

    /// <summary>
    /// Texts are localized first. Shortcut labels are filled only at run time, because the command
    /// manager is not consulted inside the designer.
    /// </summary>
    public ReviewDocConflictsChangesControl()
    {
      this.InitializeComponent();
      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), (Control) this);
      if (DesignHelper.IsDesigning())
        return;
      KeyboardShortcutDataEx keyboardShortcutDataEx = CommandManager.Instance.CommandShortcutManager.CommandShortcutList;
      foreach (CommandShortcutItem commandItem in keyboardShortcutDataEx.CommandItems)
      {
        // This test stands apart from the else-if chain below, so every command item is also
        // checked against the other ids. A label whose command is not in the list keeps its
        // designer text, such as "[no shortcut]" for dismiss.
        if (commandItem.CommandId == "InsertCurrentHit")
          this.lblShortcutDismiss.Text = "[" + commandItem.ShortcutKey.ToString() + "]";
        if (commandItem.CommandId == "MoveUpInHits")
          this.lblShortcutPrevious.Text = "[" + commandItem.ShortcutKey.ToString() + "]";
        else if (commandItem.CommandId == "MoveDownInHits")
          this.lblShortcutNext.Text = "[" + commandItem.ShortcutKey.ToString() + "]";
        else if (commandItem.CommandId == AppCommands.Confirm)
          this.lblShortcutConfirm.Text = "[" + commandItem.ShortcutKey.ToString() + "]";
        else if (commandItem.CommandId == AppCommands.ConfirmWithoutUpdate)
          this.lblShortcutConfirmWithoutUpdate.Text = "[" + commandItem.ShortcutKey.ToString() + "]";
      }
    }

    /// <summary>
    /// The three hit ids are assigned straight into the table by key, so they replace any binding
    /// the base registered under the same id. InsertCurrentHit is bound to dismissing, which is why
    /// the constructor shows that command's shortcut next to the dismiss link.
    /// </summary>
    protected override void InitCommandTable()
    {
      base.InitCommandTable();
      this.commandBindingTable["MoveUpInHits"] = new CommandBinding("MoveUpInHits", new CommandBinding.CommandHandler(this.onMoveUpInList), false);
      this.commandBindingTable["MoveDownInHits"] = new CommandBinding("MoveDownInHits", new CommandBinding.CommandHandler(this.onMoveDownInList), false);
      this.commandBindingTable["InsertCurrentHit"] = new CommandBinding("InsertCurrentHit", new CommandBinding.CommandHandler(this.onDismissChangeMark), false);
      this.addCommandBindingWithHandler(AppCommands.Confirm, new CommandBinding.CommandHandler(this.onConfirm), false);
      this.addCommandBindingWithHandler(AppCommands.ConfirmWithoutUpdate, new CommandBinding.CommandHandler(this.onConfirmWithoutUpdate), false);
    }

    /// <summary>
    /// Clearing and re-adding the columns fixes the grid order: type icon, document name, row
    /// number, code, description, then the dismiss checkbox, whose header is then localized. The
    /// refresh button is hidden for TM-resolve documents.
    /// </summary>
    protected override void OnDocumentAttached()
    {
      base.OnDocumentAttached();
      this.btnRefreshData.Visible = !this.Document.IsTMResolve;
      this.dgvInfoList.Columns.Clear();
      this.dgvInfoList.Columns.AddRange((DataGridViewColumn) this.segmentInfoTypeDataGridViewImageColumn, (DataGridViewColumn) this.dgvDocumentNameTextBoxColumn, (DataGridViewColumn) this.dgvRowNumberTextBoxColumn, (DataGridViewColumn) this.dgvCodeTextBoxColumn, (DataGridViewColumn) this.dgvDescriptionTextBoxColumn, (DataGridViewColumn) this.ignoreDataGridViewCheckBoxColumn);
      this.ignoreDataGridViewCheckBoxColumn.HeaderText = RentaZoResourceManager.Instance.GetString("ReviewChangesConflicts.DismissCheckboxHeader");
    }

    public ReviewDocConflicsChangesDocument Document => (ReviewDocConflicsChangesDocument) this.document;

    protected override void doArrangeTopPanel()
    {
      base.doArrangeTopPanel();
      // Returns early while the dismiss link does not exist yet, so the base layout pass can run
      // before the fields below are created.
      if (this.lnkDismiss == null)
        return;
      // The dismiss link and its shortcut label fill the left half, and dismiss-all starts at the
      // midpoint. For example, a 400-pixel action panel gives a midpoint of 200. A 156-pixel link
      // puts the label's left at 156, and a 30-pixel label ends at 186, which is at most 200, so
      // it stays visible.
      int num1 = this.panelItemActions.Width / 2;
      int width = this.panelRow.Width;
      int num2 = width / 2;
      this.lnkDismiss.Width = this.lnkDismiss.PreferredWidth;
      this.lblShortcutDismiss.Left = this.lnkDismiss.Right;
      this.lblShortcutDismiss.Width = this.lblShortcutDismiss.PreferredWidth;
      this.lblShortcutDismiss.Visible = this.lblShortcutDismiss.Right <= num1;
      this.lnkDismissAll.Left = num1;
      this.lnkDismissAll.Width = this.lnkDismissAll.PreferredWidth;

    }

    /// <summary>
    /// Dismiss is enabled only when the selected entry resolves to an existing row that still
    /// carries a change mark and the grid has a selected row. Dismiss-all is enabled whenever any
    /// entry is selected, and both are disabled when none is.
    /// </summary>
    protected override void doUpdatePanelCommands()
    {
      base.doUpdatePanelCommands();
      SegmentCheckDisplayInfo segmentInfo = this.SelectedSegmentInfo;
      bool flag1 = true;
      bool flag2 = false;
      if (segmentInfo == null)
      {
        this.lnkDismiss.Enabled = false;
        this.lnkDismissAll.Enabled = false;
      }
      else
      {
        TranslationDocument docById = this.Document.GetDocById(segmentInfo.DocumentId);
        TranslationRow translationRow = (TranslationRow) null;
        int index = -1;
        if (docById != null)
          translationRow = docById.GetRowBySegmentId(segmentInfo.RowId, out index);
        if (translationRow == null)
          flag1 = false;
        // A found index means the row exists, so the mark test reads its decoration. A mark of
        // None means there is nothing left to dismiss.
        if (index != -1)
          flag2 = docById.Accessor[index].Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.None;
        if (this.dgvInfoList.Rows.Count == 0 || this.dgvInfoList.SelectedRows.Count == 0)
          this.lnkDismiss.Enabled = false;
        else
          this.lnkDismiss.Enabled = flag1 && !flag2;
        this.lnkDismissAll.Enabled = true;
      }
    }

    /// <summary>
    /// Codes 2, 1 and 3 map to the conflict, copy and translation-changed icons. Any other code
    /// gives no image.
    /// </summary>
    protected override Image getRowImage(int rowIndex)
    {
      SegmentCheckDisplayInfo infoByRowIndex = this.getInfoByRowIndex(rowIndex);
      if (infoByRowIndex.SegmentCheckInfo.Code == 2)
        return ImageProviderProxy.GetImage(ImageName.Icon_SyncMarkConflict);
      if (infoByRowIndex.SegmentCheckInfo.Code == 1)
        return ImageProviderProxy.GetImage(ImageName.Icon_SyncMarkCopy);
      return infoByRowIndex.SegmentCheckInfo.Code == 3 ? ImageProviderProxy.GetImage(ImageName.Icon_SyncMarkTranslationChanged) : (Image) null;
    }

    protected override void updateGridAtRow(int index)
    {
      // Indexes outside the grid are ignored, so callers can pass a stale index.
      if (index < 0 || index >= this.dgvInfoList.Rows.Count)
        return;
      DataGridViewRow row = this.dgvInfoList.Rows[index];
      SegmentCheckDisplayInfo infoByRowIndex = this.getInfoByRowIndex(index);
      // CreateForReviewChanges may rewrite infoByRowIndex.Ignore, so the Ignore test below reads
      // the refreshed value. Passing committing keeps Ignore untouched during a commit.
      SegmentInfoData segmentInfoData = SegmentInfoData.CreateForReviewChanges(this.Document, infoByRowIndex, this.committing);
      if (infoByRowIndex.Ignore)
        this.dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightCyan;
      else
        this.dgvInfoList.Rows[index].DefaultCellStyle.BackColor = this.dgvInfoList.BackgroundColor;
      if (infoByRowIndex.SegmentCheckInfo.Code == 2)
        ((DataGridViewImageCell) this.dgvInfoList.Rows[index].Cells[this.segmentInfoTypeDataGridViewImageColumn.Name]).ToolTipText = LocalizationHelper.GetLocalizedShortText(infoByRowIndex.SegmentCheckInfo);
      else if (infoByRowIndex.SegmentCheckInfo.Code == 1)
        ((DataGridViewImageCell) this.dgvInfoList.Rows[index].Cells[this.segmentInfoTypeDataGridViewImageColumn.Name]).ToolTipText = LocalizationHelper.GetLocalizedShortText(infoByRowIndex.SegmentCheckInfo);
      else if (infoByRowIndex.SegmentCheckInfo.Code == 3)
        ((DataGridViewImageCell) this.dgvInfoList.Rows[index].Cells[this.segmentInfoTypeDataGridViewImageColumn.Name]).ToolTipText = LocalizationHelper.GetLocalizedShortText(infoByRowIndex.SegmentCheckInfo);
      // These colors are applied in order, so later ones win: cyan for ignored or grid background
      // otherwise, then light gray when the segment is missing, then light green when the mark or
      // check is gone.
      if (!segmentInfoData.IsSegmentPairAvailable)
        this.dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightGray;
      if (segmentInfoData.IsRemoved)
        this.dgvInfoList.Rows[index].DefaultCellStyle.BackColor = Color.LightGreen;
      if (segmentInfoData.HasTranslationDocument)
        ((DataGridViewTextBoxCell) this.dgvInfoList.Rows[index].Cells[this.dgvDocumentNameTextBoxColumn.Name]).ToolTipText = infoByRowIndex.DocumentName;
      // The code cell's tooltip joins the generator-and-code value with the localized problem
      // name, separated by ": ".
      string str = infoByRowIndex.SegmentCheckInfo.GeneratorAndCode.ToString() + ": " + LocalizationHelper.GetLocalizedProblemName(infoByRowIndex.SegmentCheckInfo);
      ((DataGridViewTextBoxCell) this.dgvInfoList.Rows[index].Cells[this.dgvCodeTextBoxColumn.Name]).ToolTipText = str;
      this.handleCheckBoxCell(segmentInfoData, row);
    }

    /// <summary>
    /// The checkbox is disabled when the segment is missing or already has no mark, so the user
    /// cannot toggle such rows.
    /// </summary>
    private void handleCheckBoxCell(SegmentInfoData data, DataGridViewRow row)
    {
      bool flag = true;
      DataGridViewDisableCheckBoxCell cell = (DataGridViewDisableCheckBoxCell) row.Cells[this.ignoreDataGridViewCheckBoxColumn.Name];
      if (!data.IsSegmentPairAvailable || data.IsRemoved)
        flag = false;
      cell.Enabled = flag;
    }

    /// <summary>
    /// Returns true on every path, including when dismissing is disabled or nothing is selected.
    /// After dismissing it redraws the whole grid and moves to the next entry.
    /// </summary>
    private bool onDismissChangeMark()
    {
      if (!this.lnkDismiss.Enabled)
        return true;
      if (this.dgvInfoList.SelectedRows.Count == 0)
        return true;
      int index = this.dgvInfoList.SelectedRows[0].Index;
      this.doSetDismissed(index, true);
      this.updateGrid();
      this.onMoveDownInList();
      return true;
    }

    private void lnkDismissChangeMark_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => this.onDismissChangeMark();

    /// <summary>
    /// The checkbox's ignore value is passed negated to doSetDismissed. The row is redrawn and the
    /// command UI updated so the links reflect the new mark state.
    /// </summary>
    protected override void onIgnoreBoxChanged(int rowIndex, bool ignore)
    {
      this.doSetDismissed(rowIndex, !ignore);
      this.updateGridAtRow(rowIndex);
      this.translationRow.DismissDocumentSyncMarks();
      this.UpdateCommandUI();
    }

    /// <summary>
    /// Looks up the segment's row index first and stops when the segment is not found. Otherwise it
    /// clears the change mark and saves the translation document at once, so each single dismiss is
    /// written to disk.
    /// </summary>
    private void doSetDismissed(int rowIX, bool dismissed)
    {
      SegmentCheckDisplayInfo infoByRowIndex = this.getInfoByRowIndex(rowIX);
      int index;
      this.Document.GetDocById(infoByRowIndex.DocumentId).GetRowBySegmentId(infoByRowIndex.RowId, out index);
      if (index == -1)
        return;
      TranslationDocument docById = this.Document.GetDocById(infoByRowIndex.DocumentId);
      docById.Accessor.ClearChangeMark(index);
      docById.SaveDocument((SavePreferences) null);
    }


    /// <summary>
    /// Nothing happens unless the user answers Yes. Entries whose document is missing stay at index
    /// -1 through the null-conditional call and are skipped, as are entries whose segment is not
    /// found.
    /// </summary>
    private void lnkDismissAllChangeMarks_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      string text1 = RentaZoResourceManager.Instance.GetString("ReviewChangesConflicts.DismissAll.Message");
      string text2 = RentaZoResourceManager.Instance.GetString("ReviewChangesConflicts.DismissAll.Caption");
      if (MessageBox.Show((IWin32Window) this.ParentForm, text1, text2, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        return;
      SegmentCheckDisplayInfo segmentInfo = this.SelectedSegmentInfo;
      using (new CursorChanger(Cursors.WaitCursor))
      {
        // Document ids are collected without duplicates so each document is saved once, after all
        // its marks are cleared. For example, five entries spread over two documents cause two
        // saves.
        List<Guid> guidList = new List<Guid>();
        foreach (SegmentCheckDisplayInfo segmentCheckDiplayInfo in (Collection<SegmentCheckDisplayInfo>)this.Document.SegmentCheckDiplayInfos)
        {
          int index = -1;
          this.Document.GetDocById(segmentCheckDiplayInfo.DocumentId)?.GetRowBySegmentId(segmentCheckDiplayInfo.RowId, out index);
          if (index != -1)
          {
            TranslationDocument docById = this.Document.GetDocById(segmentCheckDiplayInfo.DocumentId);
            docById.Accessor.ClearChangeMark(index);
            if (!guidList.Contains(segmentCheckDiplayInfo.DocumentId))
              guidList.Add(segmentCheckDiplayInfo.DocumentId);
          }
        }
        foreach (Guid documentId in guidList)
          this.Document.GetDocById(documentId).SaveDocument((SavePreferences) null);
      }
      // The selection captured before clearing is shown again after the grid is rebuilt, with
      // selection handling run before and after.
      this.populateAndUpdateGrid();
      this.onSegmentInfoSelected(false);
      this.showItem(segmentInfo);
      this.onSegmentInfoSelected(false);
    }

    /// <summary>
    /// Does nothing without a current project document. blockChangeEvent is held true while the
    /// controller re-collects the items and redisplays the tab, then the previous selection is
    /// restored.
    /// </summary>
    private void btnRefreshData_Click(object sender, EventArgs e)
    {
      if (((IClientApplication) ClientApplication.Instance).CurrentProjectDocument == null)
        return;
      SegmentCheckDisplayInfo segmentInfo = this.SelectedSegmentInfo;
      this.blockChangeEvent = true;
      ReviewDocumentConflictsChangesController.CollectItemsAndDisplayReviewTab(((IClientApplication) ClientApplication.Instance).CurrentProjectDocument);
      this.blockChangeEvent = false;
      this.showItem(segmentInfo);
      this.onSegmentInfoSelected(false);
    }

    /// <summary>
    /// Only F1 is handled here, and it opens the help page for this tab.
    /// </summary>
    private void ReviewDocConflictsChangesControl_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData != Keys.F1)
        return;
      HelpHelper.ShowHelp("review_changes_and_conflicts.html");
    }

    /// <summary>
    /// Designer layout. The SetChildIndex calls set the stacking order of the inherited and new
    /// controls, and layout is suspended until every control is placed.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (ReviewDocConflictsChangesControl));
      this.btnRefreshData = new Button();
      this.lnkDismiss = new LinkLabelEx();
      this.lnkDismissAll = new LinkLabelEx();
      this.lblShortcutDismiss = new Label();
      this.gradientPanel.SuspendLayout();
      this.panelRow.SuspendLayout();
      this.panelCommands.SuspendLayout();
      this.panelItemActions.SuspendLayout();
      this.SuspendLayout();
      this.images.ImageStream = (ImageListStreamer) componentResourceManager.GetObject("images.ImageStream");
      this.images.Images.SetKeyName(0, "resolved");
      this.images.Images.SetKeyName(1, "error");
      this.images.Images.SetKeyName(2, "warning");
      this.panelCommands.Controls.Add((Control) this.btnRefreshData);
      this.panelCommands.Controls.SetChildIndex((Control) this.btnCommitTM, 0);
      this.panelCommands.Controls.SetChildIndex((Control) this.btnRefreshData, 0);
      this.panelCommands.Controls.SetChildIndex((Control) this.lblShortcutConfirm, 0);
      this.panelCommands.Controls.SetChildIndex((Control) this.lnkConfirmWithoutUpdate, 0);
      this.panelCommands.Controls.SetChildIndex((Control) this.lblShortcutConfirmWithoutUpdate, 0);
      this.panelCommands.Controls.SetChildIndex((Control) this.lnkConfirm, 0);
      this.panelItemActions.Controls.Add((Control) this.lnkDismiss);
      this.panelItemActions.Controls.Add((Control) this.lblShortcutDismiss);
      this.panelItemActions.Controls.Add((Control) this.lnkDismissAll);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lnkDismissAll, 0);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lblShortcutDismiss, 0);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lnkDismiss, 0);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lnkPrevious, 0);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lnkNext, 0);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lblShortcutPrevious, 0);
      this.panelItemActions.Controls.SetChildIndex((Control) this.lblShortcutNext, 0);
      this.lblNoSegment2.Text = "There are no changed segments or conflicts to display.";
      this.btnRefreshData.BackColor = SystemColors.Control;
      this.btnRefreshData.Location = new Point(4, 3);
      this.btnRefreshData.Name = "btnRefreshData";
      this.btnRefreshData.Size = new Size(110, 23);
      this.btnRefreshData.TabIndex = 13;
      this.btnRefreshData.Text = "Refresh data";
      this.btnRefreshData.UseVisualStyleBackColor = false;
      this.btnRefreshData.Click += new EventHandler(this.btnRefreshData_Click);
      this.lnkDismiss.BackColor = Color.Transparent;
      this.lnkDismiss.Location = new Point(0, 18);
      this.lnkDismiss.Name = "lnkDismiss";
      this.lnkDismiss.Size = new Size(156, 18);
      this.lnkDismiss.TabIndex = 54;
      this.lnkDismiss.TabStop = true;
      this.lnkDismiss.Text = "Dismiss and move to next";
      this.lnkDismiss.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkDismissChangeMark_LinkClicked);
      this.lnkDismissAll.BackColor = Color.Transparent;
      this.lnkDismissAll.Location = new Point(173, 18);
      this.lnkDismissAll.Name = "lnkDismissAll";
      this.lnkDismissAll.Size = new Size(147, 18);
      this.lnkDismissAll.TabIndex = 56;
      this.lnkDismissAll.TabStop = true;
      this.lnkDismissAll.Text = "Dismiss all changes";
      this.lnkDismissAll.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkDismissAllChangeMarks_LinkClicked);
      this.lblShortcutDismiss.Location = new Point(156, 18);
      this.lblShortcutDismiss.Name = "lblShortcutDismiss";
      this.lblShortcutDismiss.Size = new Size(20, 18);
      this.lblShortcutDismiss.TabIndex = 59;
      this.lblShortcutDismiss.Text = "[no shortcut]";
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "ReviewDocConflictsChangesControl";
      this.gradientPanel.ResumeLayout(false);
      this.panelRow.ResumeLayout(false);
      this.KeyDown += new KeyEventHandler(this.ReviewDocConflictsChangesControl_KeyDown);
      this.panelCommands.ResumeLayout(false);
      this.panelItemActions.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }

  /// <summary>
  /// Describes where a listed entry's segment stands: whether its pair exists, whether its check or
  /// mark is gone, whether it is an error, and which document and row hold it.
  /// </summary>
  public class SegmentInfoData
  {

    public static SegmentInfoData Create(SegmentInfoListDocument document, SegmentCheckDisplayInfo info, bool committing = false) => gatherInfoData(document, info, committing);

    /// <summary>
    /// On top of gatherInfoData, it sets IsRemoved only when the row was found and its change mark
    /// is None, overriding the removed flag from the check lookup. Outside a commit it copies that
    /// into Ignore, so rows without a mark appear dismissed.
    /// </summary>
    public static SegmentInfoData CreateForReviewChanges(
      SegmentInfoListDocument document,
      SegmentCheckDisplayInfo info,
      bool committing = false)
    {
      SegmentInfoData data = gatherInfoData(document, info, committing);
      if (data.HasTranslationDocument && data.RowIndex != -1)
      {
        data.IsRemoved = data.Decoration.ChangeMark == RowDecorationImpl.RowChangeMarks.None;
        if (!committing)
          info.Ignore = data.IsRemoved;
      }
      return data;
    }

    public SegmentCheckDisplayInfo Info { get; private set; }
    public bool IsSegmentPairAvailable { get; private set; }
    public bool IsRemoved { get; private set; }
    public bool IsError { get; private set; }
    public TranslationDocument TranslationDocument { get; private set; }
    public int RowIndex { get; private set; }
    public bool HasTranslationDocument => TranslationDocument != null;
    /// <summary>
    /// Valid only when TranslationDocument is set and RowIndex points at a row. IsLocked guards
    /// only the document, so a document with RowIndex -1 reaches this indexer.
    /// </summary>
    public RowDecoration Decoration => TranslationDocument.Accessor[RowIndex].Decoration;
    public bool IsLocked => HasTranslationDocument && Decoration.Locked;

    public SegmentInfoData(
      SegmentCheckDisplayInfo info,
      bool isSegmentPairAvailable,
      bool isRemoved,
      bool isError,
      TranslationDocument translationDocument,
      int rowIndex)
    {

      this.Info = info;
      this.IsSegmentPairAvailable = isSegmentPairAvailable;
      this.IsRemoved = isRemoved;
      this.IsError = isError;
      this.TranslationDocument = translationDocument;
      this.RowIndex = rowIndex;
    }

    /// <summary>
    /// For ordinary documents it resolves the document and segment index. The pair is unavailable
    /// if either is missing, and the entry is removed if the row no longer has this check.
    /// Otherwise, outside a commit, Ignore is refreshed from the row decoration.
    /// </summary>
    private static SegmentInfoData gatherInfoData(
      SegmentInfoListDocument document,
      SegmentCheckDisplayInfo info,
      bool committing = false)
    {
      bool isSegmentPairAvailable = true;
      bool isRemoved = false;
      bool isError = info.InfoType == SegmentCheckDisplayInfo.SegmentCheckType.Error;
      TranslationDocument document1 = (TranslationDocument) null;
      int rowIndex = -1;
      if (!document.IsTMResolve)
      {
        document1 = document.GetDocById(info.DocumentId);
        // A missing document also yields -1 through the null-coalescing fallback, so both cases
        // mark the pair unavailable.
        rowIndex = document1?.GetSegmentIndexBySegmentId(info.RowId) ?? -1;
        if (rowIndex == -1)
          isSegmentPairAvailable = false;
        else if (document1.Accessor.GetCurrentSegmentCheckInfo(rowIndex, info.SegmentCheckInfo) == null)
          isRemoved = true;
        else if (!committing)
        {
          IgnoreInfo outIgnore;
          info.Ignore = document1.Accessor[rowIndex].Decoration.IsSegmentCheckIgnored(info.SegmentCheckInfo, out outIgnore);
        }
      }
      else if (document.GetCurrentSegmentInfo(info.DiplayedRowNumber, info) == null)
        isRemoved = true;
      // In TM-resolve mode the document stays null and the row index stays -1, while the pair
      // still counts as available. Removal there depends only on the current segment info at the
      // displayed row number.
      return new SegmentInfoData(info, isSegmentPairAvailable, isRemoved, isError, document1, rowIndex);
    }
  }
}
