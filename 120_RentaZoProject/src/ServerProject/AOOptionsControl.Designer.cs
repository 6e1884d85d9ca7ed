namespace RentaZo.Project.ServerProject
{
	partial class AOOptionsControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.gbOtherOptions = new System.Windows.Forms.GroupBox();
			this.lblProjectId = new System.Windows.Forms.Label();
			this.cbProjectId = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbAfterComment = new System.Windows.Forms.TextBox();
			this.cbDomainCombination = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cbAfterSnapshot = new System.Windows.Forms.CheckBox();
			this.tbBeforeComment = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbBeforeSnapshot = new System.Windows.Forms.CheckBox();
			this.nudJobTimeout = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.gbContent = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cbNotStartedOrFragAss = new System.Windows.Forms.CheckBox();
			this.cbEdited = new System.Windows.Forms.CheckBox();
			this.nudMatchRate = new System.Windows.Forms.NumericUpDown();
			this.cbPreTranslated = new System.Windows.Forms.CheckBox();
			this.gbOtherOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudJobTimeout)).BeginInit();
			this.gbContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudMatchRate)).BeginInit();
			this.SuspendLayout();
			// 
			// gbOtherOptions
			// 
			this.gbOtherOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbOtherOptions.Controls.Add(this.lblProjectId);
			this.gbOtherOptions.Controls.Add(this.cbProjectId);
			this.gbOtherOptions.Controls.Add(this.label4);
			this.gbOtherOptions.Controls.Add(this.tbAfterComment);
			this.gbOtherOptions.Controls.Add(this.cbDomainCombination);
			this.gbOtherOptions.Controls.Add(this.label3);
			this.gbOtherOptions.Controls.Add(this.cbAfterSnapshot);
			this.gbOtherOptions.Controls.Add(this.tbBeforeComment);
			this.gbOtherOptions.Controls.Add(this.label2);
			this.gbOtherOptions.Controls.Add(this.cbBeforeSnapshot);
			this.gbOtherOptions.Controls.Add(this.nudJobTimeout);
			this.gbOtherOptions.Controls.Add(this.label1);
			this.gbOtherOptions.Location = new System.Drawing.Point(0, 78);
			this.gbOtherOptions.Name = "gbOtherOptions";
			this.gbOtherOptions.Size = new System.Drawing.Size(708, 156);
			this.gbOtherOptions.TabIndex = 4;
			this.gbOtherOptions.TabStop = false;
			this.gbOtherOptions.Text = "Other options";
			// 
			// lblProjectId
			// 
			this.lblProjectId.Location = new System.Drawing.Point(8, 48);
			this.lblProjectId.Name = "lblProjectId";
			this.lblProjectId.Size = new System.Drawing.Size(228, 20);
			this.lblProjectId.TabIndex = 2;
			this.lblProjectId.Text = "Proj&ect ID";
			// 
			// cbProjectId
			// 
			this.cbProjectId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProjectId.FormattingEnabled = true;
			this.cbProjectId.Location = new System.Drawing.Point(240, 48);
			this.cbProjectId.Name = "cbProjectId";
			this.cbProjectId.Size = new System.Drawing.Size(299, 21);
			this.cbProjectId.TabIndex = 3;
			this.cbProjectId.SelectedIndexChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 20);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(228, 20);
			this.label4.TabIndex = 0;
			this.label4.Text = "&Domain combination";
			// 
			// tbAfterComment
			// 
			this.tbAfterComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tbAfterComment.Enabled = false;
			this.tbAfterComment.Location = new System.Drawing.Point(352, 124);
			this.tbAfterComment.Name = "tbAfterComment";
			this.tbAfterComment.Size = new System.Drawing.Size(344, 20);
			this.tbAfterComment.TabIndex = 11;
			this.tbAfterComment.TextChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// cbDomainCombination
			// 
			this.cbDomainCombination.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDomainCombination.FormattingEnabled = true;
			this.cbDomainCombination.Location = new System.Drawing.Point(240, 20);
			this.cbDomainCombination.Name = "cbDomainCombination";
			this.cbDomainCombination.Size = new System.Drawing.Size(299, 21);
			this.cbDomainCombination.TabIndex = 1;
			this.cbDomainCombination.SelectedIndexChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(240, 128);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 20);
			this.label3.TabIndex = 10;
			this.label3.Text = "Comment";
			// 
			// cbAfterSnapshot
			// 
			this.cbAfterSnapshot.Location = new System.Drawing.Point(8, 128);
			this.cbAfterSnapshot.Name = "cbAfterSnapshot";
			this.cbAfterSnapshot.Size = new System.Drawing.Size(223, 20);
			this.cbAfterSnapshot.TabIndex = 9;
			this.cbAfterSnapshot.Text = "Create snapshot a&fter";
			this.cbAfterSnapshot.UseVisualStyleBackColor = true;
			this.cbAfterSnapshot.CheckedChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// tbBeforeComment
			// 
			this.tbBeforeComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tbBeforeComment.Enabled = false;
			this.tbBeforeComment.Location = new System.Drawing.Point(352, 100);
			this.tbBeforeComment.Name = "tbBeforeComment";
			this.tbBeforeComment.Size = new System.Drawing.Size(344, 20);
			this.tbBeforeComment.TabIndex = 8;
			this.tbBeforeComment.TextChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(240, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 20);
			this.label2.TabIndex = 7;
			this.label2.Text = "Comment";
			// 
			// cbBeforeSnapshot
			// 
			this.cbBeforeSnapshot.Location = new System.Drawing.Point(8, 104);
			this.cbBeforeSnapshot.Name = "cbBeforeSnapshot";
			this.cbBeforeSnapshot.Size = new System.Drawing.Size(223, 20);
			this.cbBeforeSnapshot.TabIndex = 6;
			this.cbBeforeSnapshot.Text = "Create snapshot &before";
			this.cbBeforeSnapshot.UseVisualStyleBackColor = true;
			this.cbBeforeSnapshot.CheckedChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// nudJobTimeout
			// 
			this.nudJobTimeout.Location = new System.Drawing.Point(240, 76);
			this.nudJobTimeout.Maximum = new decimal(new int[] {
			1000,
			0,
			0,
			0});
			this.nudJobTimeout.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.nudJobTimeout.Name = "nudJobTimeout";
			this.nudJobTimeout.Size = new System.Drawing.Size(49, 20);
			this.nudJobTimeout.TabIndex = 5;
			this.nudJobTimeout.Value = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.nudJobTimeout.ValueChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 76);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(228, 20);
			this.label1.TabIndex = 4;
			this.label1.Text = "Job &timeout (in hours)";
			// 
			// gbContent
			// 
			this.gbContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbContent.Controls.Add(this.label5);
			this.gbContent.Controls.Add(this.cbNotStartedOrFragAss);
			this.gbContent.Controls.Add(this.cbEdited);
			this.gbContent.Controls.Add(this.nudMatchRate);
			this.gbContent.Controls.Add(this.cbPreTranslated);
			this.gbContent.Location = new System.Drawing.Point(0, 0);
			this.gbContent.Name = "gbContent";
			this.gbContent.Size = new System.Drawing.Size(708, 70);
			this.gbContent.TabIndex = 3;
			this.gbContent.TabStop = false;
			this.gbContent.Text = "Rows to translate";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(372, 40);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(248, 20);
			this.label5.TabIndex = 3;
			this.label5.Text = "Match threshold";
			// 
			// cbNotStartedOrFragAss
			// 
			this.cbNotStartedOrFragAss.Checked = true;
			this.cbNotStartedOrFragAss.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbNotStartedOrFragAss.Location = new System.Drawing.Point(8, 44);
			this.cbNotStartedOrFragAss.Name = "cbNotStartedOrFragAss";
			this.cbNotStartedOrFragAss.Size = new System.Drawing.Size(340, 20);
			this.cbNotStartedOrFragAss.TabIndex = 1;
			this.cbNotStartedOrFragAss.Text = "&Not started or fragment-assembled";
			this.cbNotStartedOrFragAss.UseVisualStyleBackColor = true;
			this.cbNotStartedOrFragAss.CheckedChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// cbEdited
			// 
			this.cbEdited.Location = new System.Drawing.Point(8, 20);
			this.cbEdited.Name = "cbEdited";
			this.cbEdited.Size = new System.Drawing.Size(340, 17);
			this.cbEdited.TabIndex = 0;
			this.cbEdited.Text = "&Edited";
			this.cbEdited.UseVisualStyleBackColor = true;
			this.cbEdited.CheckedChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// nudMatchRate
			// 
			this.nudMatchRate.Enabled = false;
			this.nudMatchRate.Location = new System.Drawing.Point(620, 38);
			this.nudMatchRate.Name = "nudMatchRate";
			this.nudMatchRate.Size = new System.Drawing.Size(49, 20);
			this.nudMatchRate.TabIndex = 4;
			this.nudMatchRate.Value = new decimal(new int[] {
			80,
			0,
			0,
			0});
			this.nudMatchRate.ValueChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// cbPreTranslated
			// 
			this.cbPreTranslated.Location = new System.Drawing.Point(356, 18);
			this.cbPreTranslated.Name = "cbPreTranslated";
			this.cbPreTranslated.Size = new System.Drawing.Size(340, 20);
			this.cbPreTranslated.TabIndex = 2;
			this.cbPreTranslated.Text = "&Pre-translated";
			this.cbPreTranslated.UseVisualStyleBackColor = true;
			this.cbPreTranslated.CheckedChanged += new System.EventHandler(this.onSettingsCheckedChanged);
			// 
			// AOOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbOtherOptions);
			this.Controls.Add(this.gbContent);
			this.Name = "AOOptionsControl";
			this.Size = new System.Drawing.Size(708, 234);
			this.gbOtherOptions.ResumeLayout(false);
			this.gbOtherOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudJobTimeout)).EndInit();
			this.gbContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudMatchRate)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox gbOtherOptions;
		private System.Windows.Forms.Label lblProjectId;
		private System.Windows.Forms.ComboBox cbProjectId;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbAfterComment;
		private System.Windows.Forms.ComboBox cbDomainCombination;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox cbAfterSnapshot;
		private System.Windows.Forms.TextBox tbBeforeComment;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbBeforeSnapshot;
		private System.Windows.Forms.NumericUpDown nudJobTimeout;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbContent;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox cbNotStartedOrFragAss;
		private System.Windows.Forms.CheckBox cbEdited;
		private System.Windows.Forms.NumericUpDown nudMatchRate;
		private System.Windows.Forms.CheckBox cbPreTranslated;
	}
}
