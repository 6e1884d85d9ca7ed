using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls.Diagnostics
{
	/// <summary>
	/// Developer colouring tool (no part holds it; written from its caller, 120's "do not press" button when
	/// ClientDevConfig.IsColoringEnabled): picks the UI colour scheme and switches to it on OK.
	/// </summary>
	public class ColoringForm : Form
	{
		private readonly ListBox lbSchemes = new ListBox { Dock = DockStyle.Fill };
		private readonly bool sendMessage;

		/// <param name="sendMessage">Whether the switch tells the open windows (UIColorSchemeManager.ChangeScheme's sendMessage).</param>
		public ColoringForm(bool sendMessage)
		{
			this.sendMessage = sendMessage;
			Text = "Coloring";
			ClientSize = new Size(300, 200);
			StartPosition = FormStartPosition.CenterParent;
			foreach (UIColorScheme scheme in Enum.GetValues(typeof(UIColorScheme))) lbSchemes.Items.Add(scheme);
			lbSchemes.SelectedItem = UIColorSchemeManager.UIColorScheme;
			Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			Button btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.Add(lbSchemes);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult == DialogResult.OK && lbSchemes.SelectedItem is UIColorScheme scheme && scheme != UIColorSchemeManager.UIColorScheme)
				UIColorSchemeManager.ChangeScheme(scheme, sendMessage);
			base.OnFormClosed(e);
		}
	}
}
