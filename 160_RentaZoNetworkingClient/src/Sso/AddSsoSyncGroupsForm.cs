using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils.DirectoryServices;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.Sso;

namespace RentaZo.Networking.Client.Sso
{
	/// <summary>
	/// Picks the Windows groups the server syncs (SsoConfigPage's "add group" link): the administrator chooses one of the
	/// server's domains or the server computer itself (SAM), then ticks groups of it that are not synced yet.
	/// GroupsToAdd holds the ticked groups after OK. (In no part of the first commit: written from SsoConfigPage's calls
	/// and the server's ISsoManager lists.)
	/// </summary>
	public class AddSsoSyncGroupsForm : Form
	{
		private readonly ISsoManager ssoManager;
		private readonly SsoGroupInfo[] existingGroups;
		private readonly List<object> sources = new List<object>();
		private ComboBox cbSource;
		private CheckedListBox clbGroups;
		private Label lblSource;
		private Label lblGroups;
		private Button btnOK;
		private Button btnCancel;

		public AddSsoSyncGroupsForm(string serverUrl, SsoGroupInfo[] existingGroups)
		{
			this.existingGroups = existingGroups ?? new SsoGroupInfo[0];
			InitializeComponent();

			ssoManager = RemotingObjectFactory.GetSsoManager(serverUrl);
			if (ssoManager == null)
				return;

			// The server's domains first, then the server computer when it has a local account database.
			foreach (DomainInfo domain in ssoManager.ListAvailableDomains() ?? new DomainInfo[0])
			{
				sources.Add(domain);
				cbSource.Items.Add(domain.DomainName);
			}
			if (ssoManager.IsSamAvailable())
			{
				MachineInfo machine = ssoManager.GetMachineInfo();
				sources.Add(machine);
				cbSource.Items.Add(machine.MachineName);
			}
			if (cbSource.Items.Count > 0)
				cbSource.SelectedIndex = 0;
		}

		/// <summary>The ticked groups of the chosen domain or computer.</summary>
		public SsoGroupInfo[] GroupsToAdd
		{
			get { return clbGroups.CheckedItems.Cast<GroupItem>().Select(item => item.Group).ToArray(); }
		}

		private void cbSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			clbGroups.Items.Clear();
			object source = sources[cbSource.SelectedIndex];
			DomainInfo domain = source as DomainInfo;
			MachineInfo machine = source as MachineInfo;

			GroupInfo[] groups = domain != null ? ssoManager.ListAdGroups(domain.DomainName) : ssoManager.ListSamGroups();
			string id = domain != null ? domain.DomainGuid.ToString() : machine.MachineSid;
			string name = domain != null ? domain.DomainName : machine.MachineName;

			foreach (GroupInfo group in groups ?? new GroupInfo[0])
			{
				// Groups that are synced already are not offered again.
				if (existingGroups.Any(g => g.WinSid == group.Sid && g.MachineOrDomainId == id))
					continue;
				clbGroups.Items.Add(new GroupItem(new SsoGroupInfo(group.Sid, group.Name, id, name, domain != null)));
			}
		}

		private class GroupItem
		{
			public GroupItem(SsoGroupInfo group)
			{
				Group = group;
			}

			public SsoGroupInfo Group { get; }

			public override string ToString()
			{
				return Group.QualifiedGroupName;
			}
		}

		private void InitializeComponent()
		{
			this.lblSource = new Label();
			this.cbSource = new ComboBox();
			this.lblGroups = new Label();
			this.clbGroups = new CheckedListBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblSource.AutoSize = true;
			this.lblSource.Location = new System.Drawing.Point(12, 15);
			this.lblSource.Text = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.AddSsoSyncGroupsForm.Source");
			this.cbSource.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbSource.Location = new System.Drawing.Point(12, 33);
			this.cbSource.Size = new System.Drawing.Size(360, 21);
			this.cbSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbSource.SelectedIndexChanged += new EventHandler(this.cbSource_SelectedIndexChanged);
			this.lblGroups.AutoSize = true;
			this.lblGroups.Location = new System.Drawing.Point(12, 63);
			this.lblGroups.Text = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.AddSsoSyncGroupsForm.Groups");
			this.clbGroups.CheckOnClick = true;
			this.clbGroups.Location = new System.Drawing.Point(12, 81);
			this.clbGroups.Size = new System.Drawing.Size(360, 214);
			this.clbGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(216, 306);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Text = RentaZoResourceManager.Instance.GetString("Common.OK");
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(297, 306);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 341);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.cbSource);
			this.Controls.Add(this.lblGroups);
			this.Controls.Add(this.clbGroups);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.Sso.AddSsoSyncGroupsForm.Title");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
