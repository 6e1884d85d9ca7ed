using System.Windows.Forms;

namespace RentaZo.Controls.Discussion
{
	/// <summary>
	/// Confirms closing an open topic or reopening a closed one (held by no part; written from its caller, which applies
	/// the opposite status on OK).
	/// </summary>
	public class ChangeTopicStatusForm : Form
	{
		public ChangeTopicStatusForm(bool topicIsClosed)
		{
			Text = topicIsClosed ? "Reopen topic" : "Close topic";
			Width = 300;
			Height = 120;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = topicIsClosed ? "Reopen" : "Close", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}
	}
}
