using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// Lets the user pick the new workflow status of the selected documents or divisions: the statuses from
	/// translation not started to completed, preselected with the one they share (none when they differ); OK
	/// needs a choice. (In no part of the first commit; written from its caller, the server translations list.
	/// Nothing says which statuses a subvendor may not set, so the subvendor flag limits none.)
	/// </summary>
	public class ChangeWorkflowStatusForm : Form
	{
		private static readonly ushort[] statuses =
		{
			WorkflowStatuses.TrNotStarted, WorkflowStatuses.TrInProgress,
			WorkflowStatuses.R1NotStarted, WorkflowStatuses.R1InProgress,
			WorkflowStatuses.R2NotStarted, WorkflowStatuses.R2InProgress,
			WorkflowStatuses.Completed
		};

		private Label lblStatus;
		private ComboBox cbStatus;
		private Button btnOK;
		private Button btnCancel;

		public ChangeWorkflowStatusForm(List<DocumentWorkflowInfo2> workflowInfos, bool isSubvendorMode)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			foreach (ushort status in statuses)
				cbStatus.Items.Add(WorkflowStatusHelper.WorkflowStatusToString(status));
			List<ushort> current = workflowInfos.Select(w => w.WorkflowStatus).Distinct().ToList();
			cbStatus.SelectedIndex = current.Count == 1 ? System.Array.IndexOf(statuses, current[0]) : -1;
			btnOK.Enabled = cbStatus.SelectedIndex >= 0;
			cbStatus.SelectedIndexChanged += (s, e) => btnOK.Enabled = cbStatus.SelectedIndex >= 0;
		}

		/// <summary>The status chosen (read after OK).</summary>
		public ushort NewWorkflowStatus => statuses[cbStatus.SelectedIndex];

		private void InitializeComponent()
		{
			lblStatus = new Label();
			cbStatus = new ComboBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblStatus.AutoSize = true;
			lblStatus.Location = new System.Drawing.Point(12, 15);
			lblStatus.Name = "lblStatus";
			lblStatus.Text = "New workflow status:";
			cbStatus.DropDownStyle = ComboBoxStyle.DropDownList;
			cbStatus.Location = new System.Drawing.Point(12, 35);
			cbStatus.Name = "cbStatus";
			cbStatus.Size = new System.Drawing.Size(300, 21);
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(156, 70);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(237, 70);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(324, 105);
			Controls.AddRange(new Control[] { lblStatus, cbStatus, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ChangeWorkflowStatusForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Change workflow status";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
