using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Asks how a local resource is shared on a server (held by no part; written from its callers, the share controllers):
	/// its name there, whether the local copy is kept, and, when permissions of an earlier copy are stored, whether they
	/// are applied again. OK hands the choice to the caller's handler, which keeps the form open by cancelling.
	/// </summary>
	public class ShareOnServerForm : Form
	{
		public delegate void OperationHandlerDelegate(CancelEventArgs ce, string name, bool reapplyPermissions);

		private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top };
		private readonly CheckBox keepLocalCopy = new CheckBox { Dock = DockStyle.Top, Text = "Keep the local copy", Checked = true };
		private readonly CheckBox reapplyPermissions = new CheckBox { Dock = DockStyle.Top, Text = "Apply the stored permissions again" };
		private readonly OperationHandlerDelegate operationHandler;

		public ShareOnServerForm(string name, bool hasStoredPermissions, OperationHandlerDelegate operationHandler)
		{
			this.operationHandler = operationHandler;
			Text = "Share on server";
			Width = 400;
			Height = 180;
			nameBox.Text = name;
			reapplyPermissions.Visible = reapplyPermissions.Checked = hasStoredPermissions;
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK" };
			ok.Click += ok_Click;
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { reapplyPermissions, keepLocalCopy, nameBox, new Label { Text = "Name on the server", Dock = DockStyle.Top }, buttons });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public bool KeepTheLocalCopyAfterShare
		{
			get { return keepLocalCopy.Checked; }
		}

		private void ok_Click(object sender, EventArgs e)
		{
			if (nameBox.Text.Trim().Length == 0)
				return;
			CancelEventArgs ce = new CancelEventArgs();
			operationHandler?.Invoke(ce, nameBox.Text.Trim(), reapplyPermissions.Checked);
			if (!ce.Cancel)
				DialogResult = DialogResult.OK;
		}
	}
}
