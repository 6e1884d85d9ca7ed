/*
 * Modal dialog around a RowFilterControl that edits segment filter settings: the caller sets
 * Settings before showing it and reads them back after OK. The control reports validation changes,
 * and OK is enabled only while the content is valid. F1 and the Help button both open the same
 * help topic through the overridable ShowHelp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using Bridarix.Utils.Application;
using Bridarix.Utils;


namespace RentaZo.Translation
{
	/// <summary>
	/// Dialog for specifying a segment filter.
	/// </summary>
	public class DynamicFilterForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// isAdvancedFilter only changes the title. InitializeComponent must run first because it
		/// creates rfc, which the following lines configure.
		/// </summary>
		public DynamicFilterForm(IDocumentEditingUsernamesProvider userNameProvider, bool isAdvancedFilter=false)
		{
			InitializeComponent();
            this.rfc.UserNameProvider = userNameProvider;
            this.rfc.SetIncludeTopicsWithComments();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.rfc.OnContentValidated += new Bridarix.Utils.Delegates.SimpleDelegateBoolParam(OnContentValidationChanged);
            // Set after the localizer pass, so this title is the last one written to Text.
            if (isAdvancedFilter)
                this.Text = RentaZoResourceManager.Instance.GetTrickyString("DynamicFilterForm.Title", null);
        }

        /// <summary>
        /// Called by rfc whenever its validation result changes; OK stays disabled while the input
        /// is invalid.
        /// </summary>
        public void OnContentValidationChanged(bool isValid)
        {
            this.btnOK.Enabled = isValid;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
            // The caller tells OK from Cancel by the DialogResult set here.
            this.DialogResult = DialogResult.OK;
            this.Close();
		}

        /// <summary>
        /// Passes straight through to rfc, so values set before showing the dialog replace the
        /// designer defaults and are what the user starts editing.
        /// </summary>
        public RowFilterOptions Settings
        {
            get { return this.rfc.Settings; }
            set { this.rfc.Settings = value; }
        }

        private void arrangeControls()
        {
        }

        private void FilterDocumentMetainfoDialog_Load(object sender, EventArgs e)
        {
            arrangeControls();
        }

        private void FilterDocumentMetainfoDialog_Resize(object sender, EventArgs e)
        {
            arrangeControls();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form even when a child control has focus;
            // marking it handled keeps it from going further.
            if (e.KeyData == Keys.F1)
            {
                ShowHelp();
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Virtual so that a derived dialog can point to another help topic.
        /// </summary>
        protected virtual void ShowHelp()
        {
            HelpHelper.ShowHelp("Specify-segment-status.html");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            RentaZo.Common.RowFilterOptions rowFilterOptions1 = new RentaZo.Common.RowFilterOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicFilterForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.rfc = new RowFilterControl(true);
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(386, 334);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(296, 334);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(476, 334);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(84, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // rfc
            // 
            this.rfc.Location = new System.Drawing.Point(8, 8);
            this.rfc.Name = "rfc";
            rowFilterOptions1.AutoPropagated = false;
            rowFilterOptions1.AutoSplitJoined = false;
            rowFilterOptions1.BilingUpdateWarning = false;
            rowFilterOptions1.CommentText = null;
            rowFilterOptions1.HasChange = false;
            rowFilterOptions1.HasChangeTracked = false;
            rowFilterOptions1.HasComment = false;
            rowFilterOptions1.HasConflictAccepted = false;
            rowFilterOptions1.HasConflictRejected = false;
            rowFilterOptions1.HasError = false;
            rowFilterOptions1.HasFindReplaceMark = false;
            rowFilterOptions1.HasLastModifyingUserName = false;
            rowFilterOptions1.HasLiveWarning = false;
            rowFilterOptions1.HasLQAError = false;
            rowFilterOptions1.HasRentaZoTagSource = false;
            rowFilterOptions1.HasRentaZoTagTarget = false;
            rowFilterOptions1.HasModifiedAfter = false;
            rowFilterOptions1.HasModifyingTranslator = false;
            rowFilterOptions1.InlineTagsSource = null;
            rowFilterOptions1.InlineTagsSourceListValid = false;
            rowFilterOptions1.InlineTagsTarget = null;
            rowFilterOptions1.inlineTagsTargetListValid = false;
            rowFilterOptions1.InsertedMatchEdited = false;
            rowFilterOptions1.LastModifyingUserNames = new System.Collections.Generic.List<string>();
            rowFilterOptions1.LockedMatching = RentaZo.Common.RowFilterOptions.LockedMatchingOptions.All;
            rowFilterOptions1.MatchrateLower = 0;
            rowFilterOptions1.MatchrateUpper = 99;
            rowFilterOptions1.ModifiedAfter = ((Bridarix.Utils.TimeStamp)(resources.GetObject("rowFilterOptions1.ModifiedAfter")));
            rowFilterOptions1.ModifyingTranslators = new System.Collections.Generic.List<string>();
            rowFilterOptions1.NoInsertedMatch = false;
            rowFilterOptions1.RepetitionNo = false;
            rowFilterOptions1.RepetitionYes = false;
            rowFilterOptions1.StatusTCMatch = false;
            rowFilterOptions1.StatusAssembled = false;
            rowFilterOptions1.StatusConfirmed = false;
            rowFilterOptions1.StatusEdited = false;
            rowFilterOptions1.StatusMachineTranslated = false;
            rowFilterOptions1.StatusMultiple100_101Matches = false;
            rowFilterOptions1.StatusNotStarted = false;
            rowFilterOptions1.StatusPreBelow100 = false;
            rowFilterOptions1.StatusPreUnambiguous = false;
            rowFilterOptions1.StatusProofread = false;
            rowFilterOptions1.StatusRejected = false;
            rowFilterOptions1.StatusReviewer1Confirmed = false;
            rowFilterOptions1.StatusXTranslated = false;
            rowFilterOptions1.HasMatchrate = false;
            this.rfc.Settings = rowFilterOptions1;
            this.rfc.Size = new System.Drawing.Size(552, 321);
            this.rfc.TabIndex = 5;
            this.rfc.UserNameProvider = null;
            // 
            // DynamicFilterForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(568, 364);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.rfc);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DynamicFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Specify segment status";
            this.Load += new System.EventHandler(this.FilterDocumentMetainfoDialog_Load);
            this.Resize += new System.EventHandler(this.FilterDocumentMetainfoDialog_Resize);
            this.ResumeLayout(false);
        }

		#endregion

        private Button btnCancel;
        private Button btnOK;
        private RowFilterControl rfc;
        private Button btnHelp;
    }
}
