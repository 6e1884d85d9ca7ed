/*
 * Edits a ChangeWorkflowStatusSettings object through a modal dialog. The constructor copies the
 * object's criteria and target status into two groups of radio buttons. When the dialog closes
 * with OK, the checked buttons are written back into that same object, and closing any other way
 * leaves it unchanged. Help opens from the Help button or from F1.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	public partial class ChangeWorkflowStatusAutomationSettingsForm : Form
	{
		/// <summary>
		/// This object is shared with the caller: the form reads it when opened and writes to it
		/// only on OK.
		/// </summary>
		private ChangeWorkflowStatusSettings settings;
		private GroupBox gbCriteria;
		private RadioButton rbOutOfContextMatch;
		private RadioButton rbUnambiguousOutOfContextMatch;
		private RadioButton rbInContextMatch;
		private RadioButton rbConfirmed;
		private GroupBox gbNewWorkflowStatus;
		private RadioButton rbTranslationNotStarted;
		private RadioButton rbWorkflowCompleted;
		private RadioButton rbNextWorkflowStep;
		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;

		public ChangeWorkflowStatusAutomationSettingsForm(ChangeWorkflowStatusSettings settings)
		{
			InitializeComponent();

			// In the designer the form returns here, so settings stays null and updateControls
			// never reads it.
			if (DesignHelper.IsDesigning())
				return;

			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// This must be assigned before updateControls, which reads it.
			this.settings = settings;
			updateControls();
		}

		/// <summary>
		/// A value that matches no case leaves the designer defaults checked, which are rbConfirmed
		/// and rbNextWorkflowStep.
		/// </summary>
		void updateControls()
		{
			switch (settings.Criteria)
			{
				case ChangeWorkflowStatusSettings.ChangeCriteria.Confirmed:
					rbConfirmed.Checked = true;
					break;
				case ChangeWorkflowStatusSettings.ChangeCriteria.InContextMatch:
					rbInContextMatch.Checked = true;
					break;
				case ChangeWorkflowStatusSettings.ChangeCriteria.UnambiguousOutOfContextMatch:
					rbUnambiguousOutOfContextMatch.Checked = true;
					break;
				case ChangeWorkflowStatusSettings.ChangeCriteria.OutOfContextMatch:
					rbOutOfContextMatch.Checked = true;
					break;
			}

			switch (settings.WorkflowStatus)
			{
				case ChangeWorkflowStatusSettings.NextWorkflowStatus.TranslationNotStarted:
					rbTranslationNotStarted.Checked = true;
					break;
				case ChangeWorkflowStatusSettings.NextWorkflowStatus.NextWorkflowStep:
					rbNextWorkflowStep.Checked = true;
					break;
				case ChangeWorkflowStatusSettings.NextWorkflowStatus.WorkflowCompleted:
					rbWorkflowCompleted.Checked = true;
					break;
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// DialogResult is OK when btnOK closes the form, because btnOK's DialogResult property
			// is OK; Cancel or the close box skips the write-back.
			if (this.DialogResult == DialogResult.OK)
			{
				// The final else takes whatever the earlier tests miss. For example, with
				// rbOutOfContextMatch checked, all three tests fail and OutOfContextMatch is
				// stored.
				if (rbConfirmed.Checked)
					settings.Criteria = ChangeWorkflowStatusSettings.ChangeCriteria.Confirmed;
				else if (rbInContextMatch.Checked)
					settings.Criteria = ChangeWorkflowStatusSettings.ChangeCriteria.InContextMatch;
				else if (rbUnambiguousOutOfContextMatch.Checked)
					settings.Criteria = ChangeWorkflowStatusSettings.ChangeCriteria.UnambiguousOutOfContextMatch;
				else
					settings.Criteria = ChangeWorkflowStatusSettings.ChangeCriteria.OutOfContextMatch;

				if (rbTranslationNotStarted.Checked)
					settings.WorkflowStatus = ChangeWorkflowStatusSettings.NextWorkflowStatus.TranslationNotStarted;
				else if (rbNextWorkflowStep.Checked)
					settings.WorkflowStatus = ChangeWorkflowStatusSettings.NextWorkflowStatus.NextWorkflowStep;
				else
					settings.WorkflowStatus = ChangeWorkflowStatusSettings.NextWorkflowStatus.WorkflowCompleted;
			}
		}

		void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Change-workflow-status-of-docu.html");
		}

		/// <summary>
		/// The designer sets KeyPreview, so F1 reaches the form even while a child control has
		/// focus.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
				btnHelp_Click(this, EventArgs.Empty);
		}
	}
}
