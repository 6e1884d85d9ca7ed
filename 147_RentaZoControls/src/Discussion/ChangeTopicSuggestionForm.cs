using System.Windows.Forms;

namespace RentaZo.Controls.Discussion
{
	/// <summary>Edits a topic's suggested answer (held by no part; written from its caller).</summary>
	public class ChangeTopicSuggestionForm : Form
	{
		private readonly TextBox suggestion = new TextBox { Dock = DockStyle.Fill, Multiline = true };

		public ChangeTopicSuggestionForm(string suggestion)
		{
			Text = "Change suggestion";
			Width = 400;
			Height = 220;
			this.suggestion.Text = suggestion;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { this.suggestion, buttons });
			CancelButton = cancel;
		}

		public string Suggestion => suggestion.Text;
	}
}
