using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.BroadcastMessages
{
	/// <summary>
	/// Shows the broadcast messages of servers: a new message in a window of its own (opened on the UI thread),
	/// or the messages kept for exit together in one modal window.
	/// </summary>
	internal class BroadcastReaderForm : Form
	{
		private BroadcastReaderForm(string text, string caption)
		{
			Text = caption;
			Width = 480;
			Height = 320;
			StartPosition = FormStartPosition.CenterScreen;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = text });
			Controls.Add(ok);
			AcceptButton = ok;
		}

		public static void CreateAndShowNonModal(string text, string serverAddress)
		{
			UIThreadInvokeService.InvokeActionInMainFormIfNotInUIThread(() => new BroadcastReaderForm(text, serverAddress).Show());
		}

		public static DialogResult CreateAndShowModal(IEnumerable<BroadcastMessage> messages, Form parentForm)
		{
			string text = string.Join("\r\n\r\n", messages.Select(m => m.ServerAddress + ":\r\n" + m.Text));
			using (var form = new BroadcastReaderForm(text, parentForm?.Text))
			{
				return form.ShowDialog(parentForm);
			}
		}
	}
}
