/*
 * Shows a dialog that edits one shared change-tracked report export settings object in place. The
 * constructor seeds a placeholder resolver with sample values from the project template and checks
 * the radio buttons that match the stored compared-versions and grouping values. It then loads the
 * stored export path rule into the placeholder control. Each radio change writes both choices
 * straight into the settings and regenerates a default path rule in the control, replacing any
 * text there. The edited path rule is copied back to the settings only when the dialog closes with
 * OK, while radio choices are already stored by then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs
{
	public class AutomatedServerExportChangeTrackDocumentSettingsForm : Form
	{
		/// <summary>
		/// Placeholder types offered in the path rule editor; the constructor and the radio handler
		/// pass the same list.
		/// </summary>
		private List<ProjectTemplatePlaceholderType> availablePlaceholders;

		/// <summary>
		/// Caller-owned settings object; this form changes it directly instead of returning a copy.
		/// </summary>
		private RentaZo.TranslationEnvironment.ProjectTemplate.ServerExportChangeTrackedReportSettings settings;

		/// <summary>
		/// Supplies sample values so the placeholder control can show each placeholder with the
		/// current project's data.
		/// </summary>
		private PlaceholderResolver placeholderResolver;

		private IContainer components;

		private GroupBox gbExportPathRules;

		private TwoColumnPlaceholderControl phcExportPathRule;

		private GroupBox gbComparedVersions;

		private GroupBox gbGrouping;

		private RadioButton rbtnRev1VsTranslator;

		private Label lblShowChanges;

		private RadioButton rbtnRev2VsRev1;

		private RadioButton rbtnRev2VsTranslator;

		private Label label4;

		private RadioButton rbtnSeparateFilesPerRev;

		private RadioButton rbtnOneFilePerLanguage;

		private RadioButton rbtnOneFileForAll;

		private RadioButton rbtnSeparateFilesPerTrans;

		private Label lblNote;

		private Button btnCancel;

		private Button btnOK;

		public AutomatedServerExportChangeTrackDocumentSettingsForm(ServerExportChangeTrackedReportSettings settings, ProjectTemplateData projectTemplate)
		{
			InitializeComponent();
			// In the designer only the layout is built; localization, settings binding and
			// resolver setup run only at runtime.
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
				this.settings = settings;
				placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
				// Only non-empty metadata values are added, so blank template fields leave their
				// placeholders without a sample value.
				if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectTemplate.GenericProjectMeta.ProjectId);
				}
				if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
				}
				if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
				}
				if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
				}
				if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
				{
					// The project name is produced by resolving the template's naming rule against
					// the values added above, so this call must stay after them.
					placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
				}
				availablePlaceholders = new List<ProjectTemplatePlaceholderType>
				{
					ProjectTemplatePlaceholderType.ProjectID,
					ProjectTemplatePlaceholderType.Client,
					ProjectTemplatePlaceholderType.Domain,
					ProjectTemplatePlaceholderType.Subject,
					ProjectTemplatePlaceholderType.ProjectName,
					ProjectTemplatePlaceholderType.SourceLanguageCode,
					ProjectTemplatePlaceholderType.SourceLanguageAbbreviation,
					ProjectTemplatePlaceholderType.ProjectLastSegmentReviewer,
					ProjectTemplatePlaceholderType.ProjectLastSegmentSecondReviewer,
					ProjectTemplatePlaceholderType.ProjectLastSegmentTranslator,
					ProjectTemplatePlaceholderType.TargetLanguageCode,
					ProjectTemplatePlaceholderType.TargetLanguageAbbreviation,
					ProjectTemplatePlaceholderType.TargetLanguageName,
					ProjectTemplatePlaceholderType.TargetLanguageNameInTargetLanguage,
					ProjectTemplatePlaceholderType.Year,
					ProjectTemplatePlaceholderType.Month,
					ProjectTemplatePlaceholderType.Day,
					ProjectTemplatePlaceholderType.Hour,
					ProjectTemplatePlaceholderType.Minute
				};
				phcExportPathRule.Postfix = ".html";
				phcExportPathRule.Instruction = RentaZo.Common.RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
				// Setting Checked here raises the shared CheckedChanged handler, which overwrites
				// the path rule control with a generated default. A stored value matching no case
				// leaves every button in the group unchecked.
				switch (settings.ComparedVersions)
				{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					rbtnRev1VsTranslator.Checked = true;
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					rbtnRev2VsTranslator.Checked = true;
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					rbtnRev2VsRev1.Checked = true;
					break;
				}
				switch (settings.ReportGrouping)
				{
				case ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver:
					rbtnSeparateFilesPerRev.Checked = true;
					break;
				case ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator:
					rbtnSeparateFilesPerTrans.Checked = true;
					break;
				case ChangeTrackedReportDocumentGrouping.OneFilePerLanguage:
					rbtnOneFilePerLanguage.Checked = true;
					break;
				case ChangeTrackedReportDocumentGrouping.OneFileForAll:
					rbtnOneFileForAll.Checked = true;
					break;
				}
				// This must follow both switches so the stored rule replaces the default generated
				// by the handler calls they trigger.
				phcExportPathRule.Initialize(settings.ExportPathRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(availablePlaceholders, placeholderResolver));
			}
		}

		/// <summary>
		/// Every radio button shares this handler. Both the button being unchecked and the one
		/// being checked raise it, so it reads all buttons each time and the last call decides the
		/// result. If a group has no checked button, that setting keeps its old value.
		/// </summary>
		private void rbtnComparedVersionOrReportGrouping_CheckedChanged(object sender, EventArgs e)
		{
			if (rbtnRev1VsTranslator.Checked)
			{
				settings.ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer1VsTranslator;
			}
			else if (rbtnRev2VsTranslator.Checked)
			{
				settings.ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer2VsTranslator;
			}
			else if (rbtnRev2VsRev1.Checked)
			{
				settings.ComparedVersions = ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1;
			}
			if (rbtnSeparateFilesPerRev.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver;
			}
			else if (rbtnSeparateFilesPerTrans.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator;
			}
			else if (rbtnOneFilePerLanguage.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.OneFilePerLanguage;
			}
			else if (rbtnOneFileForAll.Checked)
			{
				settings.ReportGrouping = ChangeTrackedReportDocumentGrouping.OneFileForAll;
			}
			// The localized folder name becomes the first path segment of the generated rule.
			string text = RentaZoResourceManager.Instance.GetTrickyString("FolderName.ChangeTrackDocument", null);
			string placeholderString = ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectName);
			string placeholderString2 = ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectLastSegmentReviewer);
			string placeholderString3 = ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectLastSegmentSecondReviewer);
			string placeholderString4 = ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectLastSegmentTranslator);
			string placeholderString5 = ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TargetLanguageAbbreviation);
			// The generated rule starts as "<folder>\<ProjectName>", and the switch below appends
			// a part chosen by grouping and compared versions.
			string namingRule = string.Format("{0}\\{1}", text, placeholderString);
			// Per-reviewer files add the reviewer placeholder of the later version, and
			// per-translator files add the translator placeholder. Per-language files add the
			// target language abbreviation, and one file for all adds only the review label. Both
			// reviewer-2 comparisons produce the same suffix.
			switch (settings.ReportGrouping)
			{
			case ChangeTrackedReportDocumentGrouping.SeparateFilesPerRewiver:
				switch (settings.ComparedVersions)
				{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					namingRule += $"_Review1_{placeholderString2}_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					namingRule += $"_Review2_{placeholderString3}_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					namingRule += $"_Review2_{placeholderString3}_";
					break;
				}
				break;
			case ChangeTrackedReportDocumentGrouping.SeparateFilesPerTranslator:
				switch (settings.ComparedVersions)
				{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					namingRule += $"_Review1_{placeholderString4}_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					namingRule += $"_Review2_{placeholderString4}_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					namingRule += $"_Review2_{placeholderString4}_";
					break;
				}
				break;
			case ChangeTrackedReportDocumentGrouping.OneFilePerLanguage:
				switch (settings.ComparedVersions)
				{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					namingRule += $"_{placeholderString5}_Review1_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					namingRule += $"_{placeholderString5}_Review2_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					namingRule += $"_{placeholderString5}_Review2_";
					break;
				}
				break;
			case ChangeTrackedReportDocumentGrouping.OneFileForAll:
				switch (settings.ComparedVersions)
				{
				case ChangeTrackedReportComparedVersions.Reviewer1VsTranslator:
					namingRule += "_Review1_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsTranslator:
					namingRule += "_Review2_";
					break;
				case ChangeTrackedReportComparedVersions.Reviewer2VsReviewer1:
					namingRule += "_Review2_";
					break;
				}
				break;
			}
			// The timestamp is appended as Year-Month-Day-Hour-Minute. For example, per-translator
			// grouping with reviewer 2 vs. reviewer 1 yields
			// "<folder>\<ProjectName>_Review2_<Translator>_<Year>-<Month>-<Day>-<Hour>-<Minute>".
			namingRule = string.Format("{0}{1}-{2}-{3}-{4}-{5}", namingRule, ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Year), ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month), ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day), ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour), ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute));
			// Any rule the user typed in the control is discarded whenever a radio selection
			// changes.
			phcExportPathRule.Initialize(namingRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(availablePlaceholders, placeholderResolver));
		}

		/// <summary>
		/// The path rule is written to the settings only on OK, so Cancel leaves the stored rule
		/// unchanged.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (base.DialogResult == DialogResult.OK)
			{
				// NamingRule is read from the control at close time, so edits made after the last
				// radio change are kept.
				settings.ExportPathRule = phcExportPathRule.NamingRule;
			}
		}

		/// <summary>
		/// Disposes designer-created components before the base form releases its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Places the two sets of radio buttons in separate group boxes, so each set forms an
		/// independent exclusive group. The OK and Cancel buttons carry dialog results, so clicking
		/// either closes the form, and OnClosing sees which one was used.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbExportPathRules = new System.Windows.Forms.GroupBox();
			this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
			this.gbComparedVersions = new System.Windows.Forms.GroupBox();
			this.lblShowChanges = new System.Windows.Forms.Label();
			this.rbtnRev2VsRev1 = new System.Windows.Forms.RadioButton();
			this.rbtnRev2VsTranslator = new System.Windows.Forms.RadioButton();
			this.rbtnRev1VsTranslator = new System.Windows.Forms.RadioButton();
			this.gbGrouping = new System.Windows.Forms.GroupBox();
			this.lblNote = new System.Windows.Forms.Label();
			this.rbtnOneFilePerLanguage = new System.Windows.Forms.RadioButton();
			this.rbtnOneFileForAll = new System.Windows.Forms.RadioButton();
			this.rbtnSeparateFilesPerTrans = new System.Windows.Forms.RadioButton();
			this.rbtnSeparateFilesPerRev = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.gbExportPathRules.SuspendLayout();
			this.gbComparedVersions.SuspendLayout();
			this.gbGrouping.SuspendLayout();
			this.SuspendLayout();
			this.gbExportPathRules.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
			this.gbExportPathRules.Location = new System.Drawing.Point(375, 12);
			this.gbExportPathRules.Name = "gbExportPathRules";
			this.gbExportPathRules.Size = new System.Drawing.Size(624, 481);
			this.gbExportPathRules.TabIndex = 3;
			this.gbExportPathRules.TabStop = false;
			this.gbExportPathRules.Text = "Export path rules";
			this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
			this.phcExportPathRule.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.phcExportPathRule.Location = new System.Drawing.Point(6, 22);
			this.phcExportPathRule.MinimumSize = new System.Drawing.Size(500, 180);
			this.phcExportPathRule.Name = "phcExportPathRule";
			this.phcExportPathRule.Size = new System.Drawing.Size(614, 454);
			this.phcExportPathRule.TabIndex = 1;
			this.gbComparedVersions.Controls.Add(this.lblShowChanges);
			this.gbComparedVersions.Controls.Add(this.rbtnRev2VsRev1);
			this.gbComparedVersions.Controls.Add(this.rbtnRev2VsTranslator);
			this.gbComparedVersions.Controls.Add(this.rbtnRev1VsTranslator);
			this.gbComparedVersions.Location = new System.Drawing.Point(4, 10);
			this.gbComparedVersions.Name = "gbComparedVersions";
			this.gbComparedVersions.Size = new System.Drawing.Size(365, 133);
			this.gbComparedVersions.TabIndex = 1;
			this.gbComparedVersions.TabStop = false;
			this.gbComparedVersions.Text = "Select versions to compare";
			this.lblShowChanges.Location = new System.Drawing.Point(7, 26);
			this.lblShowChanges.Name = "lblShowChanges";
			this.lblShowChanges.Size = new System.Drawing.Size(245, 13);
			this.lblShowChanges.TabIndex = 0;
			this.lblShowChanges.Text = "Show changes between the versions delivered by";
			this.rbtnRev2VsRev1.AutoSize = true;
			this.rbtnRev2VsRev1.Location = new System.Drawing.Point(13, 100);
			this.rbtnRev2VsRev1.Name = "rbtnRev2VsRev1";
			this.rbtnRev2VsRev1.Size = new System.Drawing.Size(148, 17);
			this.rbtnRev2VsRev1.TabIndex = 3;
			this.rbtnRev2VsRev1.TabStop = true;
			this.rbtnRev2VsRev1.Text = "Reviewer 2 vs. reviewer 1";
			this.rbtnRev2VsRev1.UseVisualStyleBackColor = true;
			this.rbtnRev2VsRev1.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.rbtnRev2VsTranslator.AutoSize = true;
			this.rbtnRev2VsTranslator.Location = new System.Drawing.Point(13, 77);
			this.rbtnRev2VsTranslator.Name = "rbtnRev2VsTranslator";
			this.rbtnRev2VsTranslator.Size = new System.Drawing.Size(142, 17);
			this.rbtnRev2VsTranslator.TabIndex = 2;
			this.rbtnRev2VsTranslator.TabStop = true;
			this.rbtnRev2VsTranslator.Text = "Reviewer 2 vs. translator";
			this.rbtnRev2VsTranslator.UseVisualStyleBackColor = true;
			this.rbtnRev2VsTranslator.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.rbtnRev1VsTranslator.AutoSize = true;
			this.rbtnRev1VsTranslator.Location = new System.Drawing.Point(13, 54);
			this.rbtnRev1VsTranslator.Name = "rbtnRev1VsTranslator";
			this.rbtnRev1VsTranslator.Size = new System.Drawing.Size(142, 17);
			this.rbtnRev1VsTranslator.TabIndex = 1;
			this.rbtnRev1VsTranslator.TabStop = true;
			this.rbtnRev1VsTranslator.Text = "Reviewer 1 vs. translator";
			this.rbtnRev1VsTranslator.UseVisualStyleBackColor = true;
			this.rbtnRev1VsTranslator.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.gbGrouping.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.gbGrouping.Controls.Add(this.lblNote);
			this.gbGrouping.Controls.Add(this.rbtnOneFilePerLanguage);
			this.gbGrouping.Controls.Add(this.rbtnOneFileForAll);
			this.gbGrouping.Controls.Add(this.rbtnSeparateFilesPerTrans);
			this.gbGrouping.Controls.Add(this.rbtnSeparateFilesPerRev);
			this.gbGrouping.Controls.Add(this.label4);
			this.gbGrouping.Location = new System.Drawing.Point(4, 148);
			this.gbGrouping.Name = "gbGrouping";
			this.gbGrouping.Size = new System.Drawing.Size(368, 344);
			this.gbGrouping.TabIndex = 2;
			this.gbGrouping.TabStop = false;
			this.gbGrouping.Text = "Grouping";
			this.lblNote.Location = new System.Drawing.Point(6, 153);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(334, 75);
			this.lblNote.TabIndex = 5;
			this.lblNote.Text = "Note: Use separate files per reviewer if you are interested in the reviewer's work, and separate files per translator if you want to give feedback to the translator.";
			this.rbtnOneFilePerLanguage.AutoSize = true;
			this.rbtnOneFilePerLanguage.Location = new System.Drawing.Point(9, 95);
			this.rbtnOneFilePerLanguage.Name = "rbtnOneFilePerLanguage";
			this.rbtnOneFilePerLanguage.Size = new System.Drawing.Size(126, 17);
			this.rbtnOneFilePerLanguage.TabIndex = 3;
			this.rbtnOneFilePerLanguage.TabStop = true;
			this.rbtnOneFilePerLanguage.Text = "One file per language";
			this.rbtnOneFilePerLanguage.UseVisualStyleBackColor = true;
			this.rbtnOneFilePerLanguage.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.rbtnOneFileForAll.AutoSize = true;
			this.rbtnOneFileForAll.Location = new System.Drawing.Point(9, 118);
			this.rbtnOneFileForAll.Name = "rbtnOneFileForAll";
			this.rbtnOneFileForAll.Size = new System.Drawing.Size(89, 17);
			this.rbtnOneFileForAll.TabIndex = 4;
			this.rbtnOneFileForAll.TabStop = true;
			this.rbtnOneFileForAll.Text = "One file for all";
			this.rbtnOneFileForAll.UseVisualStyleBackColor = true;
			this.rbtnOneFileForAll.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.rbtnSeparateFilesPerTrans.AutoSize = true;
			this.rbtnSeparateFilesPerTrans.Location = new System.Drawing.Point(9, 72);
			this.rbtnSeparateFilesPerTrans.Name = "rbtnSeparateFilesPerTrans";
			this.rbtnSeparateFilesPerTrans.Size = new System.Drawing.Size(153, 17);
			this.rbtnSeparateFilesPerTrans.TabIndex = 2;
			this.rbtnSeparateFilesPerTrans.TabStop = true;
			this.rbtnSeparateFilesPerTrans.Text = "Separate files per translator";
			this.rbtnSeparateFilesPerTrans.UseVisualStyleBackColor = true;
			this.rbtnSeparateFilesPerTrans.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.rbtnSeparateFilesPerRev.AutoSize = true;
			this.rbtnSeparateFilesPerRev.Location = new System.Drawing.Point(9, 49);
			this.rbtnSeparateFilesPerRev.Name = "rbtnSeparateFilesPerRev";
			this.rbtnSeparateFilesPerRev.Size = new System.Drawing.Size(150, 17);
			this.rbtnSeparateFilesPerRev.TabIndex = 1;
			this.rbtnSeparateFilesPerRev.TabStop = true;
			this.rbtnSeparateFilesPerRev.Text = "Separate files per reviewer";
			this.rbtnSeparateFilesPerRev.UseVisualStyleBackColor = true;
			this.rbtnSeparateFilesPerRev.CheckedChanged += new System.EventHandler(rbtnComparedVersionOrReportGrouping_CheckedChanged);
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(7, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(169, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Choose how to organize the report";
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(913, 500);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(825, 500);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnOK;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			base.ClientSize = new System.Drawing.Size(1000, 531);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.gbGrouping);
			base.Controls.Add(this.gbComparedVersions);
			base.Controls.Add(this.gbExportPathRules);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.MinimumSize = new System.Drawing.Size(1016, 568);
			base.Name = "AutomatedServerExportChangeTrackDocumentSettingsForm";
			base.ShowIcon = false;
			this.Text = "Export change-tracked document - Settings";
			this.gbExportPathRules.ResumeLayout(false);
			this.gbComparedVersions.ResumeLayout(false);
			this.gbComparedVersions.PerformLayout();
			this.gbGrouping.ResumeLayout(false);
			this.gbGrouping.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
