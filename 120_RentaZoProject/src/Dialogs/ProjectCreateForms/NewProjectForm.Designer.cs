namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	partial class NewProjectForm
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.wizardHeader = new RentaZo.Controls.CommonControls.RentaZoWizardHeader();
			this.pnlGradient = new RentaZo.Controls.GradientPanel();
			this.btnCreateOnline = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.buttonFinish = new System.Windows.Forms.Button();
			this.pnlPage = new System.Windows.Forms.Panel();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.horizontalLine = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.pnlGradient.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardHeader
			// 
			this.wizardHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(254)))), ((int)(((byte)(240)))));
			this.wizardHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.wizardHeader.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.wizardHeader.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader.Name = "wizardHeader";
			this.wizardHeader.Size = new System.Drawing.Size(684, 60);
			this.wizardHeader.TabIndex = 0;
			this.wizardHeader.TabStop = false;
			// 
			// pnlGradient
			// 
			this.pnlGradient.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlGradient.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.pnlGradient.BackStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(228)))), ((int)(((byte)(240)))));
			this.pnlGradient.Controls.Add(this.btnCreateOnline);
			this.pnlGradient.Controls.Add(this.btnHelp);
			this.pnlGradient.Controls.Add(this.buttonFinish);
			this.pnlGradient.Controls.Add(this.pnlPage);
			this.pnlGradient.Controls.Add(this.btnBack);
			this.pnlGradient.Controls.Add(this.btnNext);
			this.pnlGradient.Controls.Add(this.btnCancel);
			this.pnlGradient.Controls.Add(this.horizontalLine);
			this.pnlGradient.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
			this.pnlGradient.GradientOrientation = System.Windows.Forms.Orientation.Vertical;
			this.pnlGradient.Location = new System.Drawing.Point(0, 62);
			this.pnlGradient.Name = "pnlGradient";
			this.pnlGradient.Size = new System.Drawing.Size(687, 402);
			this.pnlGradient.TabIndex = 1;
			// 
			// btnCreateOnline
			// 
			this.btnCreateOnline.Location = new System.Drawing.Point(6, 368);
			this.btnCreateOnline.Name = "btnCreateOnline";
			this.btnCreateOnline.Size = new System.Drawing.Size(144, 23);
			this.btnCreateOnline.TabIndex = 7;
			this.btnCreateOnline.Text = "Create project online";
			this.btnCreateOnline.UseVisualStyleBackColor = true;
			this.btnCreateOnline.Click += new System.EventHandler(this.btnCreateOnline_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(591, 368);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(82, 23);
			this.btnHelp.TabIndex = 6;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// buttonFinish
			// 
			this.buttonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFinish.BackColor = System.Drawing.SystemColors.Control;
			this.buttonFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonFinish.Location = new System.Drawing.Point(415, 368);
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Size = new System.Drawing.Size(82, 23);
			this.buttonFinish.TabIndex = 4;
			this.buttonFinish.Text = "&Finish";
			this.buttonFinish.UseVisualStyleBackColor = true;
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// pnlPage
			// 
			this.pnlPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlPage.BackColor = System.Drawing.Color.Transparent;
			this.pnlPage.Location = new System.Drawing.Point(6, 6);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new System.Drawing.Size(673, 352);
			this.pnlPage.TabIndex = 0;
			// 
			// btnBack
			// 
			this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBack.Location = new System.Drawing.Point(239, 368);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(82, 23);
			this.btnBack.TabIndex = 2;
			this.btnBack.Text = "< &Back";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.Location = new System.Drawing.Point(327, 368);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(82, 23);
			this.btnNext.TabIndex = 3;
			this.btnNext.Text = "&Next >";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(503, 368);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(82, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// horizontalLine
			// 
			this.horizontalLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine.BackColor = System.Drawing.Color.Transparent;
			this.horizontalLine.Location = new System.Drawing.Point(0, 360);
			this.horizontalLine.Name = "horizontalLine";
			this.horizontalLine.Size = new System.Drawing.Size(683, 8);
			this.horizontalLine.TabIndex = 1;
			this.horizontalLine.TabStop = false;
			// 
			// NewProjectForm
			// 
			this.AcceptButton = this.btnNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(684, 462);
			this.Controls.Add(this.pnlGradient);
			this.Controls.Add(this.wizardHeader);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "New rentaZo project";
			this.pnlGradient.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private RentaZo.Controls.GradientPanel pnlGradient;
		private System.Windows.Forms.Panel pnlPage;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine;
		private System.Windows.Forms.Button btnHelp;
		protected System.Windows.Forms.Button buttonFinish;
		private RentaZo.Controls.CommonControls.RentaZoWizardHeader wizardHeader;
		private System.Windows.Forms.Button btnCreateOnline;
	}
}
