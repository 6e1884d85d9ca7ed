/*
 * Lets the user pick one CMS gateway connection from a grid loaded from a server, plus a source
 * language for it, and raises OptionsChanged whenever either choice changes. ServerUrl must be set
 * before RefreshConnections, because the refresh reads its list through the config manager that
 * the setter creates. Each refresh fetches the connections off the UI thread, binds them to the
 * grid, and then restores a requested row and language once the binding completes. Choosing a row
 * fills the language list from that connection's language pairs.
 */
using Bridarix.Utils;
using Bridarix.Utils.Data;
using RentaZo.Common.Data;
using RentaZo.Application;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Networking.Client.CMSGateway;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	public class NpftCGConnectionSelectorControl : UserControl
	{
		private IServerMainConfigManager serverConfigManager;

		private bool hasWordPressLicense;

		private string serverUrl;

		/// <summary>
		/// The connection id and language code requested by the last refresh, kept until its
		/// binding completes.
		/// </summary>
		private Guid? connectionIdToSelect;

		private string sourceLangCodeToSelect;

		/// <summary>
		/// Set just before the DataSource is assigned, so only the binding that this refresh causes
		/// restores the selection; later binding completions return early.
		/// </summary>
		private bool selectionPending;

		private IContainer components;

		private RentaZo.Controls.Grids.DataGridViewEx dgvConnections;

		private BindingSource cMSGatewayConnectionViewModelBindingSource;

		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

		private TableLayoutPanel tableLayoutPanel;

		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llManage;

		private Label lblTitle;

		private TableLayoutPanel tlpSourceLanguage;

		private Label lblSourceLanguage;

		private LanguageControl lcSourceLanguage;

		private Label lblLicenseWarning;

		private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn ClientName;

		private DataGridViewTextBoxColumn ClientClientId;

		private DataGridViewTextBoxColumn RootUrl;

		public string ServerUrl
		{
			set
			{
				// Only a new URL rebuilds the manager and rereads the license flag, so setting the
				// same URL again does no server calls.
				if (!(serverUrl == value))
				{
					serverUrl = value;
					serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
					// The flag is true only when the returned code is exactly 1; any other value
					// counts as unlicensed.
					hasWordPressLicense = ServerAuthCodeProvider.Instance.GetServerAuthCode(1161, serverUrl) == 1;
				}
			}
		}

		public CGConnectionInfo ConnectionInfo
		{
			get;
			private set;
		}

		public string SourceLangCode
		{
			get
			{
				return lcSourceLanguage.SelectedLanguage?.LangCode;
			}
		}

		public event EventHandler OptionsChanged;

		public NpftCGConnectionSelectorControl()
		{
			InitializeComponent();
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		public bool ValidatePage()
		{
			if (ConnectionInfo != null && lcSourceLanguage.SelectedLanguage != null)
			{
				if (!hasWordPressLicense)
				{
					// Without the license, the page is valid for every connector except the one
					// whose name matches this literal.
					return ConnectionInfo.Connector.Name != "WordPress";
				}
				return true;
			}
			return false;
		}

		public async void RefreshConnections(Guid? connectionIdToSelect, string sourceLangCodeToSelect)
		{
			this.connectionIdToSelect = connectionIdToSelect;
			this.sourceLangCodeToSelect = sourceLangCodeToSelect;
			// The await resumes on the WinForms context, so the grid is rebound on the UI thread.
			List<CGConnectionViewModel> list = (await Task.Factory.StartNew(() => serverConfigManager.ListCGConnections())).Select((CGConnectionInfo c) => new CGConnectionViewModel(c)).ToList();
			selectionPending = true;
			dgvConnections.DataSource = new SortableBindingList<CGConnectionViewModel>(list);
		}

		private void dgvConnections_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			if (!selectionPending)
			{
				return;
			}
			selectionPending = false;
			// Clears whatever row the new binding selected, so nothing stays selected when the
			// requested id is null or not in the list.
			dgvConnections.ClearSelection();
			if (connectionIdToSelect.HasValue)
			{
				foreach (DataGridViewRow row in (IEnumerable)dgvConnections.Rows)
				{
					if ((row.DataBoundItem as CGConnectionViewModel).Id == connectionIdToSelect.Value)
					{
						row.Selected = true;
						break;
					}
				}
			}
			// Setting row.Selected has already run SelectionChanged, which reset the language
			// list. Setting the language afterwards overrides that choice, so these steps must
			// keep this order.
			if (sourceLangCodeToSelect != null && dgvConnections.SelectedRows.Count == 1)
			{
				lcSourceLanguage.SelectedLanguage = new Language(sourceLangCodeToSelect);
			}
		}

		private void dgvConnections_SelectionChanged(object sender, EventArgs e)
		{
			if (dgvConnections.SelectedRows.Count == 1)
			{
				CGConnectionViewModel cGConnectionViewModel = dgvConnections.SelectedRows[0].DataBoundItem as CGConnectionViewModel;
				ConnectionInfo = cGConnectionViewModel.Model;
				// For example, pairs en→de, en→fr and de→en give the distinct sources [en, de], so
				// nothing is preselected; pairs en→de and en→fr give [en], which is selected.
				if (cGConnectionViewModel.Model.LanguagePairs.Length != 0)
				{
					string[] array = (from p in cGConnectionViewModel.Model.LanguagePairs
						select p.SourceLangCode).Distinct().ToArray();
					lcSourceLanguage.Initialize(array);
					if (array.Length == 1)
					{
						lcSourceLanguage.SelectedLanguage = new Language(array[0]);
					}
					else
					{
						lcSourceLanguage.SelectedLanguage = null;
					}
				}
				else
				{
					// A connection with no pairs offers the full list of source languages, and
					// none is preselected.
					lcSourceLanguage.Initialize(LanguageData.SourceLanguages);
					lcSourceLanguage.SelectedLanguage = null;
				}
				tlpSourceLanguage.Enabled = true;
				lblLicenseWarning.Visible = (!hasWordPressLicense && cGConnectionViewModel.Model.Connector.Name == "WordPress");
			}
			else
			{
				// MultiSelect is off, so this branch means no row is selected.
				ConnectionInfo = null;
				tlpSourceLanguage.Enabled = false;
				lcSourceLanguage.SelectedLanguage = null;
				lblLicenseWarning.Visible = false;
			}
			if (this.OptionsChanged != null)
			{
				this.OptionsChanged(this, EventArgs.Empty);
			}
		}

		private void lcSourceLanguage_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			if (this.OptionsChanged != null)
			{
				this.OptionsChanged(this, EventArgs.Empty);
			}
		}

		private void llManage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// After switching to the server's connection page, the control closes its host; this
			// cast assumes the top-level control is a Form.
			ClientApplication.Instance.SelectServerAdministratorAndSelectPage(serverUrl, "CMSConnections");
			((Form)TopLevelControl).Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dgvConnections = new RentaZo.Controls.Grids.DataGridViewEx();
			this.cMSGatewayConnectionViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.llManage = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lblTitle = new System.Windows.Forms.Label();
			this.tlpSourceLanguage = new System.Windows.Forms.TableLayoutPanel();
			this.lblSourceLanguage = new System.Windows.Forms.Label();
			this.lcSourceLanguage = new RentaZo.Controls.LanguageControl();
			this.lblLicenseWarning = new System.Windows.Forms.Label();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ClientName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ClientClientId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.RootUrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)this.dgvConnections).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.cMSGatewayConnectionViewModelBindingSource).BeginInit();
			this.tableLayoutPanel.SuspendLayout();
			this.tlpSourceLanguage.SuspendLayout();
			this.SuspendLayout();
			this.dgvConnections.AllowDrop = true;
			this.dgvConnections.AllowHomeEndInFullRowSelect = false;
			this.dgvConnections.AllowUserToAddRows = false;
			this.dgvConnections.AllowUserToDeleteRows = false;
			this.dgvConnections.AllowUserToResizeRows = false;
			this.dgvConnections.AutoGenerateColumns = false;
			this.dgvConnections.BackgroundColor = System.Drawing.Color.White;
			this.dgvConnections.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvConnections.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
			this.dgvConnections.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvConnections.Columns.AddRange(this.nameDataGridViewTextBoxColumn, this.ClientName, this.ClientClientId, this.RootUrl);
			this.tableLayoutPanel.SetColumnSpan(this.dgvConnections, 2);
			this.dgvConnections.DataSource = this.cMSGatewayConnectionViewModelBindingSource;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvConnections.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgvConnections.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvConnections.GridColor = System.Drawing.Color.Lavender;
			this.dgvConnections.Location = new System.Drawing.Point(3, 22);
			this.dgvConnections.MultiSelect = false;
			this.dgvConnections.Name = "dgvConnections";
			this.dgvConnections.ReadOnly = true;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvConnections.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dgvConnections.RowHeadersVisible = false;
			this.dgvConnections.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvConnections.Size = new System.Drawing.Size(661, 324);
			this.dgvConnections.TabIndex = 1;
			this.dgvConnections.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(dgvConnections_DataBindingComplete);
			this.dgvConnections.SelectionChanged += new System.EventHandler(dgvConnections_SelectionChanged);
			this.cMSGatewayConnectionViewModelBindingSource.DataSource = typeof(RentaZo.Networking.Client.CMSGateway.CGConnectionViewModel);
			this.tableLayoutPanel.ColumnCount = 2;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30f));
			this.tableLayoutPanel.Controls.Add((System.Windows.Forms.Control)this.llManage, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.lblTitle, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.dgvConnections, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.tlpSourceLanguage, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.lblLicenseWarning, 0, 2);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 4;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(667, 403);
			this.tableLayoutPanel.TabIndex = 0;
			this.llManage.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llManage.AutoSize = true;
			this.llManage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.llManage.Font = new System.Drawing.Font("Verdana", 8.25f);
			this.llManage.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llManage.LinkArea = new System.Windows.Forms.LinkArea(0, 23);
			this.llManage.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.llManage.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llManage.Location = new System.Drawing.Point(469, 349);
			this.llManage.Name = "llManage";
			this.llManage.Size = new System.Drawing.Size(195, 26);
			this.llManage.TabIndex = 3;
			this.llManage.TabStop = true;
			this.llManage.Text = "Manage CMS connections";
			this.llManage.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.llManage.UseCompatibleTextRendering = true;
			this.llManage.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.llManage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(llManage_LinkClicked);
			this.lblTitle.AutoSize = true;
			this.tableLayoutPanel.SetColumnSpan(this.lblTitle, 2);
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Location = new System.Drawing.Point(3, 3);
			this.lblTitle.Margin = new System.Windows.Forms.Padding(3);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(661, 13);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Choose CMS connection";
			this.tlpSourceLanguage.AutoSize = true;
			this.tlpSourceLanguage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpSourceLanguage.ColumnCount = 2;
			this.tableLayoutPanel.SetColumnSpan(this.tlpSourceLanguage, 2);
			this.tlpSourceLanguage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpSourceLanguage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tlpSourceLanguage.Controls.Add(this.lblSourceLanguage, 0, 0);
			this.tlpSourceLanguage.Controls.Add(this.lcSourceLanguage, 1, 0);
			this.tlpSourceLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpSourceLanguage.Location = new System.Drawing.Point(0, 375);
			this.tlpSourceLanguage.Margin = new System.Windows.Forms.Padding(0);
			this.tlpSourceLanguage.Name = "tlpSourceLanguage";
			this.tlpSourceLanguage.RowCount = 1;
			this.tlpSourceLanguage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tlpSourceLanguage.Size = new System.Drawing.Size(667, 28);
			this.tlpSourceLanguage.TabIndex = 8;
			this.lblSourceLanguage.AutoSize = true;
			this.lblSourceLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblSourceLanguage.Location = new System.Drawing.Point(3, 0);
			this.lblSourceLanguage.Name = "lblSourceLanguage";
			this.lblSourceLanguage.Size = new System.Drawing.Size(88, 28);
			this.lblSourceLanguage.TabIndex = 0;
			this.lblSourceLanguage.Text = "Source language";
			this.lblSourceLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lcSourceLanguage.Location = new System.Drawing.Point(97, 3);
			this.lcSourceLanguage.Name = "lcSourceLanguage";
			this.lcSourceLanguage.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
			this.lcSourceLanguage.Size = new System.Drawing.Size(235, 22);
			this.lcSourceLanguage.SupportPreferredLanguages = true;
			this.lcSourceLanguage.TabIndex = 1;
			this.lcSourceLanguage.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(lcSourceLanguage_SelectedLanguageChanged);
			this.lblLicenseWarning.AutoSize = true;
			this.lblLicenseWarning.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblLicenseWarning.ForeColor = System.Drawing.Color.Red;
			this.lblLicenseWarning.Location = new System.Drawing.Point(3, 349);
			this.lblLicenseWarning.Name = "lblLicenseWarning";
			this.lblLicenseWarning.Size = new System.Drawing.Size(460, 26);
			this.lblLicenseWarning.TabIndex = 9;
			this.lblLicenseWarning.Text = "Warning: This rentaZo TMS does not have a valid WordPress connector license. You cannot choose WordPress connections.";
			this.lblLicenseWarning.Visible = false;
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
			this.dataGridViewTextBoxColumn1.HeaderText = "Connection name";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "RootUrl";
			this.dataGridViewTextBoxColumn2.HeaderText = "Root URL";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			this.nameDataGridViewTextBoxColumn.HeaderText = "Connection name";
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.ReadOnly = true;
			this.ClientName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.ClientName.DataPropertyName = "ClientName";
			this.ClientName.HeaderText = "Client name";
			this.ClientName.Name = "ClientName";
			this.ClientName.ReadOnly = true;
			this.ClientName.Width = 87;
			this.ClientClientId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.ClientClientId.DataPropertyName = "ClientClientId";
			this.ClientClientId.HeaderText = "Client ID";
			this.ClientClientId.Name = "ClientClientId";
			this.ClientClientId.ReadOnly = true;
			this.ClientClientId.Width = 72;
			this.RootUrl.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.RootUrl.DataPropertyName = "RootUrl";
			this.RootUrl.HeaderText = "Root URL";
			this.RootUrl.Name = "RootUrl";
			this.RootUrl.ReadOnly = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.tableLayoutPanel);
			base.Name = "NpftCGConnectionSelectorControl";
			base.Size = new System.Drawing.Size(667, 403);
			((System.ComponentModel.ISupportInitialize)this.dgvConnections).EndInit();
			((System.ComponentModel.ISupportInitialize)this.cMSGatewayConnectionViewModelBindingSource).EndInit();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.tlpSourceLanguage.ResumeLayout(false);
			this.tlpSourceLanguage.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
