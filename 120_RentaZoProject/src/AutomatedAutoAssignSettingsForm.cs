using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Project.ProjectOperations.Assignment;
using TemplateDeadline = RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignDeadline;
using AutoAssignSettings = RentaZo.TranslationEnvironment.ProjectTemplate.AutoAssignSettings;

namespace RentaZo.Project
{
	/// <summary>
	/// Settings of the automated auto-assign action: the per-role deadlines (in a DeadlineCalculationControl) and
	/// whether documents already assigned are reassigned, completed documents are skipped and weighted counts are
	/// used (written from its caller, AutomatedActionConfigurationFactory; no part holds it). OK writes them into
	/// the settings, and closes only when the deadline values are valid.
	/// </summary>
	public class AutomatedAutoAssignSettingsForm : Form
	{
		private readonly AutoAssignSettings settings;

		private readonly DeadlineCalculationControl deadlineCalculationControl;

		private readonly CheckBox cbChangeAlreadyAssigned;

		private readonly CheckBox cbSkipForCompletedDocuments;

		private readonly CheckBox cbUseWeightedWordCount;

		public AutomatedAutoAssignSettingsForm(AutoAssignSettings settings)
		{
			this.settings = settings;
			this.Text = "Auto-assign settings";
			this.Name = "AutomatedAutoAssignSettingsForm";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.ClientSize = new System.Drawing.Size(707, 310);

			this.deadlineCalculationControl = new DeadlineCalculationControl { Name = "deadlineCalculationControl", Dock = DockStyle.Top };
			this.cbChangeAlreadyAssigned = new CheckBox { Name = "cbChangeAlreadyAssigned", Text = "Change assignments already made", AutoSize = true };
			this.cbSkipForCompletedDocuments = new CheckBox { Name = "cbSkipForCompletedDocuments", Text = "Skip completed documents", AutoSize = true };
			this.cbUseWeightedWordCount = new CheckBox { Name = "cbUseWeightedWordCount", Text = "Use weighted word counts", AutoSize = true };
			FlowLayoutPanel options = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, Dock = DockStyle.Fill, Padding = new Padding(8, 4, 8, 4) };
			options.Controls.AddRange(new Control[] { this.cbChangeAlreadyAssigned, this.cbSkipForCompletedDocuments, this.cbUseWeightedWordCount });
			Panel content = new Panel();
			content.Controls.Add(options);
			content.Controls.Add(this.deadlineCalculationControl);
			Button btnOK = DialogButtons.Add(this, content);
			// OK is handled here: the dialog stays open while a capacity box holds no whole number.
			btnOK.DialogResult = DialogResult.None;
			btnOK.Click += this.btnOK_Click;

			this.deadlineCalculationControl.SetToolTips(DeadlineCalculationControl.ToolTipSet.AutoAssignAutomatedTask);
			this.deadlineCalculationControl.Deadlines = new Dictionary<AutoAssignRoleType, AutoAssignDeadline>
			{
				{ AutoAssignRoleType.Translator, toControl(settings.TranslatorDeadline) },
				{ AutoAssignRoleType.Reviewer1, toControl(settings.Reviewer1Deadline) },
				{ AutoAssignRoleType.Reviewer2, toControl(settings.Reviewer2Deadline) }
			};
			this.cbChangeAlreadyAssigned.Checked = settings.ChangeAlreadyAssigned;
			this.cbSkipForCompletedDocuments.Checked = settings.SkipForCompletedDocuments;
			this.cbUseWeightedWordCount.Checked = settings.UseWeightedWordCount;
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!this.deadlineCalculationControl.ValidateValues())
			{
				return;
			}
			IReadOnlyDictionary<AutoAssignRoleType, AutoAssignDeadline> deadlines = this.deadlineCalculationControl.Deadlines;
			this.settings.TranslatorDeadline = toSettings(deadlines[AutoAssignRoleType.Translator]);
			this.settings.Reviewer1Deadline = toSettings(deadlines[AutoAssignRoleType.Reviewer1]);
			this.settings.Reviewer2Deadline = toSettings(deadlines[AutoAssignRoleType.Reviewer2]);
			this.settings.ChangeAlreadyAssigned = this.cbChangeAlreadyAssigned.Checked;
			this.settings.SkipForCompletedDocuments = this.cbSkipForCompletedDocuments.Checked;
			this.settings.UseWeightedWordCount = this.cbUseWeightedWordCount.Checked;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// The template's deadline as the control's deadline type (both list the same modes in the same order).
		/// </summary>
		private static AutoAssignDeadline toControl(TemplateDeadline deadline)
		{
			switch (deadline.Mode)
			{
				case TemplateDeadline.DeadlineModes.WorkingHoursFromNow:
					return AutoAssignDeadline.CreateWorkingHoursFromNow(deadline.FromNowValue ?? 0);
				case TemplateDeadline.DeadlineModes.StartOfBusinessWeekdays:
					return AutoAssignDeadline.CreateStartOfBusinessWeekdays(deadline.FromNowValue ?? 0);
				case TemplateDeadline.DeadlineModes.StartOfBusinessWeeks:
					return AutoAssignDeadline.CreateStartOfBusinessWeeks(deadline.FromNowValue ?? 0);
				case TemplateDeadline.DeadlineModes.DailyCapacity:
					return AutoAssignDeadline.CreateFromDailyCapacity(deadline.DailyCapacityWords ?? 0, deadline.DailyCapacityWeightedCounts ?? false);
				default:
					// The control has no fixed-date mode; a fixed deadline starts as the settings' default, one weekday.
					return AutoAssignDeadline.CreateStartOfBusinessWeekdays(1);
			}
		}

		private static TemplateDeadline toSettings(AutoAssignDeadline deadline)
		{
			switch (deadline.Mode)
			{
				case AutoAssignDeadline.DeadlineModes.WorkingHoursFromNow:
					return TemplateDeadline.CreateWorkingHoursFromNow(deadline.FromNowValue.Value);
				case AutoAssignDeadline.DeadlineModes.StartOfBusinessWeekdays:
					return TemplateDeadline.CreateStartOfBusinessWeekdays(deadline.FromNowValue.Value);
				case AutoAssignDeadline.DeadlineModes.StartOfBusinessWeeks:
					return TemplateDeadline.CreateStartOfBusinessWeeks(deadline.FromNowValue.Value);
				case AutoAssignDeadline.DeadlineModes.DailyCapacity:
					return TemplateDeadline.CreateFromDailyCapacity(deadline.DailyCapacityWords.Value, deadline.DailyCapacityWeightedCounts.Value);
				default:
					return TemplateDeadline.CreateFixed(deadline.Fixed.Value);
			}
		}
	}
}
