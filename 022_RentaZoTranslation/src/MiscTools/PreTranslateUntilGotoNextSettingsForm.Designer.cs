namespace RentaZo.Translation.MiscTools
{
	partial class PreTranslateUntilGotoNextSettingsForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreTranslateUntilGotoNextSettingsForm));
            this.rowFilterControl1 = new RentaZo.Translation.RowFilterControl(false);
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rowFilterControl1
            // 
            this.rowFilterControl1.Location = new System.Drawing.Point(8, 8);
            this.rowFilterControl1.Name = "rowFilterControl1";
            this.rowFilterControl1.Settings = new RentaZo.Common.RowFilterOptions() {
				AutoPropagated = false, AutoSplitJoined = false, BilingUpdateWarning = false, CommentText = null, HasChange = false, HasChangeTracked = false, HasComment = false, HasConflictAccepted = false, HasConflictRejected = false, HasError = false, HasFindReplaceMark = false, HasLastModifyingUserName = false, HasLiveWarning = false, HasLQAError = false, HasRentaZoTagSource = false, HasRentaZoTagTarget = false, HasModifiedAfter = false, HasModifyingTranslator = false, InlineTagsSource = null, InlineTagsSourceListValid = false, InlineTagsTarget = null, inlineTagsTargetListValid = false, InsertedMatchEdited = false, LastModifyingUserNames = new System.Collections.Generic.List<string>(), LockedMatching = RentaZo.Common.RowFilterOptions.LockedMatchingOptions.ExactTU, ModifiedAfter = ((Bridarix.Utils.TimeStamp)(resources.GetObject("rowFilterOptions1.ModifiedAfter"))), ModifyingTranslators = new System.Collections.Generic.List<string>(), NoInsertedMatch = false, RepetitionNo = false, RepetitionYes = false, StatusTCMatch = false, StatusPreBelow100 = false, StatusPreUnambiguous = false, StatusConfirmed = false, StatusEdited = false, StatusAssembled = false, StatusMachineTranslated = false, StatusMultiple100_101Matches = false, StatusNotStarted = false, StatusProofread = false, StatusRejected = false, StatusReviewer1Confirmed = false, StatusXTranslated = false, HasMatchrate = false};
            this.rowFilterControl1.Size = new System.Drawing.Size(552, 321);
            this.rowFilterControl1.TabIndex = 0;
            this.rowFilterControl1.UserNameProvider = null;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(473, 340);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(84, 23);
            this.btnHelp.TabIndex = 9;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(293, 340);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(383, 340);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PreTranslateUntilGotoNextSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(569, 375);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.rowFilterControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreTranslateUntilGotoNextSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "\"Go to next\" Settings";
            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PreTranslateUntilGotoNextSettingsForm_KeyDown);
            this.ResumeLayout(false);

		}

		#endregion

        private RowFilterControl rowFilterControl1;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
