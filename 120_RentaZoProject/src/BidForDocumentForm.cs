using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// Asks whether the user takes (accepts) or declines the documents of a local copy that were offered to several users
	/// (first accept), naming the roles offered; <see cref="UserAccepted"/> is the answer, sent with the bidding request.
	/// (In no part of the first commit; written from its caller, the local translations list's Bid command.)
	/// </summary>
	public class BidForDocumentForm : Form
	{
		private Label lblRoles;
		private RadioButton rbAccept;
		private RadioButton rbDecline;
		private Button btnOK;
		private Button btnCancel;

		/// <param name="roles">The distinct roles (DocumentAssignmentRoles) the selected documents are offered in.</param>
		public BidForDocumentForm(HashSet<ushort> roles)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			lblRoles.Text += " " + string.Join(", ", roles.OrderBy(r => r).Select(DocumentUserRoles.RoleToString));
		}

		/// <summary>True: the user takes the documents; false: declines them.</summary>
		public bool UserAccepted => rbAccept.Checked;

		private void InitializeComponent()
		{
			lblRoles = new Label();
			rbAccept = new RadioButton();
			rbDecline = new RadioButton();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblRoles.Location = new System.Drawing.Point(12, 12);
			lblRoles.Name = "lblRoles";
			lblRoles.Size = new System.Drawing.Size(360, 32);
			lblRoles.Text = "The selected documents are offered to you in the role:";
			rbAccept.AutoSize = true;
			rbAccept.Checked = true;
			rbAccept.Location = new System.Drawing.Point(15, 50);
			rbAccept.Name = "rbAccept";
			rbAccept.Text = "Accept the documents";
			rbDecline.AutoSize = true;
			rbDecline.Location = new System.Drawing.Point(15, 73);
			rbDecline.Name = "rbDecline";
			rbDecline.Text = "Decline the documents";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(216, 105);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(297, 105);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(384, 140);
			Controls.AddRange(new Control[] { lblRoles, rbAccept, rbDecline, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BidForDocumentForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Accept documents";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
