using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.CP.Client.Forms
{
	/// <summary>
	/// Shows an error: the short message on top and, unless the message is meant for users only,
	/// the details for support below it, read-only and copyable.
	/// Written from its callers (ExceptionHandler); no part holds it.
	/// </summary>
	public class ExceptionHandlerForm : Form
	{
		private readonly Label lbMessage;
		private readonly TextBox tbDetails;
		private readonly Button bClose;

		public ExceptionHandlerForm(string friendlyMessage, string detailsForSupport, bool userFriendly)
		{
			Text = AppDefines.AppName;
			FormBorderStyle = FormBorderStyle.Sizable;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(520, userFriendly ? 140 : 360);

			lbMessage = new Label();
			lbMessage.Text = friendlyMessage;
			lbMessage.Dock = DockStyle.Top;
			lbMessage.Height = 60;
			lbMessage.Padding = new Padding(8);

			tbDetails = new TextBox();
			tbDetails.Multiline = true;
			tbDetails.ReadOnly = true;
			tbDetails.ScrollBars = ScrollBars.Both;
			tbDetails.WordWrap = false;
			tbDetails.Dock = DockStyle.Fill;
			tbDetails.Text = detailsForSupport;
			// A user-friendly message is shown alone; the details are only for support.
			tbDetails.Visible = !userFriendly && !String.IsNullOrEmpty(detailsForSupport);

			bClose = new Button();
			bClose.Text = "Close";
			bClose.DialogResult = DialogResult.OK;

			Panel buttonPanel = new Panel();
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Height = 40;
			bClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bClose.Location = new Point(buttonPanel.Width - bClose.Width - 10, 8);
			buttonPanel.Controls.Add(bClose);

			// Fill first, so the docked top and bottom parts keep their place around it.
			Controls.Add(tbDetails);
			Controls.Add(buttonPanel);
			Controls.Add(lbMessage);

			AcceptButton = bClose;
			CancelButton = bClose;
		}
	}
}
