using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Controls.Discussion
{
	/// <summary>Picks the user a topic is assigned to (held by no part; written from its caller).</summary>
	public class AssignTopicForm : Form
	{
		private readonly ComboBox userCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public AssignTopicForm(List<UserDisplayInfo> users)
		{
			Text = "Assign topic";
			Width = 300;
			Height = 120;
			userCombo.Items.AddRange(users.ToArray());
			if (userCombo.Items.Count > 0)
				userCombo.SelectedIndex = 0;
			DialogButtons.Add(this, userCombo);
		}

		public UserDisplayInfo AssignedToUser => userCombo.SelectedItem as UserDisplayInfo;
	}
}
