using System;
using System.Windows.Forms;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;

namespace RentaZo.Controls.Security
{
	/// <summary>
	/// Picks users and groups of a server to give a permission on some objects (the newer form that PermissionForm opens;
	/// 160's older ones are not built; written from its caller): the server lists the users and global groups for the
	/// target objects; the user selects some, a permission and, where shown, an expiration date.
	/// </summary>
	public class UserAndGroupSelectionForm : Form
	{
		private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, DisplayMember = "Name" };
		private readonly ComboBox cbPermissions = new ComboBox { Dock = DockStyle.Bottom, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly DateTimePicker dtpExpirationDate = new DateTimePicker { Dock = DockStyle.Bottom, ShowCheckBox = true, Checked = false };
		private bool expirationDateVisible;
		private readonly Label labelExpirationDate = new Label { Dock = DockStyle.Bottom, Text = "Expiration date" };

		public UserAndGroupSelectionForm(string serverUrl, ListUsersAndGroupsTargetObject targetObject)
		{
			Text = "Select users and groups";
			Width = 400;
			Height = 450;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { list, labelExpirationDate, dtpExpirationDate, new Label { Text = "Permission", Dock = DockStyle.Bottom }, cbPermissions, buttons });
			AcceptButton = ok;
			CancelButton = cancel;
			ISecurityManager securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Default);
			UserAndGroupBaseInfoContainer container = securityManager.ListUserAndGlobalGroupBasesEx(new ListUsersAndGroupsParams(false, targetObject, true, null));
			if (container?.UsersAndGroups != null)
				foreach (UserAndGroupBaseInfo item in container.UsersAndGroups)
					list.Items.Add(item);
		}

		/// <summary>
		/// Shows the form with the permissions to choose from (and the expiration date, if asked).
		/// </summary>
		public DialogResult ShowDialog(PermissionWithStringList permissionDetails, bool expirationDateVisible)
		{
			labelExpirationDate.Visible = dtpExpirationDate.Visible = this.expirationDateVisible = expirationDateVisible;
			cbPermissions.DisplayMember = "PermissionString";
			cbPermissions.ValueMember = "PermissionId";
			cbPermissions.DataSource = permissionDetails;
			return ShowDialog();
		}

		public UserAndGroupBaseInfoCollection SelectedUserAndGroupBases
		{
			get
			{
				UserAndGroupBaseInfoCollection result = new UserAndGroupBaseInfoCollection();
				foreach (UserAndGroupBaseInfo item in list.SelectedItems)
					result.Add(item);
				return result;
			}
		}

		public int PermissionId
		{
			get { return (int)cbPermissions.SelectedValue; }
		}

		/// <summary>No date when the date is hidden or not ticked; else the day chosen.</summary>
		public DateTime? ExpirationDate
		{
			get { return expirationDateVisible && dtpExpirationDate.Checked ? dtpExpirationDate.Value.Date : (DateTime?)null; }
		}
	}
}
