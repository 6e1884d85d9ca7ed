/*
 * Asks for a dispute comment on an LQA error. OK stays disabled until the new comment has text. On
 * OK the comment is stamped and prepended to the reviewer's comment box.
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

public class LQADisputeErrorForm : System.Windows.Forms.Form
{
    public LQADisputeErrorForm()
    {
        this.InitializeComponent();
        RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        // For new comment "X" and old text "Y", the box becomes "[date time]:", then X, then Y,
        // each on its own line.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("[");
        sb.Append(DateTime.Now.ToLocalTime().ToLongDateString() + " " + DateTime.Now.ToLocalTime().ToLongTimeString());
        sb.Append("]:");
        sb.AppendLine();
        sb.Append(this.txtBNewComment.Text);
        sb.AppendLine();
        sb.Append(this.txtBReviewersComment.Text);
        this.txtBReviewersComment.Text = sb.ToString();

        // Setting DialogResult closes a modal dialog with OK.
        this.DialogResult = DialogResult.OK;
    }

    private void txtBNewComment_TextChanged(object sender, EventArgs e)
    {
        // Any text, even spaces alone, enables OK.
        if (txtBNewComment.Text == "")
        {
            this.btnOK.Enabled = false;
        }
        else
        {
            this.btnOK.Enabled = true;
        }
    }

    private void DisputeErrorForm_Load(object sender, EventArgs e)
    {
        // TextChanged only fires on a change, so Load disables OK while the comment starts empty.
        this.btnOK.Enabled = false;
    }

    #region Windows Forms Designer generated code

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null) this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private IContainer components = null;

    private Label lblHeaderInfo;
    private TextBox txtBNewComment;
    private Label lblReviewerComment;
    private TextBox txtBReviewersComment;
    private Button btnOK;
    private Button btnCancel;

    private void InitializeComponent()
    {
        this.lblHeaderInfo = new System.Windows.Forms.Label();
        this.txtBNewComment = new System.Windows.Forms.TextBox();
        this.lblReviewerComment = new System.Windows.Forms.Label();
        this.txtBReviewersComment = new System.Windows.Forms.TextBox();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.SuspendLayout();
        //
        // lblHeaderInfo
        //
        this.lblHeaderInfo.AutoSize = true;
        this.lblHeaderInfo.Location = new System.Drawing.Point(9, 9);
        this.lblHeaderInfo.Name = "lblHeaderInfo";
        this.lblHeaderInfo.Size = new System.Drawing.Size(236, 13);
        this.lblHeaderInfo.TabIndex = 0;
        this.lblHeaderInfo.Text = "Please enter your comment for this disputed error";
        //
        // txtBNewComment
        //
        this.txtBNewComment.Location = new System.Drawing.Point(12, 25);
        this.txtBNewComment.Multiline = true;
        this.txtBNewComment.Name = "txtBNewComment";
        this.txtBNewComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.txtBNewComment.Size = new System.Drawing.Size(260, 83);
        this.txtBNewComment.TabIndex = 1;
        this.txtBNewComment.TextChanged += new System.EventHandler(this.txtBNewComment_TextChanged);
        //
        // lblReviewerComment
        //
        this.lblReviewerComment.AutoSize = true;
        this.lblReviewerComment.Location = new System.Drawing.Point(9, 123);
        this.lblReviewerComment.Name = "lblReviewerComment";
        this.lblReviewerComment.Size = new System.Drawing.Size(122, 13);
        this.lblReviewerComment.TabIndex = 2;
        this.lblReviewerComment.Text = "The reviewer\'s comment";
        //
        // txtBReviewersComment
        //
        this.txtBReviewersComment.Location = new System.Drawing.Point(12, 139);
        this.txtBReviewersComment.Multiline = true;
        this.txtBReviewersComment.Name = "txtBReviewersComment";
        this.txtBReviewersComment.ReadOnly = true;
        this.txtBReviewersComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.txtBReviewersComment.Size = new System.Drawing.Size(260, 111);
        this.txtBReviewersComment.TabIndex = 3;
        //
        // btnOK
        //
        this.btnOK.Location = new System.Drawing.Point(116, 274);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 4;
        this.btnOK.Text = "&OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
        //
        // btnCancel
        //
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(197, 274);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 5;
        this.btnCancel.Text = "&Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        //
        // DisputeErrorForm
        //
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(284, 299);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.txtBReviewersComment);
        this.Controls.Add(this.lblReviewerComment);
        this.Controls.Add(this.txtBNewComment);
        this.Controls.Add(this.lblHeaderInfo);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DisputeErrorForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.Text = "Disputed error";
        this.Load += new System.EventHandler(this.DisputeErrorForm_Load);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
