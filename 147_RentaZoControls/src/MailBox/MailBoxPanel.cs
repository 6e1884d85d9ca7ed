/*
 * Lists the mailbox's messages in a generic list control and keeps it in sync. On Load, outside
 * the designer, it fills the list and subscribes to MailBoxStatusChanged. Each change rebuilds the
 * whole list and restores the previous selection by Guid. A row button removes that row from both
 * the list and the mailbox, and Dispose unsubscribes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils.GUI;
using Bridarix.Utils;
using Bridarix.Utils.Delegates;

namespace RentaZo.Controls.MailBox
{
	[RentaZo.Common.RentaZoLocalized]
	public class MailBoxPanel : UserControl
	{
		GenericListControl<MailBoxRowControl, MailBoxDisplayedRecord> lstMails;
		private IContainer components;

		public MailBoxPanel()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			lstMails = new GenericListControl<MailBoxRowControl, MailBoxDisplayedRecord>();
			this.lstMails.Name = "lstMails";
			this.lstMails.TabIndex = 0;
			this.lstMails.SelectedIndexChanged += new EventHandler(lstMails_SelectedIndexChanged);
			this.lstMails.RowButtonClick += lstMails_RowButtonClick;
			this.Controls.Add(lstMails);
			this.lstMails.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// The list index is used as the mailbox index, so both must stay in the same order.
		/// RemoveElement then raises the status event, which rebuilds the list anyway.
		/// </summary>
		private void lstMails_RowButtonClick(int ix)
		{
			var rowInfo = lstMails.GetItemInfo(ix);
			lstMails.RemoveAt(ix);
			MailBox.Instance.RemoveElement(ix);

		}

		private void lstMails_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void MailBoxPanel_Load(object sender, EventArgs e)
		{
			if (!DesignHelper.IsDesigning())
			{
				RefreshDisplayedMailList();
				MailBox.Instance.MailBoxStatusChanged += new EventHandler(MailBox_MailBoxStatusChanged);
			}
		}

		void MailBox_MailBoxStatusChanged(object sender, EventArgs e)
		{
			RefreshDisplayedMailList();
		}

		public void RefreshDisplayedMailList()
		{
			// The status event can fire on a non-UI thread. Invoke runs the refresh on the
			// control's thread and blocks until it is done.
			if (this.InvokeRequired)
			{
				this.Invoke(new SimpleDelegate(refreshFromInvoke));
				return;
			}
			// The selection is captured before Clear, because Clear discards it.
			var oldSelection = lstMails.GetItemInfo(lstMails.SelectedIndex);
			lstMails.Clear();
			foreach (var item in MailBox.Instance.GetMessages())
			{
				lstMails.AddItem(new MailBoxDisplayedRecord(item.Received, item.Text));
			}
			if (oldSelection != null)
			{
				this.SetSelectedMail(oldSelection.Guid);
			}
		}

		public void SetSelectedMail(Guid mailId)
		{
			int ix = -1;
			for (int i = 0; i != lstMails.ItemCount; i++)
			{
				if (lstMails.GetItemInfo(i).Guid == mailId)
				{
					ix = i;
					break;
				}
			}
			if (ix != -1) lstMails.SelectedIndex = ix;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !DesignHelper.IsDesigning())
			{
				// A new delegate instance still unsubscribes, since delegates compare equal by
				// target and method.
				MailBox.Instance.MailBoxStatusChanged -= new EventHandler(MailBox_MailBoxStatusChanged);
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "MailBoxPanel";
			this.Load += new EventHandler(this.MailBoxPanel_Load);
			this.ResumeLayout(false);
		}

		private void refreshFromInvoke()
		{
			RefreshDisplayedMailList();
		}
	}
}
