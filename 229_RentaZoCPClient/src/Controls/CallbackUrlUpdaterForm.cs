using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.CP.Client.Controls
{
	/// <summary>
	/// Edits one callback address of the service. OK sends the change to the service and closes
	/// with DialogResult.OK; an unchanged address closes without a call.
	/// Written from its callers (ServerSettingsForm); no part holds it.
	/// </summary>
	public class CallbackUrlUpdaterForm : Form
	{
		private readonly string oldUrl;
		private readonly TextBox tbUrl;
		private readonly Button bOk;
		private readonly Button bCancel;

		public CallbackUrlUpdaterForm(string oldUrl)
		{
			this.oldUrl = oldUrl;

			Text = "Edit address";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(420, 100);

			Label label = new Label();
			label.Text = "Address:";
			label.Location = new Point(10, 12);
			label.AutoSize = true;

			tbUrl = new TextBox();
			tbUrl.Location = new Point(10, 32);
			tbUrl.Width = 400;
			tbUrl.Text = oldUrl;

			bOk = new Button();
			bOk.Text = "OK";
			bOk.Location = new Point(254, 65);
			bOk.Click += bOk_Click;

			bCancel = new Button();
			bCancel.Text = "Cancel";
			bCancel.Location = new Point(335, 65);
			bCancel.DialogResult = DialogResult.Cancel;

			Controls.Add(label);
			Controls.Add(tbUrl);
			Controls.Add(bOk);
			Controls.Add(bCancel);

			AcceptButton = bOk;
			CancelButton = bCancel;
		}

		private void bOk_Click(object sender, EventArgs e)
		{
			string newUrl = tbUrl.Text.Trim();
			if (newUrl.Length == 0)
			{
				MessageBox.Show("Please enter an address.", "Invalid settings");
				return;
			}
			if (newUrl == oldUrl)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}

			// On failure the dialog stays open with the typed address.
			try
			{
				MgtManager.UpdateCallbackUrl(oldUrl, newUrl);
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.Process(ex);
			}
		}
	}
}
