namespace RentaZo.Project
{
	partial class AddAbbreviationForm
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
            this.lblAbbreviation = new System.Windows.Forms.Label();
            this.txtAbbreviation = new System.Windows.Forms.TextBox();
            this.grpList = new System.Windows.Forms.GroupBox();
            this.rbAbbr = new System.Windows.Forms.RadioButton();
            this.rbProperName = new System.Windows.Forms.RadioButton();
            this.rbBeforeNum = new System.Windows.Forms.RadioButton();
            this.rbAfterNum = new System.Windows.Forms.RadioButton();
            this.grpResegment = new System.Windows.Forms.GroupBox();
            this.chkResegmentSource = new System.Windows.Forms.CheckBox();
            this.chkResegmentOtherDocs = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpList.SuspendLayout();
            this.grpResegment.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAbbreviation
            // 
            this.lblAbbreviation.Location = new System.Drawing.Point(12, 15);
            this.lblAbbreviation.Name = "lblAbbreviation";
            this.lblAbbreviation.Size = new System.Drawing.Size(90, 17);
            this.lblAbbreviation.TabIndex = 0;
            this.lblAbbreviation.Text = "Abbre&viation:";
            // 
            // txtAbbreviation
            // 
            this.txtAbbreviation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAbbreviation.Location = new System.Drawing.Point(108, 12);
            this.txtAbbreviation.Name = "txtAbbreviation";
            this.txtAbbreviation.Size = new System.Drawing.Size(374, 20);
            this.txtAbbreviation.TabIndex = 1;
            // 
            // grpList
            // 
            this.grpList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpList.Controls.Add(this.rbAbbr);
            this.grpList.Controls.Add(this.rbProperName);
            this.grpList.Controls.Add(this.rbBeforeNum);
            this.grpList.Controls.Add(this.rbAfterNum);
            this.grpList.Location = new System.Drawing.Point(12, 42);
            this.grpList.Name = "grpList";
            this.grpList.Size = new System.Drawing.Size(470, 75);
            this.grpList.TabIndex = 2;
            this.grpList.TabStop = false;
            this.grpList.Text = "Add to this list";
            // 
            // rbAbbr
            // 
            this.rbAbbr.Checked = true;
            this.rbAbbr.Location = new System.Drawing.Point(9, 19);
            this.rbAbbr.Name = "rbAbbr";
            this.rbAbbr.Size = new System.Drawing.Size(214, 24);
            this.rbAbbr.TabIndex = 0;
            this.rbAbbr.TabStop = true;
            this.rbAbbr.Tag = "#abbr#";
            this.rbAbbr.Text = "&Abbreviation";
            this.rbAbbr.UseVisualStyleBackColor = true;
            // 
            // rbProperName
            // 
            this.rbProperName.Location = new System.Drawing.Point(9, 43);
            this.rbProperName.Name = "rbProperName";
            this.rbProperName.Size = new System.Drawing.Size(214, 24);
            this.rbProperName.TabIndex = 1;
            this.rbProperName.Tag = "#propernames#";
            this.rbProperName.Text = "&Proper name";
            this.rbProperName.UseVisualStyleBackColor = true;
            // 
            // rbBeforeNum
            // 
            this.rbBeforeNum.Location = new System.Drawing.Point(229, 19);
            this.rbBeforeNum.Name = "rbBeforeNum";
            this.rbBeforeNum.Size = new System.Drawing.Size(214, 24);
            this.rbBeforeNum.TabIndex = 2;
            this.rbBeforeNum.Tag = "#abbr_num#";
            this.rbBeforeNum.Text = "Abbreviation &before number";
            this.rbBeforeNum.UseVisualStyleBackColor = true;
            // 
            // rbAfterNum
            // 
            this.rbAfterNum.Location = new System.Drawing.Point(229, 43);
            this.rbAfterNum.Name = "rbAfterNum";
            this.rbAfterNum.Size = new System.Drawing.Size(214, 24);
            this.rbAfterNum.TabIndex = 3;
            this.rbAfterNum.Tag = "#afternum#";
            this.rbAfterNum.Text = "Word after &number";
            this.rbAfterNum.UseVisualStyleBackColor = true;
            // 
            // grpResegment
            // 
            this.grpResegment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpResegment.Controls.Add(this.chkResegmentSource);
            this.grpResegment.Controls.Add(this.chkResegmentOtherDocs);
            this.grpResegment.Location = new System.Drawing.Point(12, 125);
            this.grpResegment.Name = "grpResegment";
            this.grpResegment.Size = new System.Drawing.Size(470, 66);
            this.grpResegment.TabIndex = 3;
            this.grpResegment.TabStop = false;
            this.grpResegment.Text = "Resegment documents";
            // 
            // chkResegmentSource
            // 
            this.chkResegmentSource.Checked = true;
            this.chkResegmentSource.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkResegmentSource.Location = new System.Drawing.Point(9, 19);
            this.chkResegmentSource.Name = "chkResegmentSource";
            this.chkResegmentSource.Size = new System.Drawing.Size(440, 17);
            this.chkResegmentSource.TabIndex = 0;
            this.chkResegmentSource.Text = "&Resegment the current document";
            this.chkResegmentSource.UseVisualStyleBackColor = true;
            // 
            // chkResegmentOtherDocs
            // 
            this.chkResegmentOtherDocs.Location = new System.Drawing.Point(9, 41);
            this.chkResegmentOtherDocs.Name = "chkResegmentOtherDocs";
            this.chkResegmentOtherDocs.Size = new System.Drawing.Size(440, 17);
            this.chkResegmentOtherDocs.TabIndex = 1;
            this.chkResegmentOtherDocs.Text = "Resegment the &other documents of the project";
            this.chkResegmentOtherDocs.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(292, 203);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 22);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(390, 203);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 22);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AddAbbreviationForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(494, 237);
            this.Controls.Add(this.lblAbbreviation);
            this.Controls.Add(this.txtAbbreviation);
            this.Controls.Add(this.grpList);
            this.Controls.Add(this.grpResegment);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddAbbreviationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add abbreviation";
            this.grpList.ResumeLayout(false);
            this.grpResegment.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblAbbreviation;
		private System.Windows.Forms.TextBox txtAbbreviation;
		private System.Windows.Forms.GroupBox grpList;
		private System.Windows.Forms.RadioButton rbAbbr;
		private System.Windows.Forms.RadioButton rbProperName;
		private System.Windows.Forms.RadioButton rbBeforeNum;
		private System.Windows.Forms.RadioButton rbAfterNum;
		private System.Windows.Forms.GroupBox grpResegment;
		private System.Windows.Forms.CheckBox chkResegmentSource;
		private System.Windows.Forms.CheckBox chkResegmentOtherDocs;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
