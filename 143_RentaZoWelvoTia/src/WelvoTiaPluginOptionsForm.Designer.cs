using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.WelvoTia
{
	public partial class WelvoTiaPluginOptionsForm
	{
		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		///     true if managed resources should be disposed; otherwise, false.
		/// </param>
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
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::RentaZo.WelvoTia.WelvoTiaPluginOptionsForm));
			this.tbApiToken = new global::System.Windows.Forms.TextBox();
			this.lblApiStatus = new global::System.Windows.Forms.Label();
			this.lblApiStatusValue = new global::System.Windows.Forms.Label();
			this.btnLaunchShutdown = new global::System.Windows.Forms.Button();
			this.loaderBox = new global::System.Windows.Forms.PictureBox();
			this.btnCancel = new global::System.Windows.Forms.Button();
			this.cbProfiles = new global::System.Windows.Forms.ComboBox();
			this.lblClientProfile = new global::System.Windows.Forms.Label();
			this.btnCheckApiToken = new global::System.Windows.Forms.Button();
			this.lblApiToken = new global::System.Windows.Forms.Label();
			this.btnOK = new global::System.Windows.Forms.Button();
			this.lvLanguagePairs = new global::System.Windows.Forms.ListView();
			this.col1 = ((global::System.Windows.Forms.ColumnHeader)(new global::System.Windows.Forms.ColumnHeader()));
			this.lblLanguagePairs = new global::System.Windows.Forms.Label();
			this.cbAliases = new global::System.Windows.Forms.ComboBox();
			this.lblAlias = new global::System.Windows.Forms.Label();
			this.bw = new global::System.ComponentModel.BackgroundWorker();
			this.rbProfiles = new global::System.Windows.Forms.RadioButton();
			this.rbAliases = new global::System.Windows.Forms.RadioButton();
			this.tlpMain = new global::System.Windows.Forms.TableLayoutPanel();
			this.tlpApiToken = new global::System.Windows.Forms.TableLayoutPanel();
			this.tlpMode = new global::System.Windows.Forms.TableLayoutPanel();
			this.tlpProfiles = new global::System.Windows.Forms.TableLayoutPanel();
			this.tlpAliases = new global::System.Windows.Forms.TableLayoutPanel();
			this.tlpStatus = new global::System.Windows.Forms.TableLayoutPanel();
			this.tlpButtons = new global::System.Windows.Forms.TableLayoutPanel();
			((global::System.ComponentModel.ISupportInitialize)(this.loaderBox)).BeginInit();
			this.tlpMain.SuspendLayout();
			this.tlpApiToken.SuspendLayout();
			this.tlpMode.SuspendLayout();
			this.tlpProfiles.SuspendLayout();
			this.tlpAliases.SuspendLayout();
			this.tlpStatus.SuspendLayout();
			this.tlpButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbApiToken
			// 
			resources.ApplyResources(this.tbApiToken, "tbApiToken");
			this.tbApiToken.Name = "tbApiToken";
			this.tbApiToken.TextChanged += new System.EventHandler(this.tbApiToken_TextChanged);
			// 
			// lblApiStatus
			// 
			resources.ApplyResources(this.lblApiStatus, "lblApiStatus");
			this.lblApiStatus.Name = "lblApiStatus";
			// 
			// lblApiStatusValue
			// 
			resources.ApplyResources(this.lblApiStatusValue, "lblApiStatusValue");
			this.lblApiStatusValue.Name = "lblApiStatusValue";
			// 
			// btnLaunchShutdown
			// 
			resources.ApplyResources(this.btnLaunchShutdown, "btnLaunchShutdown");
			this.btnLaunchShutdown.Name = "btnLaunchShutdown";
			this.btnLaunchShutdown.UseVisualStyleBackColor = true;
			this.btnLaunchShutdown.Click += new System.EventHandler(this.btnLaunchShutdown_Click);
			// 
			// loaderBox
			// 
			resources.ApplyResources(this.loaderBox, "loaderBox");
			this.loaderBox.Name = "loaderBox";
			this.loaderBox.TabStop = false;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// cbProfiles
			// 
			this.cbProfiles.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cbProfiles, "cbProfiles");
			this.cbProfiles.FormattingEnabled = true;
			this.cbProfiles.Name = "cbProfiles";
			this.cbProfiles.Sorted = true;
			this.cbProfiles.SelectedIndexChanged += new System.EventHandler(this.cbProfiles_SelectedIndexChanged);
			// 
			// lblClientProfile
			// 
			resources.ApplyResources(this.lblClientProfile, "lblClientProfile");
			this.lblClientProfile.Name = "lblClientProfile";
			// 
			// btnCheckApiToken
			// 
			resources.ApplyResources(this.btnCheckApiToken, "btnCheckApiToken");
			this.btnCheckApiToken.Name = "btnCheckApiToken";
			this.btnCheckApiToken.UseVisualStyleBackColor = true;
			this.btnCheckApiToken.Click += new System.EventHandler(this.btnCheckApiToken_Click);
			// 
			// lblApiToken
			// 
			resources.ApplyResources(this.lblApiToken, "lblApiToken");
			this.lblApiToken.Name = "lblApiToken";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// lvLanguagePairs
			// 
			this.lvLanguagePairs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col1});
			resources.ApplyResources(this.lvLanguagePairs, "lvLanguagePairs");
			this.lvLanguagePairs.FullRowSelect = true;
			this.lvLanguagePairs.HeaderStyle = global::System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvLanguagePairs.Name = "lvLanguagePairs";
			this.lvLanguagePairs.ShowItemToolTips = true;
			this.lvLanguagePairs.UseCompatibleStateImageBehavior = false;
			this.lvLanguagePairs.View = global::System.Windows.Forms.View.Details;
			this.lvLanguagePairs.SelectedIndexChanged += new System.EventHandler(this.lvLangaugePairs_SelectedIndexChanged);
			// 
			// col1
			// 
			resources.ApplyResources(this.col1, "col1");
			// 
			// lblLanguagePairs
			// 
			resources.ApplyResources(this.lblLanguagePairs, "lblLanguagePairs");
			this.lblLanguagePairs.Name = "lblLanguagePairs";
			// 
			// cbAliases
			// 
			this.cbAliases.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cbAliases, "cbAliases");
			this.cbAliases.FormattingEnabled = true;
			this.cbAliases.Name = "cbAliases";
			this.cbAliases.Sorted = true;
			this.cbAliases.SelectedIndexChanged += new System.EventHandler(this.cbAliases_SelectedIndexChanged);
			// 
			// lblAlias
			// 
			resources.ApplyResources(this.lblAlias, "lblAlias");
			this.lblAlias.Name = "lblAlias";
			// 
			// bw
			// 
			this.bw.WorkerReportsProgress = true;
			this.bw.WorkerSupportsCancellation = true;
			this.bw.DoWork += new global::System.ComponentModel.DoWorkEventHandler(this.bw_DoWork);
			this.bw.ProgressChanged += new global::System.ComponentModel.ProgressChangedEventHandler(this.bw_ProgressChanged);
			// 
			// rbProfiles
			// 
			resources.ApplyResources(this.rbProfiles, "rbProfiles");
			this.rbProfiles.Checked = true;
			this.rbProfiles.Name = "rbProfiles";
			this.rbProfiles.TabStop = true;
			this.rbProfiles.UseVisualStyleBackColor = true;
			// 
			// rbAliases
			// 
			resources.ApplyResources(this.rbAliases, "rbAliases");
			this.rbAliases.Name = "rbAliases";
			this.rbAliases.UseVisualStyleBackColor = true;
			this.rbAliases.CheckedChanged += new System.EventHandler(this.rbAliases_CheckedChanged);
			// 
			// tlpMain
			// 
			resources.ApplyResources(this.tlpMain, "tlpMain");
			this.tlpMain.Controls.Add(this.tlpApiToken, 0, 0);
			this.tlpMain.Controls.Add(this.tlpMode, 0, 1);
			this.tlpMain.Controls.Add(this.tlpProfiles, 0, 2);
			this.tlpMain.Controls.Add(this.tlpAliases, 0, 3);
			this.tlpMain.Controls.Add(this.tlpStatus, 0, 4);
			this.tlpMain.Controls.Add(this.tlpButtons, 0, 5);
			this.tlpMain.Name = "tlpMain";
			// 
			// tlpApiToken
			// 
			resources.ApplyResources(this.tlpApiToken, "tlpApiToken");
			this.tlpApiToken.Controls.Add(this.lblApiToken, 0, 0);
			this.tlpApiToken.Controls.Add(this.btnCheckApiToken, 2, 0);
			this.tlpApiToken.Controls.Add(this.tbApiToken, 1, 0);
			this.tlpApiToken.Name = "tlpApiToken";
			// 
			// tlpMode
			// 
			resources.ApplyResources(this.tlpMode, "tlpMode");
			this.tlpMode.Controls.Add(this.rbAliases, 2, 0);
			this.tlpMode.Controls.Add(this.rbProfiles, 1, 0);
			this.tlpMode.Name = "tlpMode";
			// 
			// tlpProfiles
			// 
			resources.ApplyResources(this.tlpProfiles, "tlpProfiles");
			this.tlpProfiles.Controls.Add(this.cbProfiles, 1, 0);
			this.tlpProfiles.Controls.Add(this.lblClientProfile, 0, 0);
			this.tlpProfiles.Name = "tlpProfiles";
			// 
			// tlpAliases
			// 
			resources.ApplyResources(this.tlpAliases, "tlpAliases");
			this.tlpAliases.Controls.Add(this.lvLanguagePairs, 1, 1);
			this.tlpAliases.Controls.Add(this.lblAlias, 0, 0);
			this.tlpAliases.Controls.Add(this.lblLanguagePairs, 0, 1);
			this.tlpAliases.Controls.Add(this.cbAliases, 1, 0);
			this.tlpAliases.Name = "tlpAliases";
			// 
			// tlpStatus
			// 
			resources.ApplyResources(this.tlpStatus, "tlpStatus");
			this.tlpStatus.Controls.Add(this.loaderBox, 2, 0);
			this.tlpStatus.Controls.Add(this.lblApiStatus, 0, 0);
			this.tlpStatus.Controls.Add(this.lblApiStatusValue, 1, 0);
			this.tlpStatus.Name = "tlpStatus";
			// 
			// tlpButtons
			// 
			resources.ApplyResources(this.tlpButtons, "tlpButtons");
			this.tlpButtons.Controls.Add(this.btnCancel, 2, 0);
			this.tlpButtons.Controls.Add(this.btnLaunchShutdown, 0, 0);
			this.tlpButtons.Controls.Add(this.btnOK, 1, 0);
			this.tlpButtons.Name = "tlpButtons";
			// 
			// WelvoTiaPluginOptionsForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.tlpMain);
			this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WelvoTiaPluginOptionsForm";
			this.ShowInTaskbar = false;
			this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.WelvoTiaOptionsForm_FormClosing);
			((global::System.ComponentModel.ISupportInitialize)(this.loaderBox)).EndInit();
			this.tlpMain.ResumeLayout(false);
			this.tlpMain.PerformLayout();
			this.tlpApiToken.ResumeLayout(false);
			this.tlpApiToken.PerformLayout();
			this.tlpMode.ResumeLayout(false);
			this.tlpMode.PerformLayout();
			this.tlpProfiles.ResumeLayout(false);
			this.tlpProfiles.PerformLayout();
			this.tlpAliases.ResumeLayout(false);
			this.tlpAliases.PerformLayout();
			this.tlpStatus.ResumeLayout(false);
			this.tlpStatus.PerformLayout();
			this.tlpButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private TextBox tbApiToken;
		private Label lblApiStatus;
		private Label lblApiStatusValue;
		private Button btnLaunchShutdown;
		private PictureBox loaderBox;
		private Button btnCancel;
		private Label lblClientProfile;
		private ComboBox cbProfiles;
		private Button btnCheckApiToken;
		private Button btnOK;
		private ComboBox cbAliases;
		private Label lblAlias;
		private Label lblLanguagePairs;
		private ListView lvLanguagePairs;
		private ColumnHeader col1;
		private BackgroundWorker bw;
		private Label lblApiToken;
		private RadioButton rbProfiles, rbAliases;

		private TableLayoutPanel tlpMain;
		private TableLayoutPanel tlpApiToken;
		private TableLayoutPanel tlpMode;
		private TableLayoutPanel tlpProfiles;
		private TableLayoutPanel tlpAliases;
		private TableLayoutPanel tlpStatus;
		private TableLayoutPanel tlpButtons;
	}
}
