using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// Asks for the name of the tag to remove from the selected entries (written from its caller, TMDirectEditControlEx's
	/// Remove selected tags command; no part holds it). It opens at the given screen point (where the context menu was).
	/// </summary>
	internal class SelectedTagNameForm : Form
	{
		private readonly TextBox txtTagName;

		public SelectedTagNameForm(int left, int top)
		{
			Text = RentaZoResourceManager.Instance.GetString("TMDirectEdit.SelectedTagName.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Location = new Point(left, top);
			ClientSize = new Size(280, 90);
			Label lbl = new Label { Text = RentaZoResourceManager.Instance.GetString("TMDirectEdit.SelectedTagName.Label"), AutoSize = true, Location = new Point(8, 10) };
			txtTagName = new TextBox { Location = new Point(8, 30), Width = 264 };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 60), Width = 75 };
			Button cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(197, 60), Width = 75 };
			Controls.AddRange(new Control[] { lbl, txtTagName, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The tag name typed (without surrounding spaces).</summary>
		public string TagName => txtTagName.Text.Trim();
	}
}
