/*
 * A dialog for creating one LQA error on a row of a translation document, or for viewing and
 * editing existing errors on that row. The creation constructor seeds a single null entry and a
 * fresh Guid; the viewing constructor takes a list of errors and a start index and loads the
 * controls from that entry. ShowDialog(mode) applies the mode- and user-dependent enabled states
 * before showing the form. Moving next or previous first writes any changed error back to the
 * document. Closing with OK is refused when the model requires a comment and none exists.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Segment = RentaZo.CoreStructures.Segment;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.Translation
{
  public class LQAErrorDefinitionForm : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private TableLayoutPanel tableLayoutPanel1;
    private LQAErrorDisplayControl lqaErrorCatSubcatSev;
    private LQAErrorDescriptionControl lqaErrorDescription;
    private Button btnOK;
    private Button btnCancel;
    /// <summary>
    /// Identity of the error. It is new when creating and copied from the loaded info when viewing,
    /// then passed into CreateLQAErrorInfoFromControls so an edited error keeps its ID.
    /// </summary>
    internal Guid myErrorGuid;
    internal Boolean isReviewCorrected;
    /// <summary>
    /// Compared with currentUserName in setCurrentControlEnabledStates to decide whether category
    /// lists, correct text and the repetition checkbox may be edited.
    /// </summary>
    private string creatorUserName;
    private readonly string currentUserName;
    internal readonly TranslationDocument tdoc;
    internal readonly int rowIx;
    /// <summary>
    /// Computed once in InitializeAndLocalizeComponent and false when the document has no LQA
    /// model; read only by isContentOK.
    /// </summary>
    private Boolean modelRequiresCommenting;
    private DisplayModeForErrorDefinitionForm displayMode;
    private LQAActionsControl lqaActions;
    private GroupBox grBUserName;
    private TextBox txtCreatorUser;
    private CheckBox chkReviewerChanges;
    private Label lbUserName;
    /// <summary>
    /// Returns null in creation mode, because the list then holds one null entry at index 0.
    /// canMoveToNextError relies on this to skip the change comparison.
    /// </summary>
    internal RentaZo.CoreStructures.LQAErrorInfo myErrorInfo
    {
      get
      {
        return lqaErrorInfos[actualIdx];
      }
    }
    private Button btnHelp;
    private int actualIdx;
    private List<RentaZo.CoreStructures.LQAErrorInfo> lqaErrorInfos = new List<RentaZo.CoreStructures.LQAErrorInfo>();
    /// <summary>
    /// Indicates that the reviewer added a comment.
    /// </summary>
    public bool CommentAdded
    {
      get
      {
        return this.lqaErrorDescription.CommentAdded;
      }
    }
    private Panel pntTotal;

    /// <summary>
    /// Creating an error definition.
    /// </summary>
    public LQAErrorDefinitionForm(TranslationDocument tdoc, int rowIx, Segment originalText, Segment correctedText, string currentUserName, Boolean isReviewCorrected)
    {
      this.tdoc = tdoc;
      this.rowIx = rowIx;
      this.currentUserName = currentUserName;
      this.InitializeAndLocalizeComponent();
      // The null placeholder keeps lqaErrorInfos[actualIdx] valid with actualIdx still 0, so
      // myErrorInfo does not throw.
      this.lqaErrorInfos.Add(null);
      myErrorGuid = Guid.NewGuid();
      this.isReviewCorrected = isReviewCorrected;
      creatorUserName = currentUserName;
      this.txtCreatorUser.Text = currentUserName;

      lqaErrorDescription.HighlightedText = originalText;
      // A null correction becomes Segment.Empty, so the description control and later reads of
      // CorrectText never get null.
      lqaErrorDescription.CorrectText = (correctedText == null) ? Segment.Empty : correctedText;
      lqaErrorDescription.IsCorrectTextEditable = !(isReviewCorrected);

      this.Text = ((RentaZoResourceManager)RentaZoResourceManager.Instance).GetString("LQAErrorDialog.TitleNew");
    }

    /// <summary>
    /// Viewing or editing a LQA error.
    /// </summary>
    public LQAErrorDefinitionForm(TranslationDocument tdoc, int rowIx, List<LQAErrorInfo> infos, int currentIdx, string currentUserName)
    {
      this.tdoc = tdoc;
      this.rowIx = rowIx;
      this.currentUserName = currentUserName;
      this.InitializeAndLocalizeComponent();
      // Controls are filled from infos[currentIdx] before the list is stored, so an out-of-range
      // index throws here.
      this.updateControlsFromErrorInfo(infos[currentIdx]);
      lqaErrorInfos = infos;
      actualIdx = currentIdx;

      // For example, with 3 infos and currentIdx 0, Next is enabled and Previous is disabled.
      this.setBtnPrevNextEnabledState();

      this.Text = ((RentaZoResourceManager)RentaZoResourceManager.Instance).GetString("LQAErrorDialog.TitleView");
    }

    /// <summary>
    /// Copies the creator, ID and reviewer flag into fields as well as into the controls, so
    /// CreateLQAErrorInfoFromControls rebuilds them unchanged. The comments go into a new list, so
    /// adding comments in the control does not change the list held by info.
    /// </summary>
    private void updateControlsFromErrorInfo(RentaZo.CoreStructures.LQAErrorInfo info)
    {
      this.txtCreatorUser.Text = info.CreatorUser;
      creatorUserName = info.CreatorUser;
      this.myErrorGuid = info.ErrorID;
      isReviewCorrected = info.IsCorrectedByReviewer;
      this.lqaActions.SetAcceptCorrectText(isReviewCorrected);
      this.lqaErrorDescription.IsCorrectTextEditable = !(isReviewCorrected);
      this.chkReviewerChanges.Checked = isReviewCorrected;
      this.lqaErrorDescription.HighlightedText = info.OriginalText;
      this.lqaErrorDescription.CorrectText = info.CorrectedText;
      this.lqaErrorDescription.CommentItems = new List<LQACommentItem>(info.Comments);
      this.lqaErrorDescription.IsDuplicate = info.IsRepetition;
      this.SelectCatSubcatSev(info.CategoryIdx, info.SubCategoryIdx, info.SeverityIdx);
    }

    /// <summary>
    /// Each fill call comes after the selection above it, so the subcategory list is filled after
    /// the category is chosen and the severity list after the subcategory. An index of -1 falls
    /// back to the first entry when the list has any entries, otherwise nothing is selected. For
    /// example, (2, -1, -1) selects category 2, then the first subcategory and the first severity.
    /// </summary>
    public void SelectCatSubcatSev(int categoryIdx, int subCategoryIdx, int severityIdx)
    {
      if (categoryIdx != -1)
      {
        this.lqaErrorCatSubcatSev.SelectedCategoryIdx = categoryIdx;
      }
      else if (lqaErrorCatSubcatSev.CategoryListBoxCount > 0)
      {
        this.lqaErrorCatSubcatSev.SelectedCategoryIdx = 0;
      }

      this.lqaErrorCatSubcatSev.fillSubcategoryList();

      if (subCategoryIdx != -1)
      {
        this.lqaErrorCatSubcatSev.SelectedSubcategoryIdx = subCategoryIdx;
      }
      else if (lqaErrorCatSubcatSev.SubcategoryListBoxCount > 0)
      {
        this.lqaErrorCatSubcatSev.SelectedSubcategoryIdx = 0;
      }

      this.lqaErrorCatSubcatSev.fillServerityList();

      if (severityIdx != -1)
      {
        this.lqaErrorCatSubcatSev.SelectedSeverityIdx = severityIdx;
      }
      else if (lqaErrorCatSubcatSev.SeverityListBoxCount > 0)
      {
        this.lqaErrorCatSubcatSev.SelectedSeverityIdx = 0;
      }
    }

    /// <summary>
    /// The commenting flag and LQALangHelper.LangPair are set before InitializeComponent creates
    /// the LQA controls. Without a model, the category lists get no model and are not enabled here.
    /// </summary>
    private void InitializeAndLocalizeComponent()
    {
      modelRequiresCommenting = tdoc.Accessor.DocumentLQAModel != null && tdoc.Accessor.DocumentLQAModel.RequiresReviewerCommenting;
      LQALangHelper.LangPair = tdoc.TranslationEnv.LanguagePair;

      InitializeComponent();

      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

      if (tdoc.Accessor.DocumentLQAModel != null)
      {
        this.lqaErrorCatSubcatSev.SetLQAModel(tdoc.Accessor.DocumentLQAModel);
        this.lqaErrorCatSubcatSev.SetEnabledLists(true);
      }

      // The display control reports whether its selection is valid, and that value directly
      // enables or disables OK.
      this.lqaErrorCatSubcatSev.ValidSelection += new SimpleDelegateBoolParam(lqaErrorDisplayControl1_ValidSelection);
      this.lqaErrorDescription.CurrentUserName = currentUserName;
    }

    /// <summary>
    /// Next needs a later entry and Previous an earlier one. With 3 entries at index 2, Next is
    /// disabled and Previous is enabled.
    /// </summary>
    private void setBtnPrevNextEnabledState()
    {
      lqaActions.SetNextBtnEnabled(actualIdx >= 0 && actualIdx < lqaErrorInfos.Count - 1);
      lqaActions.SetPrevBtnEnabled(actualIdx > 0 && !(actualIdx > lqaErrorInfos.Count - 1));
    }

    /// <summary>
    /// Runs only from ShowDialog(mode). Comments stay enabled for every user. When the current user
    /// is not the creator, the lists, the correct text and the repetition checkbox are locked.
    /// </summary>
    private void setCurrentControlEnabledStates()
    {
      lqaActions.SetMode(displayMode, this);
      this.lqaActions.SetAcceptCorrectText(isReviewCorrected);
      this.chkReviewerChanges.Checked = isReviewCorrected;

      if (currentUserName != creatorUserName)
      {
        this.lqaErrorDescription.SetCommentState(true);
        this.lqaErrorCatSubcatSev.SetEnabledLists(false);
        this.lqaErrorDescription.IsCorrectTextEditable = false;
        this.lqaErrorDescription.SetRepeatErrCheckBState(false);
      }
      else
      {
        this.lqaErrorDescription.SetCommentState(true);
        this.lqaErrorCatSubcatSev.SetEnabledLists(true);
        this.lqaErrorDescription.SetRepeatErrCheckBState(true);
        lqaErrorDescription.IsCorrectTextEditable = !isReviewCorrected;
      }

      // ViewMode overrides the navigation state set by setBtnPrevNextEnabledState.
      if (displayMode == DisplayModeForErrorDefinitionForm.ViewMode)
      {
        lqaActions.SetNextBtnEnabled(false);
        lqaActions.SetPrevBtnEnabled(false);
      }

      // A role value of 1000 for this row counts as confirmed. Delete is then disabled, and it is
      // also disabled outside ViewEditMode.
      Boolean docIsConfirmed = tdoc.Accessor.UserRoleForConfirmation(rowIx) == 1000;
      bool enableDelete = !docIsConfirmed && displayMode == DisplayModeForErrorDefinitionForm.ViewEditMode;
      lqaActions.SetDeleteEnabled(enableDelete);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      grBUserName.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    }

    /// <summary>
    /// On OK, the description control's add-comment handler runs first, with null event args, so
    /// whatever it adds counts toward HasAnyComment. A failed check sets e.Cancel and keeps the
    /// dialog open.
    /// </summary>
    private void ErrorDefinitionForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        lqaErrorDescription.btnAddComment_Click(this, null);
      }

      if (!this.isContentOK())
      {
        MessageBox.Show(this, ((RentaZoResourceManager)RentaZoResourceManager.Instance).GetString("LQAErrorEditor.CommentingRequired"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        e.Cancel = true;
      }
    }

    private void lqaErrorDisplayControl1_ValidSelection(bool val)
    {
      this.btnOK.Enabled = val;
    }

    /// <summary>
    /// Use this overload rather than the parameterless ShowDialog. Otherwise displayMode keeps its
    /// default and setCurrentControlEnabledStates never runs.
    /// </summary>
    public DialogResult ShowDialog(DisplayModeForErrorDefinitionForm currentMode)
    {
      displayMode = currentMode;
      this.setCurrentControlEnabledStates();
      return base.ShowDialog();
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this.lqaErrorCatSubcatSev = new RentaZo.Translation.LQAErrorDisplayControl();
      this.lqaActions = new RentaZo.Translation.LQAActionsControl();
      this.lqaErrorDescription = new RentaZo.Translation.LQAErrorDescriptionControl();
      this.grBUserName = new GroupBox();
      this.chkReviewerChanges = new CheckBox();
      this.lbUserName = new Label();
      this.txtCreatorUser = new TextBox();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnHelp = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.pntTotal = new Panel();
      this.tableLayoutPanel1.SuspendLayout();
      this.grBUserName.SuspendLayout();
      this.pntTotal.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.lqaErrorCatSubcatSev, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.lqaActions, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.lqaErrorDescription, 0, 2);
      this.tableLayoutPanel1.Controls.Add(this.grBUserName, 0, 1);
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 4;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 95F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(704, 641);
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // lqaErrorCatSubcatSev
      // 
      this.lqaErrorCatSubcatSev.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lqaErrorCatSubcatSev.Location = new System.Drawing.Point(3, 3);
      this.lqaErrorCatSubcatSev.Name = "lqaErrorCatSubcatSev";
      this.lqaErrorCatSubcatSev.Size = new System.Drawing.Size(698, 242);
      this.lqaErrorCatSubcatSev.TabIndex = 1;
      // 
      // lqaActions
      // 
      this.lqaActions.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lqaActions.Location = new System.Drawing.Point(3, 549);
      this.lqaActions.MinimumSize = new System.Drawing.Size(600, 93);
      this.lqaActions.Name = "lqaActions";
      this.lqaActions.Size = new System.Drawing.Size(698, 93);
      this.lqaActions.TabIndex = 7;
      // 
      // lqaErrorDescription
      // 
      this.lqaErrorDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.lqaErrorDescription.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lqaErrorDescription.Location = new System.Drawing.Point(3, 301);
      this.lqaErrorDescription.Name = "lqaErrorDescription";
      this.lqaErrorDescription.Size = new System.Drawing.Size(698, 242);
      this.lqaErrorDescription.TabIndex = 4;
      // 
      // grBUserName
      // 
      this.grBUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grBUserName.Controls.Add(this.chkReviewerChanges);
      this.grBUserName.Controls.Add(this.lbUserName);
      this.grBUserName.Controls.Add(this.txtCreatorUser);
      this.grBUserName.Location = new System.Drawing.Point(3, 251);
      this.grBUserName.Name = "grBUserName";
      this.grBUserName.Size = new System.Drawing.Size(698, 44);
      this.grBUserName.TabIndex = 8;
      this.grBUserName.TabStop = false;
      this.grBUserName.Text = "Error context information";
      // 
      // chkReviewerChanges
      // 
      this.chkReviewerChanges.Enabled = false;
      this.chkReviewerChanges.Location = new System.Drawing.Point(384, 18);
      this.chkReviewerChanges.Name = "chkReviewerChanges";
      this.chkReviewerChanges.Size = new System.Drawing.Size(302, 16);
      this.chkReviewerChanges.TabIndex = 2;
      this.chkReviewerChanges.Text = "Review changed document content";
      this.chkReviewerChanges.UseVisualStyleBackColor = true;
      // 
      // lbUserName
      // 
      this.lbUserName.Location = new System.Drawing.Point(6, 18);
      this.lbUserName.Name = "lbUserName";
      this.lbUserName.Size = new System.Drawing.Size(134, 18);
      this.lbUserName.TabIndex = 1;
      this.lbUserName.Text = "Created by";
      // 
      // txtCreatorUser
      // 
      this.txtCreatorUser.Enabled = false;
      this.txtCreatorUser.Location = new System.Drawing.Point(143, 18);
      this.txtCreatorUser.Name = "txtCreatorUser";
      this.txtCreatorUser.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
      this.txtCreatorUser.Size = new System.Drawing.Size(159, 20);
      this.txtCreatorUser.TabIndex = 0;
      this.txtCreatorUser.TabStop = false;
      this.txtCreatorUser.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(515, 644);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(88, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Location = new System.Drawing.Point(607, 644);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(92, 23);
      this.btnHelp.TabIndex = 2;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(423, 644);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(88, 23);
      this.btnOK.TabIndex = 0;
      this.btnOK.Text = "&OK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // pntTotal
      // 
      this.pntTotal.AutoScroll = true;
      this.pntTotal.Controls.Add(this.tableLayoutPanel1);
      this.pntTotal.Controls.Add(this.btnHelp);
      this.pntTotal.Controls.Add(this.btnCancel);
      this.pntTotal.Controls.Add(this.btnOK);
      this.pntTotal.Dock = DockStyle.Fill;
      this.pntTotal.Location = new System.Drawing.Point(0, 0);
      this.pntTotal.Name = "pntTotal";
      this.pntTotal.Size = new System.Drawing.Size(704, 673);
      this.pntTotal.TabIndex = 3;
      // 
      // LQAErrorDefinitionForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(704, 673);
      this.Controls.Add(this.pntTotal);
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(720, 710);
      this.Name = "LQAErrorDefinitionForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.FormClosing += new FormClosingEventHandler(this.ErrorDefinitionForm_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LQAErrorDefinitionForm_KeyDown);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.grBUserName.ResumeLayout(false);
      this.grBUserName.PerformLayout();
      this.pntTotal.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Fails only when three things hold together: the result is OK, the model requires commenting,
    /// and no comment exists. Cancel always passes.
    /// </summary>
    private Boolean isContentOK()
    {
      return (!(this.DialogResult == DialogResult.OK) || !this.modelRequiresCommenting || this.lqaErrorDescription.HasAnyComment);
    }

    /// <summary>
    /// Used for both directions. It rebuilds an error from the controls and compares it with the
    /// stored entry. If they differ, the user confirms: Cancel returns false and stays put, while
    /// OK replaces the error in the document and in the list. With a null stored entry it returns
    /// true without saving.
    /// </summary>
    internal Boolean canMoveToNextError()
    {
      LQAErrorInfo errorInfo = this.CreateLQAErrorInfoFromControls();

      if (this.myErrorInfo != null && !errorInfo.Equals(myErrorInfo))
      {
        string title = ((RentaZoResourceManager)RentaZoResourceManager.Instance).GetString("LQAErrorEditor.ModifiedLQAErrorCaption");
        string msg = ((RentaZoResourceManager)RentaZoResourceManager.Instance).GetString("LQAErrorEditor.ModifiedLQAErrorText");
        if (System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning) != DialogResult.OK)
        {
          return false;
        }

        this.tdoc.ReplaceLQAError(this.rowIx, errorInfo);
        this.lqaErrorInfos[this.actualIdx] = errorInfo;
      }

      return true;
    }

    internal void MoveToNextLQAError()
    {
      if (!this.canMoveToNextError())
      {
        return;
      }

      // At the last entry the index stays the same, but the button states are still refreshed.
      if (actualIdx < this.lqaErrorInfos.Count - 1)
      {
        actualIdx++;
        updateControlsFromErrorInfo(this.lqaErrorInfos[this.actualIdx]);
      }

      this.setBtnPrevNextEnabledState();
    }

    internal void MoveToPreviousLQAError()
    {
      if (!this.canMoveToNextError())
      {
        return;
      }

      if (actualIdx > 0)
      {
        actualIdx--;
        updateControlsFromErrorInfo(this.lqaErrorInfos[this.actualIdx]);
        this.setBtnPrevNextEnabledState();
      }
    }

    /// <summary>
    /// Builds "Category / Subcategory / Severity", writing "-" for an empty subcategory or
    /// severity. For example, "Accuracy / - / Minor". Comment is always empty here, and the indexes
    /// and plain texts are taken from the current controls.
    /// </summary>
    public LQAErrorSearchInfo GatherInfoForDuplicateSearch()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(this.lqaErrorCatSubcatSev.SelectedCategory);
      sb.Append(" / ");
      if (lqaErrorCatSubcatSev.SelectedSubcategory == "")
      {
        sb.Append("-");
      }
      else
      {
        sb.Append(this.lqaErrorCatSubcatSev.SelectedSubcategory);
      }
      sb.Append(" / ");
      if (lqaErrorCatSubcatSev.SelectedSeverity == "")
      {
        sb.Append("-");
      }
      else
      {
        sb.Append(this.lqaErrorCatSubcatSev.SelectedSeverity);
      }

      return new LQAErrorSearchInfo()
      {
        ActualError = sb.ToString(),
        HighlightedTxt = this.lqaErrorDescription.HighlightedText.FinalView.PlainText,
        CorrectedTxt = this.lqaErrorDescription.CorrectText.FinalView.PlainText,
        Comment = "",
        CatIdx = this.lqaErrorCatSubcatSev.SelectedCategoryIdx,
        SubcatIdx = this.lqaErrorCatSubcatSev.SelectedSubcategoryIdx,
        SevIdx = this.lqaErrorCatSubcatSev.SelectedSeverityIdx,
        ReviewerChangedText = this.chkReviewerChanges.Checked
      };
    }

    /// <summary>
    /// The creator name and the reviewer-corrected flag come from fields, not controls, so the
    /// original creator is kept when someone else edits the error. The disabled chkReviewerChanges
    /// checkbox is not read back.
    /// </summary>
    public RentaZo.CoreStructures.LQAErrorInfo CreateLQAErrorInfoFromControls()
    {
      RentaZo.CoreStructures.LQAErrorInfo err = new RentaZo.CoreStructures.LQAErrorInfo(
        myErrorGuid,
        this.lqaErrorCatSubcatSev.SelectedCategoryIdx,
        this.lqaErrorCatSubcatSev.SelectedSubcategoryIdx,
        this.lqaErrorCatSubcatSev.SelectedSeverityIdx,
        this.lqaErrorDescription.HighlightedText,
        this.lqaErrorDescription.CorrectText,
        this.lqaErrorDescription.CommentItems,
        this.creatorUserName,
        this.isReviewCorrected,
        this.lqaErrorDescription.IsDuplicate);

      return err;
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      HelpHelper.ShowHelp("enter-lqa-error.html");
    }

    /// <summary>
    /// KeyPreview is set in InitializeComponent, so the form receives F1 even while a child control
    /// has focus.
    /// </summary>
    private void LQAErrorDefinitionForm_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData == Keys.F1)
      {
        this.btnHelp_Click(sender, EventArgs.Empty);
      }
    }
  }
}
