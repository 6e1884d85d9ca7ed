/*
 * Shows the MailBox singleton's messages as a docked list of row controls and keeps the list in
 * step with that store. On load it fills the list and subscribes to the store's status event. Each
 * change rebuilds the list and restores the previous selection by Guid. Dispose detaches the
 * handler again. A row's button removes the entry at the same index from both the list and the
 * store.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.Controls.MailBox.Legacy
{
	public class MailBoxPanel : UserControl
	{
		GenericListControl<MailBoxRowControl, MailBoxDisplayedRecord> lstMails;
		private IContainer components;

		public MailBoxPanel()
		{
			this.InitializeComponent();
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			
			lstMails = new GenericListControl<MailBoxRowControl, MailBoxDisplayedRecord>();
			lstMails.Name = "lstMails";
			lstMails.TabIndex = 0;
			lstMails.SelectedIndexChanged += lstMails_SelectedIndexChanged;
			lstMails.RowButtonClick += lstMails_RowButtonClick;
			Controls.Add(lstMails);
			lstMails.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// The same index is removed from the list and from the store, so list rows and stored
		/// messages must keep one order.
		/// </summary>
		void lstMails_RowButtonClick(int ix)
		{
			MailBoxDisplayedRecord info = lstMails.GetItemInfo(ix);
			lstMails.RemoveAt(ix);
			MailBox.Instance.RemoveElement(ix);
		}

		void lstMails_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void MailBoxPanel_Load(object sender, EventArgs e)
		{
			// Skipped in the designer so the designer never touches the MailBox singleton; Dispose
			// uses the same test, so it only unsubscribes what was subscribed here.
			if (!DesignHelper.IsDesigning())
			{
				RefreshDisplayedMailList();
				MailBox.Instance.MailBoxStatusChanged += MailBox_MailBoxStatusChanged;
			}
		}

		private void MailBox_MailBoxStatusChanged(object sender, EventArgs e)
		{
			RefreshDisplayedMailList();
		}

		public void RefreshDisplayedMailList()
		{
			// When the helper returns true it has already run this method itself, so the current
			// call stops here.
			if (Bridarix.Utils.InvokeHelper.SyncInvokeIfRequiredAndReturnTrueIfDone(this, RefreshDisplayedMailList))
			{
				return;
			}
			// Read before Clear so the selected record can be matched, by Guid, among the rebuilt
			// records.
			MailBoxDisplayedRecord selectedMail = lstMails.GetItemInfo(lstMails.SelectedIndex);

			lstMails.Clear();
			foreach (MailBoxItem item in MailBox.Instance.GetMessages())
			{
				MailBoxDisplayedRecord info = new MailBoxDisplayedRecord(item.Received, item.Text);
				lstMails.AddItem(info);
			}

			if (selectedMail != null)
			{
				SetSelectedMail(selectedMail.Guid);
			}
		}

		public void SetSelectedMail(Guid mailId)
		{
			// Stays -1 when no record has this Guid, which leaves the current selection untouched.
			int iy = -1;
			for (int ix = 0; ix != lstMails.ItemCount; ++ix)
			{
				if (lstMails.GetItemInfo(ix).Guid == mailId)
				{ iy = ix; break; }
			}
			if (iy != -1)
			{
				lstMails.SelectedIndex = iy;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!DesignHelper.IsDesigning())
				{
					MailBox.Instance.MailBoxStatusChanged -= MailBox_MailBoxStatusChanged;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MailBoxPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MailBoxPanel";
			this.Load += new System.EventHandler(this.MailBoxPanel_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
