/*
 * A WinForms control that lets the user choose between a local project and an online project, and
 * checks that a chosen server is new enough for import. On load it fills the server list from a
 * registered-server service call, showing "localhost" in place of the entry that matches the local
 * server's applied client connect address; if anything there throws, the online option is turned
 * off. The Select button checks the address in the background and shows the result beside the
 * list, while ConfigurationIsOK repeats the check synchronously and shows a message box.
 */
namespace RentaZo.Project.Dialogs.LanguageTerminal
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	using Bridarix.Utils;
	using Bridarix.Utils.GUI;
	using RentaZo.Activator.Common;
	using RentaZo.Common;
	using RentaZo.Common.Activation;
	using RentaZo.Common.LanguageTerminal;
	using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
	using RentaZo.Controls;
	using RentaZo.MTInterfaces;
	using RentaZo.Networking.Client;
	using RentaZo.Networking.Common;
	using RentaZo.Networking.Common.ServerConfig;
	using RentaZo.Project.LogicAndData.LanguageTerminal;
	using RentaZo.Security;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
	using DesignHelper = RentaZo.Common.DesignHelper;

	[RentaZoLocalized]
	internal class ImportLTServerSelector : UserControl
	{
		public string ServerAddress
		{
			get
			{
				// Gives null when the local option is checked or neither option is checked, so
				// callers get an address only for an online selection.
				if (rbLocalProject.Checked || !rbOnlineProject.Checked)
				{
					return null;
				}

				return cmbServers.Text;
			}
		}

		/// <summary>
		/// Minimum server version 7.0.50, used by both checks and formatted into their error texts.
		/// </summary>
		RentaZoVersion serverVersionRequiredForLTImport = new RentaZoVersion(7, 0, 50);

		public ImportLTServerSelector()
		{
			InitializeComponent();

			// In the designer, localization, the edition check and the error provider are skipped,
			// so errorProvider1 stays null there.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// The local option stays usable only when the strongest client edition is above
			// Workgroup; a null edition disables it too.
			Edition requested = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
			bool isProjectServerClient = requested != null && requested.EditionType > Edition.EditionTypes.Workgroup;
			if (!isProjectServerClient)
			{
				rbLocalProject.Enabled = false;
			}

			errorProvider1 = new ErrorProvider(this);
			errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			errorProvider1.SetIconAlignment(this, ErrorIconAlignment.MiddleRight);
			errorProvider1.SetIconPadding(this, 2);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// initServerSelector is async void, so OnLoad returns before the local config lookup
			// and list filling finish.
			initServerSelector();
		}

		public bool ConfigurationIsOK()
		{
			var serverAddress = cmbServers.Text;
			// A local selection passes without any check; for online, an invalid address fails at
			// once without asking for the version.
			if (rbOnlineProject.Checked)
			{
				if (!ServerConnectControl.ValidateHostAddress(serverAddress) || !LTClientCommon.CheckServerVersion(serverAddress, serverVersionRequiredForLTImport))
				{
					var caption = RentaZoResourceManager.Instance.GetString("NotSupportedVersion.Server.Text");
					var text = string.Format(RentaZoResourceManager.Instance.GetString("NotSupportedVersion.Server.HigherNeeded.Text"), serverVersionRequiredForLTImport.ToString());

					System.Windows.Forms.MessageBox.Show(ParentForm, text, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Compares the current server address with the serverVersionRequiredForLTImport value asynchronously
		/// </summary>
		private async void btnSelect_Click(object sender, EventArgs e)
		{
			var serverAddress = cmbServers.Text;

			// Runs the checks off the UI thread, and ConfigureAwait(true) resumes on it so the
			// error provider can be updated; an empty string clears a shown error.
			var isOK = await Task.Factory.StartNew<bool>(() => ServerConnectControl.ValidateHostAddress(serverAddress) && LTClientCommon.CheckServerVersion(serverAddress, serverVersionRequiredForLTImport)).ConfigureAwait(true);
			if (isOK)
			{
				errorProvider1.SetError(cmbServers, string.Empty);
			}
			else
			{
				errorProvider1.SetError(cmbServers, string.Format(RentaZoResourceManager.Instance.GetString("NotSupportedVersion.Server.HigherNeeded.Text"), serverVersionRequiredForLTImport));
			}
		}

		private void rbOnlineProject_CheckedChanged(object sender, EventArgs e)
		{
			// This handler and the next keep the label, list and button enabled only while the
			// online option is selected.
			this.btnSelect.Enabled = this.cmbServers.Enabled = this.lblChooseServerURL.Enabled = rbOnlineProject.Checked;
		}

		private void rbLocalProject_CheckedChanged(object sender, EventArgs e)
		{
			this.btnSelect.Enabled = this.cmbServers.Enabled = this.lblChooseServerURL.Enabled = !rbLocalProject.Checked;
		}

		private void disableOnlinePart()
		{
			btnSelect.Enabled = false;
			cmbServers.Enabled = false;
			lblChooseServerURL.Enabled = false;
			// Checking the local option also raises rbLocalProject_CheckedChanged.
			rbLocalProject.Checked = true;
			rbOnlineProject.Enabled = false;
		}

		/// <summary>
		/// Performs all of the operations needed to init. the control that have anything to do with the connection
		/// </summary>
		private async void initServerSelector()
		{
			// Init the control itself
			try
			{
				registeredServerInfo[] servers = null;
				bool isLocalAddressEnabled;
				string getClientConnectAddressAppliedValue = null;

				// Obtain all of the servers in independent WCF call
				using (var ltRegisteredServersServiceClient = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
				{
					// A synchronous call on the UI thread; any exception reaches the outer catch
					// and disables the online part.
					servers = ltRegisteredServersServiceClient.getRegisteredServers();
				}

				// Check if the local addresses are enabled through asynchronously wrapped sync processing
				try
				{
					// A failure here is swallowed; the outcome depends only on whether an applied
					// address was obtained.
					var tmpIServerMainConfigManager = await Task.Factory.StartNew(() => RemotingObjectFactory.GetServerMainConfigManager("localhost")).ConfigureAwait(true);
					if (tmpIServerMainConfigManager != null)
					{
						getClientConnectAddressAppliedValue = tmpIServerMainConfigManager.GetClientConnectAddressApplied();
					}
				}
				catch
				{
					isLocalAddressEnabled = false;
				}

				isLocalAddressEnabled = getClientConnectAddressAppliedValue != null;

				// Apply the obtained values
				foreach (var foo in servers)
				{
					// For example, if the applied address equals a registered url, that entry is
					// listed as "localhost" rather than by its url.
					if (isLocalAddressEnabled && foo.url == getClientConnectAddressAppliedValue)
					{
						this.cmbServers.Items.Add("localhost");
					}
					else
					{
						this.cmbServers.Items.Add(foo.url);
					}
				}

				// An empty server list makes this throw, and a null list fails in the loop above;
				// either way the outer catch disables the online part.
				this.cmbServers.SelectedIndex = 0;
			}
			catch
			{
				disableOnlinePart();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Three-row table: the two options span all columns, and the last row holds the label, the
		/// server list and the Select button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.importableFileDisplayRecordBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
			this.rbLocalProject = new System.Windows.Forms.RadioButton();
			this.rbOnlineProject = new System.Windows.Forms.RadioButton();
			this.lblChooseServerURL = new System.Windows.Forms.Label();
			this.cmbServers = new System.Windows.Forms.ComboBox();
			this.btnSelect = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.importableFileDisplayRecordBindingSource)).BeginInit();
			this.tlpMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// importableFileDisplayRecordBindingSource
			// 
			this.importableFileDisplayRecordBindingSource.DataSource = typeof(NpftDocumentSelectorControl.ImportableFileDisplayRecord);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "FileName";
			this.dataGridViewTextBoxColumn1.HeaderText = "File name";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "Directory";
			this.dataGridViewTextBoxColumn2.HeaderText = "Directory";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// tlpMain
			// 
			this.tlpMain.ColumnCount = 3;
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37.5F));
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 62.5F));
			this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpMain.Controls.Add(this.rbLocalProject, 0, 0);
			this.tlpMain.Controls.Add(this.rbOnlineProject, 0, 1);
			this.tlpMain.Controls.Add(this.lblChooseServerURL, 0, 2);
			this.tlpMain.Controls.Add(this.cmbServers, 1, 2);
			this.tlpMain.Controls.Add(this.btnSelect, 2, 2);
			this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMain.Location = new System.Drawing.Point(0, 0);
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 3;
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.5F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 62.5F));
			this.tlpMain.Size = new System.Drawing.Size(680, 402);
			this.tlpMain.TabIndex = 0;
			// 
			// rbLocalProject
			// 
			this.rbLocalProject.AutoSize = true;
			this.tlpMain.SetColumnSpan(this.rbLocalProject, 3);
			this.rbLocalProject.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbLocalProject.Location = new System.Drawing.Point(10, 10);
			this.rbLocalProject.Margin = new System.Windows.Forms.Padding(10);
			this.rbLocalProject.Name = "rbLocalProject";
			this.rbLocalProject.Size = new System.Drawing.Size(660, 17);
			this.rbLocalProject.TabIndex = 0;
			this.rbLocalProject.TabStop = true;
			this.rbLocalProject.Text = "Local project";
			this.rbLocalProject.UseVisualStyleBackColor = true;
			this.rbLocalProject.CheckedChanged += new System.EventHandler(this.rbLocalProject_CheckedChanged);
			// 
			// rbOnlineProject
			// 
			this.rbOnlineProject.AutoSize = true;
			this.tlpMain.SetColumnSpan(this.rbOnlineProject, 3);
			this.rbOnlineProject.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbOnlineProject.Location = new System.Drawing.Point(10, 146);
			this.rbOnlineProject.Margin = new System.Windows.Forms.Padding(10);
			this.rbOnlineProject.Name = "rbOnlineProject";
			this.rbOnlineProject.Size = new System.Drawing.Size(660, 17);
			this.rbOnlineProject.TabIndex = 1;
			this.rbOnlineProject.TabStop = true;
			this.rbOnlineProject.Text = "Online project";
			this.rbOnlineProject.UseVisualStyleBackColor = true;
			this.rbOnlineProject.CheckedChanged += new System.EventHandler(this.rbOnlineProject_CheckedChanged);
			// 
			// lblChooseServerURL
			// 
			this.lblChooseServerURL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblChooseServerURL.AutoSize = true;
			this.lblChooseServerURL.Location = new System.Drawing.Point(53, 179);
			this.lblChooseServerURL.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
			this.lblChooseServerURL.Name = "lblChooseServerURL";
			this.lblChooseServerURL.Size = new System.Drawing.Size(156, 13);
			this.lblChooseServerURL.TabIndex = 2;
			this.lblChooseServerURL.Text = "Type or choose the server URL";
			// 
			// cmbServers
			// 
			this.cmbServers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbServers.FormattingEnabled = true;
			this.cmbServers.Location = new System.Drawing.Point(224, 177);
			this.cmbServers.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
			this.cmbServers.Name = "cmbServers";
			this.cmbServers.Size = new System.Drawing.Size(355, 21);
			this.cmbServers.TabIndex = 3;
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(594, 176);
			this.btnSelect.Margin = new System.Windows.Forms.Padding(10, 2, 10, 2);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(75, 23);
			this.btnSelect.TabIndex = 4;
			this.btnSelect.Text = "Select";
			this.btnSelect.UseVisualStyleBackColor = true;
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// ImportLTServerSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpMain);
			this.Name = "ImportLTServerSelector";
			this.Size = new System.Drawing.Size(680, 402);
			((System.ComponentModel.ISupportInitialize)(this.importableFileDisplayRecordBindingSource)).EndInit();
			this.tlpMain.ResumeLayout(false);
			this.tlpMain.PerformLayout();
			this.ResumeLayout(false);

		}

		private ErrorProvider errorProvider1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.BindingSource importableFileDisplayRecordBindingSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.TableLayoutPanel tlpMain;
		private System.Windows.Forms.RadioButton rbLocalProject;
		private System.Windows.Forms.RadioButton rbOnlineProject;
		private System.Windows.Forms.Label lblChooseServerURL;
		private System.Windows.Forms.ComboBox cmbServers;
		private System.Windows.Forms.Button btnSelect;
	}
}
