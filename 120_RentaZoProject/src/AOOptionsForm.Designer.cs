namespace RentaZo.Project {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Bridarix.Utils;
	using RentaZo.Common;
	using RentaZo.Networking.Common.AsiaOnlineMT;
	using RentaZo.Networking.Common.ServerProject;
	using RentaZo.Networking.Client.AsiaOnlineMT;
	using RentaZo.Utils.Gui;
	using RentaZo.Controls;
	using RentaZo.Security;
	using RentaZo.Project.ServerProject;

	partial class AOOptionsForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private GroupBox gbScope;
		private RadioButton rbSelectedDocuments;
		private RadioButton rbAllDocuments;
		private TabControl tabControl;
		private TabPage tpOptions;
		private TabPage tpWorkUnitOverview;
		private AOWorkUnitsControl aoWorkUnitsControl;
		private Button btnSubmit;
		private Button btnClose;
		private Button btnHelp;
		private AOOptionsControl aoOptionsControl;
		#region Private fields.

		private string serverUrl;
		private Guid serverProjectGuid;
		private Guid[] selectedDocumentGuids;
		private Guid[] documentGuids;
		private LanguagePair langPair;
		private IServerProjectManager serverProjectManager;
		private IServerAsiaOnlineManager asiaOnlineManager;

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.gbScope = new System.Windows.Forms.GroupBox();
			this.rbSelectedDocuments = new System.Windows.Forms.RadioButton();
			this.rbAllDocuments = new System.Windows.Forms.RadioButton();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpOptions = new System.Windows.Forms.TabPage();
			this.aoOptionsControl = new RentaZo.Project.ServerProject.AOOptionsControl();
			this.btnSubmit = new System.Windows.Forms.Button();
			this.tpWorkUnitOverview = new System.Windows.Forms.TabPage();
			this.aoWorkUnitsControl = new RentaZo.Networking.Client.AsiaOnlineMT.AOWorkUnitsControl();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gbScope.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpOptions.SuspendLayout();
			this.tpWorkUnitOverview.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbScope
			// 
			this.gbScope.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbScope.Controls.Add(this.rbSelectedDocuments);
			this.gbScope.Controls.Add(this.rbAllDocuments);
			this.gbScope.Location = new System.Drawing.Point(8, 8);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(708, 48);
			this.gbScope.TabIndex = 0;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Scope";
			// 
			// rbSelectedDocuments
			// 
			this.rbSelectedDocuments.Checked = true;
			this.rbSelectedDocuments.Location = new System.Drawing.Point(356, 20);
			this.rbSelectedDocuments.Name = "rbSelectedDocuments";
			this.rbSelectedDocuments.Size = new System.Drawing.Size(340, 20);
			this.rbSelectedDocuments.TabIndex = 1;
			this.rbSelectedDocuments.TabStop = true;
			this.rbSelectedDocuments.Text = "&Selected documents";
			this.rbSelectedDocuments.UseVisualStyleBackColor = true;
			// 
			// rbAllDocuments
			// 
			this.rbAllDocuments.Location = new System.Drawing.Point(8, 20);
			this.rbAllDocuments.Name = "rbAllDocuments";
			this.rbAllDocuments.Size = new System.Drawing.Size(340, 20);
			this.rbAllDocuments.TabIndex = 0;
			this.rbAllDocuments.Text = "&All documents";
			this.rbAllDocuments.UseVisualStyleBackColor = true;
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tpOptions);
			this.tabControl.Controls.Add(this.tpWorkUnitOverview);
			this.tabControl.Location = new System.Drawing.Point(4, 4);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(743, 358);
			this.tabControl.TabIndex = 1;
			// 
			// tpOptions
			// 
			this.tpOptions.Controls.Add(this.aoOptionsControl);
			this.tpOptions.Controls.Add(this.btnSubmit);
			this.tpOptions.Controls.Add(this.gbScope);
			this.tpOptions.Location = new System.Drawing.Point(4, 22);
			this.tpOptions.Name = "tpOptions";
			this.tpOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tpOptions.Size = new System.Drawing.Size(735, 332);
			this.tpOptions.TabIndex = 0;
			this.tpOptions.Text = "New job";
			this.tpOptions.UseVisualStyleBackColor = true;
			// 
			// aoOptionsControl
			// 
			this.aoOptionsControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.aoOptionsControl.Location = new System.Drawing.Point(8, 64);
			this.aoOptionsControl.Name = "aoOptionsControl";
			this.aoOptionsControl.Size = new System.Drawing.Size(708, 234);
			this.aoOptionsControl.TabIndex = 4;
			// 
			// btnSubmit
			// 
			this.btnSubmit.Location = new System.Drawing.Point(552, 300);
			this.btnSubmit.Name = "btnSubmit";
			this.btnSubmit.Size = new System.Drawing.Size(164, 23);
			this.btnSubmit.TabIndex = 3;
			this.btnSubmit.Text = "S&ubmit job";
			this.btnSubmit.UseVisualStyleBackColor = true;
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			// 
			// tpWorkUnitOverview
			// 
			this.tpWorkUnitOverview.Controls.Add(this.aoWorkUnitsControl);
			this.tpWorkUnitOverview.Location = new System.Drawing.Point(4, 22);
			this.tpWorkUnitOverview.Name = "tpWorkUnitOverview";
			this.tpWorkUnitOverview.Padding = new System.Windows.Forms.Padding(3);
			this.tpWorkUnitOverview.Size = new System.Drawing.Size(735, 332);
			this.tpWorkUnitOverview.TabIndex = 1;
			this.tpWorkUnitOverview.Text = "Job overview";
			this.tpWorkUnitOverview.UseVisualStyleBackColor = true;
			// 
			// aoWorkUnitsControl
			//
			this.aoWorkUnitsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.aoWorkUnitsControl.Location = new System.Drawing.Point(3, 3);
			this.aoWorkUnitsControl.Name = "aoWorkUnitsControl";
			this.aoWorkUnitsControl.Size = new System.Drawing.Size(729, 326);
			this.aoWorkUnitsControl.TabIndex = 0;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(561, 368);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(655, 368);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// AOOptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(750, 398);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.tabControl);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AOOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Omniscien Technologies jobs";
			this.gbScope.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tpOptions.ResumeLayout(false);
			this.tpWorkUnitOverview.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
	
}
