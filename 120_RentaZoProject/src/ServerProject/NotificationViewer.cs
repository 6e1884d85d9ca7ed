using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// Shows one e-mail notification of a server project's history (NotificationHistoryItemViewModel's "show message"):
	/// its subject, send date and recipients above the message itself. The message is the HTML the server sent; it
	/// is shown with the server's e-mail stylesheet, as the recipients saw it. No part holds this dialog: written
	/// from its caller.
	/// </summary>
	public class NotificationViewer : Form
	{
		private readonly EMailHistoryInfo historyItem;
		private readonly string serverUrl;
		private readonly Label lblHeader;
		private readonly WebBrowser wbMessage;
		private readonly Button btnClose;

		public NotificationViewer(EMailHistoryInfo historyItem, string serverUrl)
		{
			this.historyItem = historyItem;
			this.serverUrl = serverUrl;

			lblHeader = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 60, Padding = new Padding(6) };
			wbMessage = new WebBrowser { Dock = DockStyle.Fill, AllowWebBrowserDrop = false, IsWebBrowserContextMenuEnabled = false };
			btnClose = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Close"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			var pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			btnClose.Location = new System.Drawing.Point(pnlButtons.Width - btnClose.Width - 8, 6);
			pnlButtons.Controls.Add(btnClose);

			Controls.Add(wbMessage);
			Controls.Add(lblHeader);
			Controls.Add(pnlButtons);
			CancelButton = btnClose;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			Size = new System.Drawing.Size(700, 550);
			Text = historyItem.Subject;

			Load += (s, e) => showMessage();
		}

		private void showMessage()
		{
			string sent = (historyItem.SendDate ?? historyItem.CreatedDate).ToLocalTime().ToString();
			string recipients = historyItem.Recipients == null ? string.Empty
				: string.Join("; ", historyItem.Recipients.Select(r => string.IsNullOrEmpty(r.EMailAddress) ? r.UserName : string.Format("{0} <{1}>", r.UserName, r.EMailAddress)));
			lblHeader.Text = string.Format("{0}{1}{2}{1}{3}", historyItem.Subject, Environment.NewLine, sent, recipients);

			string stylesheet = RemotingObjectFactory.GetServerMainConfigManager(serverUrl, RemotingGuiBehavior.Modal).GetEMailTemplateStylesheet();
			string message = historyItem.Message ?? string.Empty;
			// A message without its own head gets one with the server's stylesheet.
			if (message.IndexOf("<head", StringComparison.OrdinalIgnoreCase) < 0 && !string.IsNullOrEmpty(stylesheet))
				message = "<html><head><style type=\"text/css\">" + stylesheet + "</style></head><body>" + message + "</body></html>";
			wbMessage.DocumentText = message;
		}
	}
}
