using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// In no part: written from its caller (the older project list, ManageProjectsControl, whose Clone command copies
	/// a server project). Asks the new project's name (the server proposes a free one) and has the server clone the
	/// project; OK only when the server took the clone.
	/// </summary>
	internal class CloneServerProjectForm : Form
	{
		private readonly ServerProjectInfo projectInfo;
		private readonly string serverUrl;
		private readonly TextBox tbName;
		private readonly CheckBox cbCloneEmailNotifications;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public CloneServerProjectForm(ServerProjectInfo projectInfo, string serverUrl)
		{
			this.projectInfo = projectInfo;
			this.serverUrl = serverUrl;

			Text = RentaZoResourceManager.Instance.GetString("CloneServerProjectForm.Caption");
			var lblName = new Label { Text = RentaZoResourceManager.Instance.GetString("CloneServerProjectForm.Name"), Location = new System.Drawing.Point(8, 12), AutoSize = true };
			tbName = new TextBox { Location = new System.Drawing.Point(8, 32), Width = 320 };
			cbCloneEmailNotifications = new CheckBox { Text = RentaZoResourceManager.Instance.GetString("CloneServerProjectForm.CloneEmailNotifications"), Location = new System.Drawing.Point(8, 60), AutoSize = true };
			btnOK = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), Location = new System.Drawing.Point(172, 92) };
			btnOK.Click += btnOK_Click;
			btnCancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), Location = new System.Drawing.Point(253, 92), DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lblName, tbName, cbCloneEmailNotifications, btnOK, btnCancel });
			ClientSize = new System.Drawing.Size(336, 124);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!DesignHelper.IsDesigning())
				tbName.Text = RemotingObjectFactory.GetServerProjectManager(serverUrl).GetUniqueNameForServerProjectClone(projectInfo.Guid);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string name = tbName.Text.Trim();
			if (name.Length == 0)
				return;
			IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
			if (manager.CheckIfProjectExistsWithName(name))
			{
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("CloneServerProjectForm.NameExists"), Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			var settings = new ServerProjectCloneSettings();
			settings.OldServerProjectGuid = projectInfo.Guid;
			settings.ProjectName = name;
			settings.EnableCommunication = projectInfo.EnableComm;
			settings.ForumGuid = projectInfo.ForumGuid;
			settings.CloneEmailNotifications = cbCloneEmailNotifications.Checked;
			settings.CreatorTimeZone = TimeZoneInfo.Local.Id;
			if (manager.CloneProject(settings))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
