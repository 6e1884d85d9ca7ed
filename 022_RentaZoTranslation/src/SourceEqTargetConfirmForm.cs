using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// Asks what to do when a row to confirm has a target equal to its source: confirm it (and the
	/// following such rows), confirm only the rows where they differ, or stop. Closing the dialog
	/// stops. Written from its callers (the confirm commands of the translation view).
	/// </summary>
	public class SourceEqTargetConfirmForm : Form
	{
		public enum ConfirmEqSourceBehavior
		{
			Confirm,
			ConfirmWhereDiffernent,
			Stop
		}

		public ConfirmEqSourceBehavior Choice { get; private set; } = ConfirmEqSourceBehavior.Stop;

		public SourceEqTargetConfirmForm()
		{
			RentaZoResourceManager res = RentaZoResourceManager.Instance;
			Text = res.GetString("SourceEqTargetConfirmForm.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
			panel.Controls.Add(new Label { Text = res.GetString("SourceEqTargetConfirmForm.Text"), AutoSize = true, MaximumSize = new System.Drawing.Size(400, 0) });
			addButton(panel, res.GetString("SourceEqTargetConfirmForm.Confirm"), ConfirmEqSourceBehavior.Confirm);
			addButton(panel, res.GetString("SourceEqTargetConfirmForm.ConfirmWhereDifferent"), ConfirmEqSourceBehavior.ConfirmWhereDiffernent);
			addButton(panel, res.GetString("SourceEqTargetConfirmForm.Stop"), ConfirmEqSourceBehavior.Stop);
			Controls.Add(panel);
		}

		private void addButton(Control panel, string text, ConfirmEqSourceBehavior choice)
		{
			Button button = new Button { Text = text, AutoSize = true, DialogResult = DialogResult.OK };
			button.Click += (s, e) => Choice = choice;
			panel.Controls.Add(button);
		}
	}
}
