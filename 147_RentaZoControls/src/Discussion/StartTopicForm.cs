using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Networking.Common.Discussion;

namespace RentaZo.Controls.Discussion
{
	/// <summary>
	/// Asks for a new discussion topic (held by no part; written from its callers): summary, problem, suggested answer,
	/// the user it is assigned to and, for a termbase entry, optionally one of its terms. The caller starts the topic.
	/// </summary>
	public class StartTopicForm : Form
	{
		public class TermDisplayInfo
		{
			public int TermId { get; set; }
			public string Term { get; set; }
			public string LanguageName { get; set; }

			public override string ToString()
			{
				return Term + " (" + LanguageName + ")";
			}
		}

		private readonly TextBox summary = new TextBox { Dock = DockStyle.Top };
		private readonly TextBox problem = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 80 };
		private readonly TextBox answer = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 80 };
		private readonly ComboBox userCombo = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox termCombo = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Visible = false };
		private readonly CheckBox showCommunication = new CheckBox { Dock = DockStyle.Top, Text = "Show communication window" };

		public StartTopicForm(List<UserDisplayInfo> users)
		{
			Text = "Start topic";
			Width = 420;
			Height = 400;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { showCommunication, userCombo, answer, new Label { Text = "Suggestion", Dock = DockStyle.Top },
				problem, new Label { Text = "Problem", Dock = DockStyle.Top }, termCombo, summary, new Label { Text = "Summary", Dock = DockStyle.Top }, buttons });
			AcceptButton = ok;
			CancelButton = cancel;
			userCombo.Items.AddRange(users.ToArray());
			if (userCombo.Items.Count > 0)
				userCombo.SelectedIndex = 0;
		}

		/// <summary>A topic on a project's document or a termbase entry: the assignable users come from the server.</summary>
		public StartTopicForm(RelationType relationType, string serverUrl, Guid relatedGuid, List<TermDisplayInfo> terms = null)
			: this(getUsers(relationType, serverUrl, relatedGuid))
		{
			if (terms != null && terms.Count > 0)
			{
				// The first choice relates the topic to the whole entry.
				termCombo.Items.Add(string.Empty);
				termCombo.Items.AddRange(terms.ToArray());
				termCombo.SelectedIndex = 0;
				termCombo.Visible = true;
			}
		}

		private static List<UserDisplayInfo> getUsers(RelationType relationType, string serverUrl, Guid relatedGuid)
		{
			IServerDiscussionManager manager = RemotingObjectFactory.GetDiscussionManager(serverUrl);
			List<User> serverUsers = relationType == RelationType.TBEntry ? manager.ListAssignableUsersForTermbase(relatedGuid) : manager.ListAssignableUsersForProject(relatedGuid);
			List<UserDisplayInfo> result = new List<UserDisplayInfo>();
			foreach (User user in serverUsers)
				result.Add(new UserDisplayInfo { UserGuid = user.SID, UserName = user.UserName });
			result.Sort((x, y) => x.UserName.CompareTo(y.UserName));
			result.Insert(0, new UserDisplayInfo { UserName = RentaZo.Common.RentaZoResourceManager.Instance.GetString("Discussion.SelectUserCombo.SelectUser"), UserGuid = Guid.Empty });
			return result;
		}

		public string Summary => summary.Text;
		public string Problem => problem.Text;
		public string Answer => answer.Text;
		public Guid AssignedToUserSID => (userCombo.SelectedItem as UserDisplayInfo)?.UserGuid ?? Guid.Empty;
		public int? TermId => (termCombo.SelectedItem as TermDisplayInfo)?.TermId;
		public bool ShowCommunicationWindow => showCommunication.Checked;
	}
}
