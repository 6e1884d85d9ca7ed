using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace Bridarix.Utils.WsApi
{
	/// <summary>
	/// Asks whether to replace the web service interface's API key with a new one (clients using the old key lose
	/// access); after OK, ApiKey is the new key. (In no part of the first commit: written from its caller,
	/// WsIfConfigurationContentControl.)
	/// </summary>
	public class ApiKeyChangeConfirmForm : Form
	{
		public ApiKeyChangeConfirmForm()
		{
			ApiKeyFormLayout.Build(this, RentaZoResourceManager.Instance.GetString("WsIfConfig.ApiKeyChangeConfirm.Title"),
				RentaZoResourceManager.Instance.GetString("WsIfConfig.ApiKeyChangeConfirm.Text"), null);
		}

		/// <summary>The new key: made when the user confirms.</summary>
		public string ApiKey { get; private set; }

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				ApiKey = ApiKeyhelper.GenerateApiKey();
			base.OnFormClosing(e);
		}
	}

	/// <summary>
	/// Takes an API key the user pastes (one made elsewhere for the web service interface); OK is enabled once the box
	/// holds a key, and ApiKey is it, trimmed. (In no part of the first commit: written from its caller,
	/// WsIfConfigurationContentControl.)
	/// </summary>
	public class PasteApiKeyConfirmForm : Form
	{
		private readonly TextBox tbApiKey = new TextBox { Name = "tbApiKey" };

		public PasteApiKeyConfirmForm()
		{
			Button btnOK = ApiKeyFormLayout.Build(this, RentaZoResourceManager.Instance.GetString("WsIfConfig.PasteApiKeyConfirm.Title"),
				RentaZoResourceManager.Instance.GetString("WsIfConfig.PasteApiKeyConfirm.Text"), tbApiKey);
			btnOK.Enabled = false;
			tbApiKey.TextChanged += (sender, e) => btnOK.Enabled = tbApiKey.Text.Trim().Length > 0;
		}

		public string ApiKey
		{
			get { return tbApiKey.Text.Trim(); }
		}
	}

	// The two dialogs' plain layout: a message, the optional text box, OK and Cancel.
	internal static class ApiKeyFormLayout
	{
		internal static Button Build(Form form, string title, string message, TextBox textBox)
		{
			var lblMessage = new Label { Name = "lblMessage", Text = message, Location = new Point(12, 12), Size = new Size(376, 48) };
			var btnOK = new Button { Name = "btnOK", DialogResult = DialogResult.OK, Size = new Size(75, 23), Text = RentaZoResourceManager.Instance.GetString("Common.OK") };
			var btnCancel = new Button { Name = "btnCancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 23), Text = RentaZoResourceManager.Instance.GetString("Common.Cancel") };
			int top = 66;
			form.SuspendLayout();
			form.Controls.Add(lblMessage);
			if (textBox != null)
			{
				textBox.Location = new Point(12, top);
				textBox.Size = new Size(376, 20);
				form.Controls.Add(textBox);
				top += 30;
			}
			btnOK.Location = new Point(232, top);
			btnCancel.Location = new Point(313, top);
			form.Controls.Add(btnOK);
			form.Controls.Add(btnCancel);
			form.AcceptButton = btnOK;
			form.CancelButton = btnCancel;
			form.ClientSize = new Size(400, top + 35);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.Text = title;
			form.ResumeLayout(false);
			return btnOK;
		}
	}
}
