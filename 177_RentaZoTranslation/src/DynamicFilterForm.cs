/*
 * Shows a fixed-size modal dialog that wraps a RowFilterControl and hands its filter options to
 * the caller through Settings. The caller sets Settings before showing the dialog and reads it
 * back after the dialog closes with OK. The OK and Cancel buttons set DialogResult and close the
 * form. The Help button and the F1 key both open the same help page.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using HelpHelper = RentaZo.Controls.HelpHelper;

namespace RentaZo.Translation.Legacy
{
    /// <summary>
    /// This form is for filtering rows.
    /// </summary>
    public class DynamicFilterForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private RowFilterControl rfc;
        private System.Windows.Forms.Button btnHelp;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public DynamicFilterForm()
        {
            InitializeComponent();
            // Localization runs after InitializeComponent because the controls must exist before
            // their designer texts can be replaced.
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Closes the dialog with Cancel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes the dialog with OK.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The designer gives btnOK no DialogResult, so this handler is what sets OK; Enter
            // reaches it because btnOK is the AcceptButton.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        #region Public properties

        /// <summary>
        /// We read our options from here.
        /// </summary>
        public RowFilterOptions Settings
        {
            // The form keeps no options of its own, so both accessors pass straight through to the
            // filter control.
            get 
            { 
                return rfc.Settings; 
            }
            set
            {
                rfc.Settings = value; 
            }
        }

        #endregion

        private void arrangeControls()
        {
        }

        private void FilterDocumentMetainfoDialog_Load(object sender, EventArgs e)
		{
            this.arrangeControls();

        }

        private void FilterDocumentMetainfoDialog_Resize(object sender, EventArgs e)
        {
            this.arrangeControls();
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "Specify_segment_status_filteri.html");
        }

        /// <summary>
        /// KeyPreview is set to true in InitializeComponent, so the form receives F1 even when a
        /// child control has focus.
        /// </summary>
        private void DynamicFilterForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Open this page of the help.
            if ( e.KeyData == Keys.F1 )
            {
                // Null arguments are harmless here because btnHelp_Click does not read sender or
                // e.
                this.btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Indirect dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Seeds the filter control with defaults: every flag false, the text and tag fields null,
        /// and LockedMatching set to All. A Settings assignment made later replaces these defaults.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.rfc = new RowFilterControl(false);
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(386, 316);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(296, 316);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // rfc
            // 
            this.rfc.Location = new System.Drawing.Point(8, 8);
            this.rfc.Name = "rfc";

            RentaZo.Common.RowFilterOptions o = new RentaZo.Common.RowFilterOptions();
            o.AutoPropagated = false;
            o.AutoSplitJoined = false;
            o.BilingUpdateWarning = false;
            o.CommentText = null;
            o.HasChange = false;
            o.HasComment = false;
            o.HasConflictAccepted = false;
            o.HasConflictRejected = false;
            o.HasError = false;
            o.HasFindReplaceMark = false;
            o.HasLiveWarning = false;
            o.HasRentaZoTagSource = false;
            o.HasRentaZoTagTarget = false;
            o.InlineTagsSource = null;
            o.InlineTagsTarget = null;
            o.LockedMatching = RentaZo.Common.RowFilterOptions.LockedMatchingOptions.All;
            o.RepetitionNo = false;
            o.RepetitionYes = false;
            o.Status100Match = false;
            o.Status101Match = false;
            o.StatusConfirmed = false;
            o.StatusEdited = false;
            o.StatusFuzzyOrFragments = false;
            o.StatusMultiple100_101Matches = false;
            o.StatusNotStarted = false;
            o.StatusProofread = false;
            this.rfc.Settings = o;

            this.rfc.Size = new System.Drawing.Size(552, 300);
            this.rfc.TabIndex = 5;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(476, 316);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(84, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // DynamicFilterForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(568, 349);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.rfc);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynamicFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Filter rows";
            this.Load += new System.EventHandler(this.FilterDocumentMetainfoDialog_Load);
            this.Resize += new System.EventHandler(this.FilterDocumentMetainfoDialog_Resize);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DynamicFilterForm_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
    
    }
}
