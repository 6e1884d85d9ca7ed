using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Security;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Lists the stored server logins (not My Computer); the selected one can be changed or forgotten
	/// through ManageLoginsHelper. Written from its callers (ManageLoginsHelper.ManageLogins,
	/// ManageProjectsControl's manage logins link); no part holds it.
	/// </summary>
	public class ManageLoginsForm : Form
	{
		private IContainer components;

		private ListView lvLogins;

		private ColumnHeader colServer;

		private ColumnHeader colUser;

		private Button btnChangeLogin;

		private Button btnForget;

		private Button btnClose;

		/// <summary>Passed on to ForgetLogin as the control whose server references are checked; may be null.</summary>
		private readonly Control serverReferenceControl;

		public ManageLoginsForm()
			: this(null)
		{
		}

		public ManageLoginsForm(Control serverReferenceControl)
		{
			this.serverReferenceControl = serverReferenceControl;
			this.InitializeComponent();
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			this.Text = RentaZoResourceManager.Instance.GetString("ManageLogins.Caption");
			this.fillLogins();
		}

		private void fillLogins()
		{
			this.lvLogins.BeginUpdate();
			this.lvLogins.Items.Clear();
			foreach (ServerInfo serverInfo in ClientSessionManager.Instance.GetServerInfos()
				.Where(s => !string.IsNullOrEmpty(s.Url) && !Defines.IsMyComputerUrl(s.Url))
				.OrderBy(s => s.Url, StringComparer.InvariantCultureIgnoreCase))
			{
				ListViewItem item = new ListViewItem(new[] { serverInfo.Url, serverInfo.Username ?? string.Empty });
				item.Tag = serverInfo.Url;
				this.lvLogins.Items.Add(item);
			}
			this.lvLogins.EndUpdate();
			this.updateButtons();
		}

		private string selectedServerUrl => this.lvLogins.SelectedItems.Count == 1 ? (string)this.lvLogins.SelectedItems[0].Tag : null;

		private void updateButtons()
		{
			this.btnChangeLogin.Enabled = this.btnForget.Enabled = this.selectedServerUrl != null;
		}

		private void lvLogins_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.updateButtons();
		}

		private void btnChangeLogin_Click(object sender, EventArgs e)
		{
			string serverUrl = this.selectedServerUrl;
			if (serverUrl == null)
				return;
			if (ManageLoginsHelper.ChangeLogin(serverUrl))
				this.fillLogins();
		}

		private void btnForget_Click(object sender, EventArgs e)
		{
			string serverUrl = this.selectedServerUrl;
			if (serverUrl == null)
				return;
			if (ManageLoginsHelper.ForgetLogin(serverUrl, this.serverReferenceControl))
				this.fillLogins();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lvLogins = new ListView();
			this.colServer = new ColumnHeader();
			this.colUser = new ColumnHeader();
			this.btnChangeLogin = new Button();
			this.btnForget = new Button();
			this.btnClose = new Button();
			base.SuspendLayout();
			this.lvLogins.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lvLogins.Columns.AddRange(new ColumnHeader[2] { this.colServer, this.colUser });
			this.lvLogins.FullRowSelect = true;
			this.lvLogins.HideSelection = false;
			this.lvLogins.Location = new Point(12, 12);
			this.lvLogins.MultiSelect = false;
			this.lvLogins.Name = "lvLogins";
			this.lvLogins.Size = new Size(376, 226);
			this.lvLogins.TabIndex = 0;
			this.lvLogins.View = View.Details;
			this.lvLogins.SelectedIndexChanged += new EventHandler(this.lvLogins_SelectedIndexChanged);
			this.colServer.Name = "colServer";
			this.colServer.Text = "Server";
			this.colServer.Width = 230;
			this.colUser.Name = "colUser";
			this.colUser.Text = "User";
			this.colUser.Width = 140;
			this.btnChangeLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnChangeLogin.Location = new Point(396, 12);
			this.btnChangeLogin.Name = "btnChangeLogin";
			this.btnChangeLogin.Size = new Size(96, 23);
			this.btnChangeLogin.TabIndex = 1;
			this.btnChangeLogin.Text = "Change login";
			this.btnChangeLogin.Click += new EventHandler(this.btnChangeLogin_Click);
			this.btnForget.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnForget.Location = new Point(396, 41);
			this.btnForget.Name = "btnForget";
			this.btnForget.Size = new Size(96, 23);
			this.btnForget.TabIndex = 2;
			this.btnForget.Text = "Forget";
			this.btnForget.Click += new EventHandler(this.btnForget_Click);
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(396, 215);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(96, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			base.AcceptButton = this.btnClose;
			base.CancelButton = this.btnClose;
			base.ClientSize = new Size(504, 250);
			base.Controls.Add(this.lvLogins);
			base.Controls.Add(this.btnChangeLogin);
			base.Controls.Add(this.btnForget);
			base.Controls.Add(this.btnClose);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ManageLoginsForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Manage logins";
			base.ResumeLayout(false);
		}
	}
}
