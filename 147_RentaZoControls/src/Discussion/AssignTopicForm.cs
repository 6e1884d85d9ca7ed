using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Controls.Discussion
{
	/// <summary>Picks the user a topic is assigned to (held by no part; written from its caller).</summary>
	public class AssignTopicForm : Form
	{
		private readonly ComboBox userCombo = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

		public AssignTopicForm(List<UserDisplayInfo> users)
		{
			Text = "Assign topic";
			Width = 300;
			Height = 120;
			userCombo.Items.AddRange(users.ToArray());
			if (userCombo.Items.Count > 0)
				userCombo.SelectedIndex = 0;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { userCombo, buttons });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public UserDisplayInfo AssignedToUser => userCombo.SelectedItem as UserDisplayInfo;
	}
}
