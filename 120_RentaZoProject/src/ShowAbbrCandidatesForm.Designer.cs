namespace RentaZo.Project
{
	partial class ShowAbbrCandidatesForm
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
            if (this.segHandler != null)
                this.segHandler.Dispose();
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbAfterNum = new System.Windows.Forms.RadioButton();
            this.rbBeforeNum = new System.Windows.Forms.RadioButton();
            this.rbProperName = new System.Windows.Forms.RadioButton();
            this.rbAbbr = new System.Windows.Forms.RadioButton();
            this.lblAddAbbr = new System.Windows.Forms.Label();
            this.lnkClearAll = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lstCandidates = new System.Windows.Forms.CheckedListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblDocName = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.chkResegmentSource = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(388, 332);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(92, 22);
            this.btnHelp.TabIndex = 9;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(196, 332);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 22);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(292, 332);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 22);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rbAfterNum);
            this.groupBox1.Controls.Add(this.rbBeforeNum);
            this.groupBox1.Controls.Add(this.rbProperName);
            this.groupBox1.Controls.Add(this.rbAbbr);
            this.groupBox1.Controls.Add(this.lblAddAbbr);
            this.groupBox1.Controls.Add(this.lnkClearAll);
            this.groupBox1.Controls.Add(this.lstCandidates);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(470, 209);
            this.groupBox1.TabIndex = 23;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Abbreviations";
            // 
            // rbAfterNum
            // 
            this.rbAfterNum.Location = new System.Drawing.Point(229, 43);
            this.rbAfterNum.Name = "rbAfterNum";
            this.rbAfterNum.Size = new System.Drawing.Size(214, 24);
            this.rbAfterNum.TabIndex = 26;
            this.rbAfterNum.Tag = "#afternum#";
            this.rbAfterNum.Text = "Word after &number";
            this.rbAfterNum.UseVisualStyleBackColor = true;
            // 
            // rbBeforeNum
            // 
            this.rbBeforeNum.Location = new System.Drawing.Point(229, 19);
            this.rbBeforeNum.Name = "rbBeforeNum";
            this.rbBeforeNum.Size = new System.Drawing.Size(214, 24);
            this.rbBeforeNum.TabIndex = 25;
            this.rbBeforeNum.Tag = "#abbr_num#";
            this.rbBeforeNum.Text = "Abbreviation &before number";
            this.rbBeforeNum.UseVisualStyleBackColor = true;
            // 
            // rbProperName
            // 
            this.rbProperName.Location = new System.Drawing.Point(9, 43);
            this.rbProperName.Name = "rbProperName";
            this.rbProperName.Size = new System.Drawing.Size(214, 24);
            this.rbProperName.TabIndex = 24;
            this.rbProperName.Tag = "#propernames#";
            this.rbProperName.Text = "&Proper name";
            this.rbProperName.UseVisualStyleBackColor = true;
            // 
            // rbAbbr
            // 
            this.rbAbbr.Checked = true;
            this.rbAbbr.Location = new System.Drawing.Point(9, 19);
            this.rbAbbr.Name = "rbAbbr";
            this.rbAbbr.Size = new System.Drawing.Size(214, 24);
            this.rbAbbr.TabIndex = 23;
            this.rbAbbr.TabStop = true;
            this.rbAbbr.Tag = "#abbr#";
            this.rbAbbr.Text = "&Abbreviation";
            this.rbAbbr.UseVisualStyleBackColor = true;
            // 
            // lblAddAbbr
            // 
            this.lblAddAbbr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAddAbbr.Location = new System.Drawing.Point(345, -31);
            this.lblAddAbbr.Name = "lblAddAbbr";
            this.lblAddAbbr.Size = new System.Drawing.Size(221, 23);
            this.lblAddAbbr.TabIndex = 22;
            this.lblAddAbbr.Text = "Add selected candidates to this list";
            this.lblAddAbbr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lnkClearAll
            // 
            this.lnkClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkClearAll.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkClearAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkClearAll.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkClearAll.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkClearAll.Location = new System.Drawing.Point(9, 185);
            this.lnkClearAll.Name = "lnkClearAll";
            this.lnkClearAll.Size = new System.Drawing.Size(163, 20);
            this.lnkClearAll.TabIndex = 21;
            this.lnkClearAll.TabStop = true;
            this.lnkClearAll.Text = "Cl&ear all";
            this.lnkClearAll.Click += new System.EventHandler(this.lnkClearAll_Click);
            // 
            // lstCandidates
            // 
            this.lstCandidates.CheckOnClick = true;
            this.lstCandidates.FormattingEnabled = true;
            this.lstCandidates.Location = new System.Drawing.Point(9, 73);
            this.lstCandidates.MultiColumn = true;
            this.lstCandidates.Name = "lstCandidates";
            this.lstCandidates.Size = new System.Drawing.Size(454, 109);
            this.lstCandidates.TabIndex = 20;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lblDocName);
            this.groupBox2.Controls.Add(this.progressBar);
            this.groupBox2.Controls.Add(this.chkResegmentSource);
            this.groupBox2.Location = new System.Drawing.Point(12, 227);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(470, 87);
            this.groupBox2.TabIndex = 24;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Resegment documents";
            // 
            // lblDocName
            // 
            this.lblDocName.Location = new System.Drawing.Point(9, 39);
            this.lblDocName.Name = "lblDocName";
            this.lblDocName.Size = new System.Drawing.Size(214, 23);
            this.lblDocName.TabIndex = 24;
            this.lblDocName.Text = "Document name";
            this.lblDocName.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(225, 22);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(239, 11);
            this.progressBar.TabIndex = 23;
            this.progressBar.Visible = false;
            // 
            // chkResegmentSource
            // 
            this.chkResegmentSource.Checked = true;
            this.chkResegmentSource.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkResegmentSource.Location = new System.Drawing.Point(9, 19);
            this.chkResegmentSource.Name = "chkResegmentSource";
            this.chkResegmentSource.Size = new System.Drawing.Size(214, 17);
            this.chkResegmentSource.TabIndex = 16;
            this.chkResegmentSource.Text = "&Resegment documents now";
            this.chkResegmentSource.UseVisualStyleBackColor = true;
            // 
            // ShowAbbrCandidatesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(492, 366);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(508, 404);
            this.Name = "ShowAbbrCandidatesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find new abbreviations";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShowAbbrCandidatesForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblAddAbbr;
        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkClearAll;
		private System.Windows.Forms.CheckedListBox lstCandidates;
        private System.Windows.Forms.CheckBox chkResegmentSource;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblDocName;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.RadioButton rbAfterNum;
        private System.Windows.Forms.RadioButton rbBeforeNum;
        private System.Windows.Forms.RadioButton rbProperName;
        private System.Windows.Forms.RadioButton rbAbbr;

    }
}
