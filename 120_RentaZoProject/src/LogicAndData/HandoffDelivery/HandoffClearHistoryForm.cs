using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	/// <summary>
	/// Asks which role's handoff history to clear: all roles (255) or one role.
	/// </summary>
	public class HandoffClearHistoryForm : Form
	{
		private static readonly ushort[] roles = { HandoffRoles.AllRoles, HandoffRoles.Translator, HandoffRoles.Reviewer1, HandoffRoles.Reviewer2 };
		private readonly ComboBox cbRole = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 12, Top = 12, Width = 260 };

		public HandoffClearHistoryForm()
		{
			Text = "Clear handoff history";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(284, 80);
			cbRole.Items.AddRange(new object[] { "All roles", "Translator", "Reviewer 1", "Reviewer 2" });
			cbRole.SelectedIndex = 0;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 116, Top = 46 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 197, Top = 46 };
			Controls.AddRange(new Control[] { cbRole, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public ushort SelectedRole => roles[cbRole.SelectedIndex];
	}
}
