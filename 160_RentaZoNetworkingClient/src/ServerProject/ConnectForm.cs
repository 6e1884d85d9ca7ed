/*
 * A modal dialog where the user picks a server, sees the server projects open to the calling user,
 * and chooses a local name and folder for checking one out. Selecting a server fetches a remote
 * project manager and fills a grid sorted by name. Selecting a row copies its name into the name
 * box. Every change to the list or the two text boxes re-runs updateControlStates, which decides
 * whether OK is enabled. On OK the dialog refuses a target folder that already exists, fetches the
 * selected project's detailed info and closes with OK, after which callers read
 * ServerProjectDetailedInfo and ServerProjectImportOptions.
 */
using RentaZo.Common;
using RentaZo.Common.Data;
using DataGridViewEx = RentaZo.Controls.DataGridViewEx;
using HelpHelper = RentaZo.Controls.HelpHelper;
using ServerConnectControl = RentaZo.Controls.ServerConnectControl;
using RentaZo.Common.Localizer;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace RentaZo.Networking.Client.ServerProject
{
	public class ConnectServerProjectForm : Form
	{
		/// <summary>
		/// Set only by getProjectManagerForServer, so it stays null until a server is selected, and
		/// until then buttonOK_Click returns without doing anything.
		/// </summary>
		private IServerProjectManager projectManager__;
		
		/// <summary>
		/// Null until the first server selection, then cleared and replaced on each later one.
		/// </summary>
		private ServerProjectInfoCollecion serverProjectInfos;
		/// <summary>
		/// Filled only when OK passes its checks, so it is still null after Cancel.
		/// </summary>
		private ServerProjectDetailedInfo detailedInfo;

		private IContainer components;
		private Label label1;
		private Button btnRefresh;
		private Button buttonCancel;
		private Button buttonOK;
		private BindingSource serverProjectInfoBindingSource;
		private DataGridViewEx serverProjectInfoDataGridView;
		private ServerConnectControl serverConnectControl;
		private Button btnHelp;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private Label lblProjectName;
		private Label lblProjectPath;
		private TextBox txtProjectName;
		private TextBox txtProjectPath;
		private Button btnBrowse;

		public ConnectServerProjectForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// Runs while serverProjectInfos is null, so OK starts disabled.
			updateControlStates();
			// Setting the text raises txtProjectPath_TextChanged, which re-evaluates OK.
			txtProjectPath.Text = RentaZo.Common.Application.UserApplicationData.Instance.ProjectsPath;
		}

		public ServerProjectDetailedInfo ServerProjectDetailedInfo
		{
			get
			{
				return detailedInfo;
			}
		}

		/// <summary>
		/// Builds a new object from the text boxes on each read, so it reflects their text at the
		/// time of the call.
		/// </summary>
		public ServerProjectImportOptions ServerProjectImportOptions
		{
			get
			{
				return new ServerProjectImportOptions()
				{
					ProjectDirectory = this.txtProjectPath.Text,
					ProjectName = this.txtProjectName.Text
				};
			}
		}
	
		/// <summary>
		/// Looks up the remote "ServerProjectManager" at the address now in the connect control and
		/// caches it for buttonOK_Click.
		/// </summary>
		private IServerProjectManager getProjectManagerForServer()
		{
			projectManager__ = (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager),
				this.ServerName, "ServerProjectManager");

			return projectManager__;
		}

		public string ServerName
		{
			get
			{
				return serverConnectControl.ServerAddress;
			}
		}

		private void updateControlStates()
		{
			// OK needs a loaded, non-empty list and path-safe text. The name must be a valid file
			// name other than "." or "..", so it stays a single folder directly under the path.
			buttonOK.Enabled = serverProjectInfos != null && serverProjectInfos.Count != 0 
				&& this.txtProjectName.Text.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) == -1
				&& this.txtProjectName.Text != "." && this.txtProjectName.Text != ".."
				&& this.txtProjectPath.Text.IndexOfAny(System.IO.Path.GetInvalidPathChars()) == -1
				&& this.txtProjectName.Text.IndexOf('\\') == -1;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (projectManager__ == null)
			{
				return;
			}

			// do we have a name clash?
			if (System.IO.Directory.Exists(System.IO.Path.Combine(
				this.txtProjectPath.Text, this.txtProjectName.Text)))
			{
				MessageBox.Show(this,
					RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),
					"ServerProjectImport.ExistinProjectAtPath"),
					AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// OK stays off until an edit to either text box runs updateControlStates again.
				buttonOK.Enabled = false;
				return;
			}

			// Current follows the grid selection; this second remote call fetches the full info by
			// the project's Guid.
			detailedInfo = projectManager__.GetProjectDetailedInfo2(((ServerProjectInfo)serverProjectInfoBindingSource.Current).Guid);
			
			// buttonOK has no DialogResult in the designer, so this line is what closes the
			// dialog, and only after the checks above pass.
			this.DialogResult = DialogResult.OK;
		}

		private void serverProjectInfoDataGridView_DoubleClick(object sender, System.EventArgs e)
		{
			// Reuses OK's gate so a double click cannot get past the validation.
			if (!buttonOK.Enabled)
				return;

			buttonOK_Click(sender, e);
		}

		private bool serverConnectControl1_ServerSelected(string serverAddress)
		{
			// Clearing the list and updating first keeps OK disabled while the new server is
			// contacted.
			if (serverProjectInfos != null)
				serverProjectInfos.Clear();
			updateControlStates();

			// The user session for this server is validated before any project is listed.
			RentaZo.Security.ClientSessionManager.Instance.ValidateAndGetUserSession(serverAddress, RemotingGuiBehavior.Normal);
			if (RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum(SPModificationController.onlineDocumentStorageIntroducedVersion, serverAddress))
			{
				serverProjectInfos = getProjectManagerForServer().ListServerProjectOfCallingUserForConnect();  
			}
			else
			{
				serverProjectInfos = getProjectManagerForServer().ListServerProjectOfCallingUserForConnect();
			}

			// The binding source sorts by Name, so the grid shows the projects in name order.
			this.serverProjectInfoBindingSource.DataSource = serverProjectInfos;
			updateControlStates();

			return true;
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_2900_checkoutserver.html");
		}

		private void ConnectServerProjectForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Works while a child control has focus because KeyPreview is set.
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = this.txtProjectPath.Text;
				dlg.ShowNewFolderButton = true;
				// The path changes only when the folder dialog is confirmed; on cancel the typed
				// text stays.
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.txtProjectPath.Text = dlg.SelectedPath;
				}
			}
		}

		private void serverProjectInfoDataGridView_SelectionChanged(object sender, EventArgs e)
		{
			if (serverProjectInfoBindingSource.Current != null)
			{
				// Setting the name raises txtProjectName_TextChanged, so the state of OK follows
				// the selected row.
				this.txtProjectName.Text = ((ServerProjectInfo)serverProjectInfoBindingSource.Current).Name;
			}
		}

		private void txtProjectName_TextChanged(object sender, EventArgs e)
		{
			updateControlStates();
		}

		private void txtProjectPath_TextChanged(object sender, EventArgs e)
		{
			updateControlStates();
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
			this.components = new Container();
			this.label1 = new Label();
			this.btnRefresh = new Button();
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.serverProjectInfoBindingSource = new BindingSource(this.components);
			this.serverProjectInfoDataGridView = new DataGridViewEx();
			this.dataGridViewTextBoxColumn11 = new DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn10 = new DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
			this.serverConnectControl = new ServerConnectControl();
			this.btnHelp = new Button();
			this.lblProjectName = new Label();
			this.lblProjectPath = new Label();
			this.txtProjectName = new TextBox();
			this.txtProjectPath = new TextBox();
			this.btnBrowse = new Button();
			((ISupportInitialize)(this.serverProjectInfoBindingSource)).BeginInit();
			((ISupportInitialize)(this.serverProjectInfoDataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ImeMode = ImeMode.On;
			this.label1.Location = new Point(5, 14);
			this.label1.Name = "label1";
			this.label1.Size = new Size(96, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "&Server";
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnRefresh.ImeMode = ImeMode.On;
			this.btnRefresh.Location = new Point(452, 12);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new Size(72, 21);
			this.btnRefresh.TabIndex = 7;
			this.btnRefresh.Text = "&Refresh";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.ImeMode = ImeMode.On;
			this.buttonCancel.Location = new Point(357, 323);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(76, 24);
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "&Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOK.ImeMode = ImeMode.On;
			this.buttonOK.Location = new Point(275, 323);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new Size(76, 24);
			this.buttonOK.TabIndex = 7;
			this.buttonOK.Text = "&OK";
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// serverProjectInfoBindingSource
			// 
			this.serverProjectInfoBindingSource.DataSource = typeof(ServerProjectInfo);
			this.serverProjectInfoBindingSource.Sort = "Name";
			// 
			// serverProjectInfoDataGridView
			// 
			this.serverProjectInfoDataGridView.AllowUserToAddRows = false;
			this.serverProjectInfoDataGridView.AllowUserToDeleteRows = false;
			this.serverProjectInfoDataGridView.AllowUserToResizeRows = false;
			this.serverProjectInfoDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.serverProjectInfoDataGridView.AutoGenerateColumns = false;
			this.serverProjectInfoDataGridView.BackgroundColor = SystemColors.Window;
			this.serverProjectInfoDataGridView.ColumnHeadersHeight = 20;
			this.serverProjectInfoDataGridView.Columns.AddRange(new DataGridViewColumn[] {
				this.dataGridViewTextBoxColumn11,
				this.dataGridViewTextBoxColumn6,
				this.dataGridViewTextBoxColumn10,
				this.dataGridViewTextBoxColumn3});
			this.serverProjectInfoDataGridView.DataSource = this.serverProjectInfoBindingSource;
			this.serverProjectInfoDataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
			this.serverProjectInfoDataGridView.GridColor = Color.LightSteelBlue;
			this.serverProjectInfoDataGridView.Location = new Point(12, 39);
			this.serverProjectInfoDataGridView.MultiSelect = false;
			this.serverProjectInfoDataGridView.Name = "serverProjectInfoDataGridView";
			this.serverProjectInfoDataGridView.ReadOnly = true;
			this.serverProjectInfoDataGridView.RowHeadersVisible = false;
			this.serverProjectInfoDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.serverProjectInfoDataGridView.Size = new Size(502, 229);
			this.serverProjectInfoDataGridView.StandardTab = true;
			this.serverProjectInfoDataGridView.TabIndex = 1;
			this.serverProjectInfoDataGridView.DoubleClick += new EventHandler(this.serverProjectInfoDataGridView_DoubleClick);
			this.serverProjectInfoDataGridView.SelectionChanged += new EventHandler(this.serverProjectInfoDataGridView_SelectionChanged);
			// 
			// dataGridViewTextBoxColumn11
			// 
			this.dataGridViewTextBoxColumn11.DataPropertyName = "Name";
			this.dataGridViewTextBoxColumn11.HeaderText = "Name";
			this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
			this.dataGridViewTextBoxColumn11.ReadOnly = true;
			this.dataGridViewTextBoxColumn11.Width = 150;
			// 
			// dataGridViewTextBoxColumn6
			// 
			this.dataGridViewTextBoxColumn6.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn6.DataPropertyName = "Description";
			this.dataGridViewTextBoxColumn6.HeaderText = "Description";
			this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
			this.dataGridViewTextBoxColumn6.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn10
			// 
			this.dataGridViewTextBoxColumn10.DataPropertyName = "CreationTime";
			this.dataGridViewTextBoxColumn10.HeaderText = "Creation time";
			this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
			this.dataGridViewTextBoxColumn10.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.DataPropertyName = "Deadline";
			this.dataGridViewTextBoxColumn3.HeaderText = "Deadline";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			// 
			// serverConnectControl
			// 
			this.serverConnectControl.Location = new Point(15, 3);
			this.serverConnectControl.Name = "serverConnectControl";
			this.serverConnectControl.Size = new Size(500, 38);
			this.serverConnectControl.TabIndex = 0;
			this.serverConnectControl.ServerSelected += new ServerConnectControl.ServerSelectedDelegate(this.serverConnectControl1_ServerSelected);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Location = new Point(439, 323);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(76, 24);
			this.btnHelp.TabIndex = 9;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// lblProjectName
			// 
			this.lblProjectName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.lblProjectName.Location = new Point(12, 272);
			this.lblProjectName.Name = "lblProjectName";
			this.lblProjectName.Size = new Size(188, 20);
			this.lblProjectName.TabIndex = 2;
			this.lblProjectName.Text = "Local project &name";
			// 
			// lblProjectPath
			// 
			this.lblProjectPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.lblProjectPath.Location = new Point(12, 296);
			this.lblProjectPath.Name = "lblProjectPath";
			this.lblProjectPath.Size = new Size(188, 20);
			this.lblProjectPath.TabIndex = 4;
			this.lblProjectPath.Text = "Local project &path";
			// 
			// txtProjectName
			// 
			this.txtProjectName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.txtProjectName.Location = new Point(200, 272);
			this.txtProjectName.Name = "txtProjectName";
			this.txtProjectName.Size = new Size(314, 20);
			this.txtProjectName.TabIndex = 3;
			this.txtProjectName.TextChanged += new EventHandler(this.txtProjectName_TextChanged);
			// 
			// txtProjectPath
			// 
			this.txtProjectPath.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.txtProjectPath.Location = new Point(200, 296);
			this.txtProjectPath.Name = "txtProjectPath";
			this.txtProjectPath.Size = new Size(276, 20);
			this.txtProjectPath.TabIndex = 5;
			this.txtProjectPath.TextChanged += new EventHandler(this.txtProjectPath_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnBrowse.Location = new Point(476, 296);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(38, 20);
			this.btnBrowse.TabIndex = 6;
			this.btnBrowse.Text = "...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			// 
			// ConnectServerProjectForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(524, 359);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtProjectPath);
			this.Controls.Add(this.txtProjectName);
			this.Controls.Add(this.lblProjectPath);
			this.Controls.Add(this.lblProjectName);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.serverProjectInfoDataGridView);
			this.Controls.Add(this.serverConnectControl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectServerProjectForm";
			this.ShowInTaskbar = false;
			this.Text = "Checkout server project";
			this.KeyDown += new KeyEventHandler(this.ConnectServerProjectForm_KeyDown);
			((ISupportInitialize)(this.serverProjectInfoBindingSource)).EndInit();
			((ISupportInitialize)(this.serverProjectInfoDataGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// Carries the local project name and its parent folder, taken from ConnectServerProjectForm's
	/// text boxes.
	/// </summary>
	public class ServerProjectImportOptions
	{
		public string ProjectName;
		public string ProjectDirectory;
	}
}
