/*
 * Edits a RunPostTranslationAnalysisSettings object in a modal dialog. The constructor copies the
 * stored values into the embedded analysis settings control and the export controls. Event
 * handlers then keep the enabled states, the file extension and the offered placeholders in step
 * with the user's choices. FormClosing runs before FormClosed and can cancel the close. FormClosed
 * writes the values back only when the result is OK, so a failed check or a cancel leaves the
 * settings object untouched.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project.Dialogs.Reports
{
	/// <summary>
	/// A dialog to configure the server-side post-translation analysis.
	/// </summary>
	public partial class ServerPostTransAnalysisReportSettingsForm : Form
	{
		#region Private fields
		/// <summary>
		/// Codes stored in the settings for the radio buttons; for example, rbWords stands for
		/// ReportCalculationMode 1, and rbHtml stands for ExportFormat 1.
		/// </summary>
		private const short ExportFormatCsv = 0;
		private const short ExportFormatHtml = 1;
		private const short CalculationModeSegments = 0;
		private const short CalculationModeWords = 1;
		private const short CalculationModeCharacters = 2;
		/// <summary>
		/// The settings to edit
		/// </summary>
		private readonly RunPostTranslationAnalysisSettings actionSettings;
		/// <summary>
		/// Project template data, to resolve the placeholders.
		/// </summary>
		private readonly ProjectTemplateData templateData;
		/// <summary>
		/// Placeholders the path rule editor may offer. initializePlaceholderList copies this list
		/// before removing entries, so the shared static list stays complete.
		/// </summary>
		private static readonly List<ProjectTemplatePlaceholderType> DefaultPlaceholderTypes = new List<ProjectTemplatePlaceholderType>
		{
			ProjectTemplatePlaceholderType.Project,
			ProjectTemplatePlaceholderType.Client,
			ProjectTemplatePlaceholderType.Domain,
			ProjectTemplatePlaceholderType.Subject,
			ProjectTemplatePlaceholderType.CurrentDate,
			ProjectTemplatePlaceholderType.Time,
			ProjectTemplatePlaceholderType.CurrentDateAndTime,
			ProjectTemplatePlaceholderType.Year,
			ProjectTemplatePlaceholderType.Month,
			ProjectTemplatePlaceholderType.User,
			ProjectTemplatePlaceholderType.Day,
			ProjectTemplatePlaceholderType.Running,
			ProjectTemplatePlaceholderType.MachineIPAddress,
			ProjectTemplatePlaceholderType.MachineName,
			ProjectTemplatePlaceholderType.TranslatorUsername,
			ProjectTemplatePlaceholderType.DocumentServerId
		};
		#endregion

		#region Constructors
		/// <summary>
		/// Chained by the public constructor, so the controls exist before any settings are loaded;
		/// localization runs only outside the designer.
		/// </summary>
		private ServerPostTransAnalysisReportSettingsForm()
		{
			InitializeComponent();

			if (DesignHelper.IsDesigning())
			{
				// The designer would crash below, don't try to localize anything.
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}
		/// <summary>
		/// Creates a new dialog.
		/// </summary>
		/// <param name="settings">The settings to edit</param>
		public ServerPostTransAnalysisReportSettingsForm(RunPostTranslationAnalysisSettings settings,
			ProjectTemplateData templateData) : this()
		{
			// Both fields must be set before the initialize calls below, which read them.
			actionSettings = settings;
			this.templateData = templateData;

			// The analysis options pass through a separate data object; FormClosed copies them
			// back through the control's Data.
			PostTransAnalysisReportSettingsControlData data = new PostTransAnalysisReportSettingsControlData();
			data.CopyDataFrom(settings);
			postTransAnalysisReportSettingsControl.UpdateControls(data);

			initializeExportOptions();
			initializeExportPathRuleControl();
		}
		#endregion

		#region Initialization and update logic

		/// <summary>
		/// Assigning Checked raises CheckedChanged when the value changes, so checking
		/// chxSeparateFilePerUser here already builds the placeholder list. If a stored code
		/// matches no constant, no radio button of that group is checked.
		/// </summary>
		private void initializeExportOptions()
		{
			chxExportToFile.Checked = actionSettings.ExportToFile;
			chxSeparateFilePerUser.Checked = actionSettings.SeparateFiles;
			rbCsv.Checked = (actionSettings.ExportFormat == ExportFormatCsv);
			rbHtml.Checked = (actionSettings.ExportFormat == ExportFormatHtml);
			rbSegments.Checked = (actionSettings.ReportCalculationMode == CalculationModeSegments);
			rbWords.Checked = (actionSettings.ReportCalculationMode == CalculationModeWords);
			rbCharacters.Checked = (actionSettings.ReportCalculationMode == CalculationModeCharacters);

			setExportControlsEnabledState(chxExportToFile.Checked);
		}

		private void initializeExportPathRuleControl()
		{
			tpcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
			// The postfix starts from the stored format; the radio button handlers replace it when
			// the format changes.
			tpcExportPathRule.Postfix = ReportExportFormats.GetExtension(actionSettings.ExportFormat);

			this.initializePlaceholderList();
		}

		private void initializePlaceholderList()
		{
			// Each call builds a new list and re-initializes the control from the ExportPathRule
			// stored in actionSettings, not from the current NamingRule.
			PlaceholderResolver resolver = PlaceholderResolverFactory.Create(this.templateData);
			var relevantPlaceholderTypes = new List<ProjectTemplatePlaceholderType>(DefaultPlaceholderTypes);
			// The User placeholder is offered only when one file is written per user.
			if (!chxSeparateFilePerUser.Checked)
			{
				relevantPlaceholderTypes.Remove(ProjectTemplatePlaceholderType.User);
			}
			var placeholderDescriptors = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(relevantPlaceholderTypes, resolver);

			tpcExportPathRule.Initialize(this.actionSettings.ExportPathRule, placeholderDescriptors);
		}
		#endregion Initialization and update logic

		#region Event handlers
		private void chxExportToFile_CheckedChanged(object sender, EventArgs e)
		{
			this.setExportControlsEnabledState(chxExportToFile.Checked);
		}

		/// <summary>
		/// The CSV and HTML radio buttons sit inside gbExportPathRules, so disabling the group
		/// disables them too; chxExportToFile itself is never disabled here.
		/// </summary>
		private void setExportControlsEnabledState(bool enabled)
		{
			chxSeparateFilePerUser.Enabled = enabled;
			gbExportPathRules.Enabled = enabled;
			lblProgressBase.Enabled = enabled;
			rbSegments.Enabled = enabled;
			rbWords.Enabled = enabled;
			rbCharacters.Enabled = enabled;
		}

		private void chxSeparateFilePerUser_CheckedChanged(object sender, EventArgs e)
		{
			// Rebuilds the placeholder list, adding or removing the User entry.
			this.initializePlaceholderList();
		}

		private void rbCsv_CheckedChanged(object sender, EventArgs e)
		{
			// Update the extension only if csv has been checked. The html option will do the same.
			if (rbCsv.Checked)
			{
				tpcExportPathRule.Postfix = ReportExportFormats.GetExtension(ExportFormatCsv);
			}
		}

		private void rbHtml_CheckedChanged(object sender, EventArgs e)
		{
			if (rbHtml.Checked)
			{
				tpcExportPathRule.Postfix = ReportExportFormats.GetExtension(ExportFormatHtml);
			}
		}

		private void ServerPostTransAnalysisReportSettingsForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Cancel, or a close without OK, keeps the settings object unchanged.
			if (DialogResult != DialogResult.OK)
			{
				return;
			}

			postTransAnalysisReportSettingsControl.Data.CopyDataTo(actionSettings);
			actionSettings.ExportToFile = chxExportToFile.Checked;
			actionSettings.SeparateFiles = chxSeparateFilePerUser.Checked;
			actionSettings.ExportPathRule = tpcExportPathRule.NamingRule;
			// Any state with rbCsv unchecked is stored as HTML. Likewise, the calculation mode
			// falls through Segments, then Words, to Characters: with no radio button checked, 2
			// is stored.
			actionSettings.ExportFormat = rbCsv.Checked ? ExportFormatCsv : ExportFormatHtml;
			actionSettings.ReportCalculationMode = rbSegments.Checked ?
				CalculationModeSegments :
				(rbWords.Checked ? CalculationModeWords : CalculationModeCharacters);
		}

		private void ServerPostTransAnalysisReportSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
			{
				return;
			}

			// With one file per user, the path must contain the translator username placeholder or
			// every user's report would resolve to the same path. Cancelling the close keeps the
			// dialog open, so FormClosed never writes the settings while this check fails.
			if (chxSeparateFilePerUser.Checked && !tpcExportPathRule.NamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TranslatorUsername)))
			{
				string message = RentaZoResourceManager.Instance.GetString("ServerPostTransAnalysisReportSettingsForm.MustContainTranslatorPlaceholder.Message");
				MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.Cancel = true;
			}
		}
		/// <summary>
		/// Help is shown only when project template data was passed in.
		/// </summary>
		private void btnHelp_Click(object sender, EventArgs e)
		{
			if (templateData != null)
			{
				HelpHelper.ShowHelp("Automated-post-translation-analysis.html");
			}
		}
		/// <summary>
		/// KeyPreview is on, so F1 reaches the form even while a child control has focus.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
