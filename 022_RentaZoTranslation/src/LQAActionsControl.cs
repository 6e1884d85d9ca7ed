/*
 * Hosts the action links and buttons of the LQA error definition form and forwards each click to
 * that form and its document. SetMode must run once the control sits on an LQAErrorDefinitionForm,
 * because every handler reaches the document, row index and error id through the form reference it
 * stores. Accept and Delete close the form, act on the document, and show a warning when the
 * error's range proves invalid. Previous and Next only ask the form to move between errors.
 */
namespace RentaZo.Translation;

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

public class LQAActionsControl : UserControl
{
    DisplayModeForErrorDefinitionForm actualDisplayMode;
    /// <summary>
    /// Taken from ParentForm in SetMode and stays null until then, so any click before SetMode
    /// fails.
    /// </summary>
    LQAErrorDefinitionForm myParentForm;

    #region constructor

    public LQAActionsControl()
    {
        this.InitializeComponent();
        // Runs after InitializeComponent so the localized texts replace the designer defaults on
        // controls that already exist.
        RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

    }

    #endregion constructor

    /// <summary>
    /// Set the 'Accept' LinkLabel text to eighter 'Accept' or 'Correct'
    /// </summary>
    /// <param name="isreviewerCorrected">Is the error correction made by the reviewer or right through rentaZo.</param>
    public void SetAcceptCorrectText(bool isreviewerCorrected)
    {
        // True shows the Accept resource text on the link, false shows the Correct text.
        if (isreviewerCorrected)
            this.lnkLblExAcceptLQAError.Text = RentaZoResourceManager.Instance.GetString("LQAErrorDialog.LinkText.Accept");
        else
            this.lnkLblExAcceptLQAError.Text = RentaZoResourceManager.Instance.GetString("LQAErrorDialog.LinkText.Correct");
    }

    #region methods

    /// <summary>
    /// Set the control's mode in accordance with the displaymode given in the parameter.
    /// </summary>
    /// <param name="dispMode">A DisplayModeForErrorDefinitionForm</param>
    public void SetMode(DisplayModeForErrorDefinitionForm dispMode, LQAErrorDefinitionForm parent)
    {
        this.actualDisplayMode = dispMode;
        // Reads ParentForm rather than the parent argument; the cast gives null when the direct
        // parent form is not an LQAErrorDefinitionForm.
        this.myParentForm = this.ParentForm as LQAErrorDefinitionForm;

        // Accept and Delete are enabled only in ViewEditMode; every other mode disables both,
        // while Previous and Next keep their state.
        bool viewEdit = dispMode == DisplayModeForErrorDefinitionForm.ViewEditMode;
        this.SetAcceptEnabled(viewEdit);
        this.SetDeleteEnabled(viewEdit);
    }

    public void SetAcceptEnabled(bool enabled)
    {
        this.lnkLblExAcceptLQAError.Enabled = enabled;
    }

    public void SetDeleteEnabled(bool enabled)
    {
        this.lnkLblExDeleteError.Enabled = enabled;
    }

    public void SetNextBtnEnabled(bool enabled)
    {
        this.btnNexLQAError.Enabled = enabled;
    }

    public void SetPrevBtnEnabled(bool enabled)
    {
        this.btnPrevLQAErr.Enabled = enabled;
    }

    #endregion methods

    #region event handlers

    private void lnkLblExSearchForRepetition_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // The search info comes from the parent form, takes the dialog's edited comment and texts
        // only on OK, and is then handed to the document; Cancel leaves the document untouched.
        LQAErrorSearchInfo searchInfo = myParentForm.GatherInfoForDuplicateSearch();

        using (LQASearchErrorRepetitionForm searchDialog = new LQASearchErrorRepetitionForm(searchInfo))
        {
            if (searchDialog.ShowDialog() == DialogResult.OK)
            {
                searchInfo.Comment = searchDialog.Comment;
                searchInfo.HighlightedTxt = searchDialog.HighlightedText;
                searchInfo.CorrectedTxt = searchDialog.CorrectedText;
                myParentForm.tdoc.LQASearchForDuplicates(searchInfo);
            }
        }
    }

    private void lnlLblExDeleteError_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // The form closes before the error is removed, and the warning below still names it as
        // owner.
        myParentForm.Close();

        if (!myParentForm.tdoc.DeleteLQAError(myParentForm.rowIx, myParentForm.myErrorGuid))
        {
            String mess = RentaZoResourceManager.Instance.GetString("TranslationControl.LQA.RangeNotValid");
            // Fills the message template with the original and corrected plain texts, using an
            // empty string for whichever is null.
            mess = String.Format(mess, myParentForm.myErrorInfo.OriginalText != null ? myParentForm.myErrorInfo.OriginalText.FinalView.PlainText : "", myParentForm.myErrorInfo.CorrectedText != null ? myParentForm.myErrorInfo.CorrectedText.FinalView.PlainText : "");
            MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(myParentForm, mess, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void lnkLblExAcceptLQAError_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        myParentForm.Close();
        bool valid;
        // Returns the row to jump to and reports through valid whether the error's range could be
        // accepted.
        int rowToJumpAfter = myParentForm.tdoc.AcceptLQAError(myParentForm.rowIx, myParentForm.myErrorGuid, true, out valid);

        if (!valid)
        {
            String mess = RentaZoResourceManager.Instance.GetString("TranslationControl.LQA.RangeNotValid");
            mess = String.Format(mess, myParentForm.myErrorInfo.OriginalText != null ? myParentForm.myErrorInfo.OriginalText.FinalView.PlainText : "", myParentForm.myErrorInfo.CorrectedText != null ? myParentForm.myErrorInfo.CorrectedText.FinalView.PlainText : "");
            MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(myParentForm, mess, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // A row of -1 means there is no row to jump to.
        if (rowToJumpAfter != -1)
        {
            myParentForm.tdoc.JumpToRow(rowToJumpAfter);
        }
    }

    private void btnPrevLQAErr_Click(object sender, EventArgs e)
    {
        myParentForm.MoveToPreviousLQAError();
    }

    private void btnNexLQAError_Click(object sender, EventArgs e)
    {
        myParentForm.MoveToNextLQAError();
    }    

    #endregion event handlers

    #region Windows Forms Designer generated code

    private IContainer components;
    private LinkLabelEx lnkLblExSearchForRepetition;
    private GroupBox grBoxActions;
    private Button btnPrevLQAErr;
    private Button btnNexLQAError;
    private LinkLabelEx lnkLblExDeleteError;
    private LinkLabelEx lnkLblExAcceptLQAError;
    private TableLayoutPanel tableLayoutPanel1;
    private Panel pnlTotal;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Only an explicit Dispose call releases the designer components.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a four-column table whose percent widths 13.25 + 13.25 + 36.75 + 36.75 add up to 100.
    /// The search link spans columns 0 to 2 of row 0, Accept and Delete are right-anchored in
    /// column 3 of rows 0 and 1, and Previous and Next sit in columns 0 and 1 of row 2.
    /// </summary>
    private void InitializeComponent()
    {
        this.lnkLblExSearchForRepetition = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
        this.grBoxActions = new System.Windows.Forms.GroupBox();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.btnNexLQAError = new System.Windows.Forms.Button();
        this.btnPrevLQAErr = new System.Windows.Forms.Button();
        this.lnkLblExAcceptLQAError = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
        this.lnkLblExDeleteError = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
        this.pnlTotal = new System.Windows.Forms.Panel();
        this.grBoxActions.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        this.pnlTotal.SuspendLayout();
        this.SuspendLayout();
        //
        // lnkLblExSearchForRepetition
        //
        this.tableLayoutPanel1.SetColumnSpan(this.lnkLblExSearchForRepetition, 3);
        this.lnkLblExSearchForRepetition.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lnkLblExSearchForRepetition.Font = new System.Drawing.Font("Verdana", 8.25F);
        this.lnkLblExSearchForRepetition.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
        this.lnkLblExSearchForRepetition.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
        this.lnkLblExSearchForRepetition.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
        this.lnkLblExSearchForRepetition.Location = new System.Drawing.Point(0, 0);
        this.lnkLblExSearchForRepetition.Margin = new System.Windows.Forms.Padding(0);
        this.lnkLblExSearchForRepetition.Name = "lnkLblExSearchForRepetition";
        this.lnkLblExSearchForRepetition.Size = new System.Drawing.Size(426, 19);
        this.lnkLblExSearchForRepetition.TabIndex = 0;
        this.lnkLblExSearchForRepetition.TabStop = true;
        this.lnkLblExSearchForRepetition.Text = "Search for repetition of this error in this document";
        this.lnkLblExSearchForRepetition.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblExSearchForRepetition_LinkClicked);
        //
        // grBoxActions
        //
        this.grBoxActions.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                    | System.Windows.Forms.AnchorStyles.Left) 
                    | System.Windows.Forms.AnchorStyles.Right);
        this.grBoxActions.Controls.Add(this.tableLayoutPanel1);
        this.grBoxActions.Location = new System.Drawing.Point(0, 0);
        this.grBoxActions.Name = "grBoxActions";
        this.grBoxActions.Size = new System.Drawing.Size(681, 92);
        this.grBoxActions.TabIndex = 2;
        this.grBoxActions.TabStop = false;
        this.grBoxActions.Text = "Actions";
        //
        // tableLayoutPanel1
        //
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.75F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.75F));
        this.tableLayoutPanel1.Controls.Add(this.lnkLblExSearchForRepetition, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.btnNexLQAError, 1, 2);
        this.tableLayoutPanel1.Controls.Add(this.btnPrevLQAErr, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.lnkLblExAcceptLQAError, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.lnkLblExDeleteError, 3, 1);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 3;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 27.06F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 27.06F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45.88F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(675, 73);
        this.tableLayoutPanel1.TabIndex = 6;
        //
        // btnNexLQAError
        //
        this.btnNexLQAError.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
        this.btnNexLQAError.Location = new System.Drawing.Point(92, 47);
        this.btnNexLQAError.Name = "btnNexLQAError";
        this.btnNexLQAError.Size = new System.Drawing.Size(80, 23);
        this.btnNexLQAError.TabIndex = 5;
        this.btnNexLQAError.Text = "&Next";
        this.btnNexLQAError.UseVisualStyleBackColor = true;
        this.btnNexLQAError.Click += new System.EventHandler(this.btnNexLQAError_Click);
        //
        // btnPrevLQAErr
        //
        this.btnPrevLQAErr.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
        this.btnPrevLQAErr.Location = new System.Drawing.Point(3, 47);
        this.btnPrevLQAErr.Name = "btnPrevLQAErr";
        this.btnPrevLQAErr.Size = new System.Drawing.Size(80, 23);
        this.btnPrevLQAErr.TabIndex = 4;
        this.btnPrevLQAErr.Text = "&Previous";
        this.btnPrevLQAErr.UseVisualStyleBackColor = true;
        this.btnPrevLQAErr.Click += new System.EventHandler(this.btnPrevLQAErr_Click);
        //
        // lnkLblExAcceptLQAError
        //
        this.lnkLblExAcceptLQAError.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.lnkLblExAcceptLQAError.Font = new System.Drawing.Font("Verdana", 8.25F);
        this.lnkLblExAcceptLQAError.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
        this.lnkLblExAcceptLQAError.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
        this.lnkLblExAcceptLQAError.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
        this.lnkLblExAcceptLQAError.Location = new System.Drawing.Point(441, 0);
        this.lnkLblExAcceptLQAError.Name = "lnkLblExAcceptLQAError";
        this.lnkLblExAcceptLQAError.Size = new System.Drawing.Size(231, 14);
        this.lnkLblExAcceptLQAError.TabIndex = 2;
        this.lnkLblExAcceptLQAError.TabStop = true;
        this.lnkLblExAcceptLQAError.Text = "Accept this error";
        this.lnkLblExAcceptLQAError.TextAlign = System.Drawing.ContentAlignment.TopRight;
        this.lnkLblExAcceptLQAError.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblExAcceptLQAError_LinkClicked);
        //
        // lnkLblExDeleteError
        //
        this.lnkLblExDeleteError.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.lnkLblExDeleteError.Font = new System.Drawing.Font("Verdana", 8.25F);
        this.lnkLblExDeleteError.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
        this.lnkLblExDeleteError.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
        this.lnkLblExDeleteError.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
        this.lnkLblExDeleteError.Location = new System.Drawing.Point(442, 19);
        this.lnkLblExDeleteError.Name = "lnkLblExDeleteError";
        this.lnkLblExDeleteError.Size = new System.Drawing.Size(230, 14);
        this.lnkLblExDeleteError.TabIndex = 3;
        this.lnkLblExDeleteError.TabStop = true;
        this.lnkLblExDeleteError.Text = "Delete this error";
        this.lnkLblExDeleteError.TextAlign = System.Drawing.ContentAlignment.TopRight;
        this.lnkLblExDeleteError.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnlLblExDeleteError_LinkClicked);
        //
        // pnlTotal
        //
        this.pnlTotal.AutoScroll = true;
        this.pnlTotal.Controls.Add(this.grBoxActions);
        this.pnlTotal.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlTotal.Location = new System.Drawing.Point(0, 0);
        this.pnlTotal.Name = "pnlTotal";
        this.pnlTotal.Size = new System.Drawing.Size(682, 95);
        this.pnlTotal.TabIndex = 7;
        //
        // LQAActionsControl
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.pnlTotal);
        this.MinimumSize = new System.Drawing.Size(682, 95);
        this.Name = "LQAActionsControl";
        this.Size = new System.Drawing.Size(682, 95);
        this.grBoxActions.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.pnlTotal.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
}
