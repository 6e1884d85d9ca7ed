using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;

namespace RentaZo.Project
{
	/// <summary>
	/// Automatic assignment of a local project's selected documents: the user picks the roles to assign and whether roles
	/// already held are reassigned; the form runs <see cref="AutoAssign.Assign"/> on <see cref="AssignmentParams"/> and lists
	/// the proposed assignments and warnings. On OK <see cref="Assignments"/> holds the proposal, which the caller applies.
	/// (In no part of the first commit; written from its caller, the local translations list's Auto-assign command.)
	/// </summary>
	public class LocalAutoAssignDocumentsForm : Form
	{
		private static readonly AutoAssignRoleType[] roleTypes = { AutoAssignRoleType.Translator, AutoAssignRoleType.Reviewer1, AutoAssignRoleType.Reviewer2 };

		private AutoAssignmentParams assignmentParams;
		private CheckBox[] cbAssignRole;
		private CheckBox cbChangeAlreadyAssigned;
		private ListView lvAssignments;
		private Button btnOK;
		private Button btnCancel;

		public LocalAutoAssignDocumentsForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>The documents, members and options to assign with; set before the form is shown.</summary>
		public AutoAssignmentParams AssignmentParams
		{
			get => assignmentParams;
			set
			{
				assignmentParams = null; // the check boxes take the parameters' options without writing them back
				for (int i = 0; i < roleTypes.Length; i++)
					cbAssignRole[i].Checked = value.AssignRole[roleTypes[i]];
				cbChangeAlreadyAssigned.Checked = roleTypes.Any(r => value.ChangeAlreadyAssigned[r]);
				assignmentParams = value;
				recalculate();
			}
		}

		/// <summary>The proposed assignments for the current options.</summary>
		public AutoAssignmentResult Assignments { get; private set; } = new AutoAssignmentResult();

		private void options_CheckedChanged(object sender, EventArgs e)
		{
			if (assignmentParams == null)
				return;
			for (int i = 0; i < roleTypes.Length; i++)
			{
				assignmentParams.AssignRole[roleTypes[i]] = cbAssignRole[i].Checked;
				assignmentParams.ChangeAlreadyAssigned[roleTypes[i]] = cbChangeAlreadyAssigned.Checked;
			}
			recalculate();
		}

		private void recalculate()
		{
			Assignments = AutoAssign.Assign(assignmentParams);
			lvAssignments.BeginUpdate();
			lvAssignments.Items.Clear();
			foreach (AssignmentItem item in Assignments.Assigments)
			{
				lvAssignments.Items.Add(new ListViewItem(new[] { item.DocumentName, item.LanguageCode, DocumentUserRoles.RoleToString(item.Role),
					item.AssignmentType == AutoAssignmentTypes.Unassign ? string.Empty : string.Join(", ", item.MemberNames ?? new string[0]),
					item.Deadline == DateTime.MinValue ? string.Empty : item.Deadline.ToString() }));
			}
			foreach (AssignmentWarning warning in Assignments.Warnings)
			{
				lvAssignments.Items.Add(new ListViewItem(new[] { warning.DocumentName, warning.LanguageCode, DocumentUserRoles.RoleToString(warning.Role),
					warning.Warning.ToString(), string.Empty }) { ForeColor = System.Drawing.Color.DarkRed });
			}
			lvAssignments.EndUpdate();
			btnOK.Enabled = Assignments.Assigments.Any();
		}

		private void InitializeComponent()
		{
			cbAssignRole = new CheckBox[roleTypes.Length];
			cbChangeAlreadyAssigned = new CheckBox();
			lvAssignments = new ListView();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			string[] roleTexts = { "Assign translators", "Assign reviewers 1", "Assign reviewers 2" };
			for (int i = 0; i < roleTypes.Length; i++)
			{
				cbAssignRole[i] = new CheckBox { AutoSize = true, Location = new System.Drawing.Point(12 + 160 * i, 12), Name = "cbAssignRole" + i, Text = roleTexts[i] };
				cbAssignRole[i].CheckedChanged += options_CheckedChanged;
			}
			cbChangeAlreadyAssigned.AutoSize = true;
			cbChangeAlreadyAssigned.Location = new System.Drawing.Point(12, 36);
			cbChangeAlreadyAssigned.Name = "cbChangeAlreadyAssigned";
			cbChangeAlreadyAssigned.Text = "Reassign roles that are already assigned";
			cbChangeAlreadyAssigned.CheckedChanged += options_CheckedChanged;
			lvAssignments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvAssignments.FullRowSelect = true;
			lvAssignments.Location = new System.Drawing.Point(12, 62);
			lvAssignments.Name = "lvAssignments";
			lvAssignments.Size = new System.Drawing.Size(560, 250);
			lvAssignments.View = View.Details;
			lvAssignments.Columns.Add("Document", 180);
			lvAssignments.Columns.Add("Language", 70);
			lvAssignments.Columns.Add("Role", 90);
			lvAssignments.Columns.Add("Assignee", 120);
			lvAssignments.Columns.Add("Deadline", 95);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(416, 322);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(497, 322);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(584, 357);
			Controls.AddRange(cbAssignRole);
			Controls.AddRange(new Control[] { cbChangeAlreadyAssigned, lvAssignments, btnOK, btnCancel });
			MinimizeBox = false;
			Name = "LocalAutoAssignDocumentsForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Auto-assign documents";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
