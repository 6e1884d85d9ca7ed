using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// Shows the state of a first-accept (bidding) assignment: its status, deadline, when the document was taken, and each
	/// offered user's decision. (In no part of the first commit; written from its caller, AssignMultiUserControl's bidding status link.)
	/// </summary>
	public class BiddingStatusForm : Form
	{
		private Label lblStatus;
		private Label lblDeadline;
		private Label lblDocTaken;
		private DataGridView dgvDecisions;
		private DataGridViewImageColumn colStatus;
		private DataGridViewTextBoxColumn colUserName;
		private DataGridViewTextBoxColumn colDecision;
		private Button btnClose;

		public BiddingStatusForm(BiddingInfo biddingInfo)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			lblStatus.Text = string.Format("{0} {1}", lblStatus.Text, biddingInfo.Status);
			lblDeadline.Text = string.Format("{0} {1}", lblDeadline.Text, biddingInfo.Deadline.ToLocalTime());
			lblDocTaken.Text = string.Format("{0} {1}", lblDocTaken.Text,
				biddingInfo.DocTaken.HasValue ? biddingInfo.DocTaken.Value.ToLocalTime().ToString() : string.Empty);
			if (biddingInfo.Decisions != null)
			{
				// Pending decisions show as an empty cell and sort first (see UserBiddingDecisionInfoGui.Decision).
				foreach (UserBiddingDecisionInfoGui decision in biddingInfo.Decisions.Select(d => new UserBiddingDecisionInfoGui(d)).OrderBy(d => d.Decision).ThenBy(d => d.UserName))
				{
					int rowIndex = dgvDecisions.Rows.Add(decision.Status, decision.UserName, decision.Decision);
					dgvDecisions.Rows[rowIndex].Cells[0].ToolTipText = decision.StatusTooltip;
				}
			}
		}

		private void InitializeComponent()
		{
			lblStatus = new Label();
			lblDeadline = new Label();
			lblDocTaken = new Label();
			dgvDecisions = new DataGridView();
			colStatus = new DataGridViewImageColumn();
			colUserName = new DataGridViewTextBoxColumn();
			colDecision = new DataGridViewTextBoxColumn();
			btnClose = new Button();
			((System.ComponentModel.ISupportInitialize)dgvDecisions).BeginInit();
			SuspendLayout();
			lblStatus.AutoSize = true;
			lblStatus.Location = new System.Drawing.Point(12, 12);
			lblStatus.Name = "lblStatus";
			lblStatus.Text = "Status:";
			lblDeadline.AutoSize = true;
			lblDeadline.Location = new System.Drawing.Point(12, 32);
			lblDeadline.Name = "lblDeadline";
			lblDeadline.Text = "Deadline:";
			lblDocTaken.AutoSize = true;
			lblDocTaken.Location = new System.Drawing.Point(12, 52);
			lblDocTaken.Name = "lblDocTaken";
			lblDocTaken.Text = "Document taken:";
			colStatus.Name = "colStatus";
			colStatus.HeaderText = "";
			colStatus.Width = 24;
			colUserName.Name = "colUserName";
			colUserName.HeaderText = "User";
			colUserName.Width = 250;
			colDecision.Name = "colDecision";
			colDecision.HeaderText = "Decision";
			colDecision.Width = 150;
			dgvDecisions.AllowUserToAddRows = false;
			dgvDecisions.AllowUserToDeleteRows = false;
			dgvDecisions.ReadOnly = true;
			dgvDecisions.RowHeadersVisible = false;
			dgvDecisions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvDecisions.Columns.AddRange(new DataGridViewColumn[] { colStatus, colUserName, colDecision });
			dgvDecisions.Location = new System.Drawing.Point(12, 78);
			dgvDecisions.Name = "dgvDecisions";
			dgvDecisions.Size = new System.Drawing.Size(460, 200);
			btnClose.DialogResult = DialogResult.OK;
			btnClose.Location = new System.Drawing.Point(397, 288);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(75, 23);
			btnClose.Text = "Close";
			AcceptButton = btnClose;
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(484, 323);
			Controls.AddRange(new Control[] { lblStatus, lblDeadline, lblDocTaken, dgvDecisions, btnClose });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BiddingStatusForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "First accept status";
			((System.ComponentModel.ISupportInitialize)dgvDecisions).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
