using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Translation {
	/// <summary>
	/// Asked when the term to delete is the entry's last one in its language (written from
	/// TranslationControl's caller): Yes edits the entry instead, No removes the term alternative,
	/// Cancel does nothing.
	/// </summary>
	public class DeleteTermAlternativeForm : Form {
		public DeleteTermAlternativeForm() {
			Name = "DeleteTermAlternativeForm";
			Text = "Delete term";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
			panel.Controls.Add(new Label { Name = "lblQuestion", AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0),
				Text = "This is the only term of the entry in this language. Open the entry (to delete the whole entry there), or remove just this term?" });
			var buttons = new FlowLayoutPanel { AutoSize = true };
			buttons.Controls.Add(new Button { Name = "btnEdit", Text = "Edit entry", DialogResult = DialogResult.Yes, AutoSize = true });
			buttons.Controls.Add(new Button { Name = "btnDelete", Text = "Remove term", DialogResult = DialogResult.No, AutoSize = true });
			var cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
			buttons.Controls.Add(cancel);
			panel.Controls.Add(buttons);
			Controls.Add(panel);
			CancelButton = cancel;

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}
	}
}
