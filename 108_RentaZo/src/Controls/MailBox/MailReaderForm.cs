/*
 * A borderless form that lists the MailBox messages and closes itself after a delay. A 20 s timer
 * closes it. The timer stops while the cursor is over the form and restarts at 5 s when the cursor
 * leaves. ResetTimer brings back the full delay. The removeMessages flag, true by default and set
 * by Close(bool), decides whether closing also empties the MailBox. The clear and close link
 * passes true, while the X button and the timer pass false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common.Data;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.Controls.MailBox
{
	public partial class MailReaderForm : Form
	{
		private SortableBindingList<MailBoxItem> mailList;
		private bool removeMessages = true;

		public MailReaderForm()
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			
			this.mailList = new SortableBindingList<MailBoxItem>();
		}

		private void MailReaderForm_Load(object sender, EventArgs e)
		{
			this.mailList.Clear();
			foreach (MailBoxItem item in MailBox.Instance.GetMessages())
			{
				this.mailList.Add(item);
			}
			// Sorted by Received in descending order before binding, so the newest message comes
			// first.
			this.mailList.CustomSort(new MailBoxItemComparer<MailBoxItem>("Received", SortOrder.Descending));
			this.mailBoxItemBindingSource.DataSource = this.mailList;
			this.timerClose.Enabled = true;
		}

		public void UpdateHeight()
		{
			if (MailBox.Instance.UnreadMessageCount == 0 && !IsDisposed)
			{
				// This plain Close keeps the current removeMessages value.
				Close();
				return;
			}
			if (MailBox.Instance.UnreadMessageCount <= 4)
			{
				float dpi;
				// Scales the 59 pixel row height by DpiX / 96. Example: at 144 DPI the factor is
				// 1.5 and a row is 88 pixels, so three unread messages give a mailbox panel of
				// 266, a panel1 of 284 and a form of 288 pixels.
				using (var g = pnlMailBox.CreateGraphics()) { dpi = g.DpiX / 96; }
				int mailHeight = (int) (dpi * 59);
				this.pnlMailBox.Height = (MailBox.Instance.UnreadMessageCount * mailHeight) + 2;
				this.Height = panel1.Location.Y + (pnlMailBox.Location.Y + (MailBox.Instance.UnreadMessageCount * mailHeight)) + (panel1.Location.Y);
				this.panel1.Height = pnlMailBox.Location.Y + MailBox.Instance.UnreadMessageCount * mailHeight;
			}
			else
			{
				float dpi;
				using (var g = pnlMailBox.CreateGraphics()) { dpi = g.DpiX / 96; }
				int mailHeight = (int)(dpi * 59);
				// With more than four messages the mailbox panel is capped at four rows.
				this.pnlMailBox.Height = (4 * mailHeight);
				this.Height = panel1.Location.Y + (pnlMailBox.Location.Y + pnlMailBox.Height) + (panel1.Location.Y);
				this.panel1.Height = pnlMailBox.Location.Y + pnlMailBox.Height;
			}
		}

		public void ResetTimer()
		{
			if (timerClose.Enabled)
			{
				// Turning Enabled off and on restarts the countdown with the full 20 s, undoing a
				// 5 s cut. A stopped timer stays stopped.
				timerClose.Interval = 20000;
				timerClose.Enabled = false;
				timerClose.Enabled = true;
			}
		}

		public void Close(bool removeMessages)
		{
			this.removeMessages = removeMessages;
			Close();
		}

		private void MailReaderForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Dispose();
			if (removeMessages)
			{
				MailBox.Instance.RemoveAll();
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Also reached by Escape, since the designer makes this the cancel button; messages
			// are kept.
			Close(false);
		}

		private void timerClose_Tick(object sender, EventArgs e)
		{
			Close(false);
		}

		private void MailReaderForm_MouseEnter(object sender, EventArgs e)
		{
			if (!ClientRectangle.Contains(PointToClient(Control.MousePosition)))
			{
				return;
			}
			BackColor = SystemColors.ActiveCaption;
			timerClose.Enabled = false;
		}

		private void MailReaderForm_MouseLeave(object sender, EventArgs e)
		{
			if (ClientRectangle.Contains(PointToClient(Control.MousePosition)))
			{
				return;
			}
			BackColor = SystemColors.InactiveCaption;
			timerClose.Interval = 5000;
			timerClose.Enabled = true;
		}

		private void pnlMailBox_MouseEnter(object sender, EventArgs e)
		{
			// These handlers are wired to the close button, so the cursor position decides whether
			// the pointer is still inside the form.
			var parkinside = ClientRectangle.Contains(PointToClient(Control.MousePosition));
			if (!parkinside)
			{
				this.BackColor = SystemColors.InactiveCaption;

				timerClose.Interval = 5000;
				timerClose.Enabled = true;
				return;
			}
			this.BackColor = SystemColors.ActiveCaption;
			timerClose.Enabled = false;
		}

		private void pnlMailBox_MouseLeave(object sender, EventArgs e)
		{
			var parkinside = ClientRectangle.Contains(PointToClient(Control.MousePosition));
			if (parkinside)
			{
				this.BackColor = SystemColors.ActiveCaption;
				timerClose.Enabled = false;
				return;
			}
			this.BackColor = SystemColors.InactiveCaption;

			timerClose.Interval = 5000;
			timerClose.Enabled = true;
		}

		private void lnkClearAndClose_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Close(true);
		}

	}
}
