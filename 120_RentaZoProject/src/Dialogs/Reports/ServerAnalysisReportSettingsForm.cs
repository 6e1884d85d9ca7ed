/*
 * A modal dialog that edits a CreateAnalysisReportSettings object in place, and adds a lookup
 * section when that object is the MT-capable subtype. The public constructor loads the controls in
 * a fixed order: analysis options, MT options, export options, then the export path rule editor.
 * While the dialog is open, the export checkbox enables or disables the controls that depend on
 * it. The format radios change the file-extension postfix, and the separate-file checkbox rebuilds
 * the placeholder list. On OK, FormClosing refuses to close when a per-language rule lacks a
 * current-target-language placeholder, and FormClosed writes every control value back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;
using RentaZo.Utils.Gui;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Project.Dialogs.Reports
{
	public class ServerAnalysisReportSettingsForm : Form
	{
		/// <summary>
		/// These short codes are the stored ExportFormat and ReportCalculationMode values, used for
		/// both loading and saving, so changing one breaks the round trip.
		/// </summary>
		private const short CsvExportFormat = 0;
		private const short HtmlExportFormat = 1;
		private const short SegmentsCalculationMode = 0;
		private const short WordsCalculationMode = 1;
		private const short CharactersCalculationMode = 2;

		private readonly CreateAnalysisReportSettings analysisReportSettings;
		/// <summary>
		/// Null when the settings object is not the MT subtype; the lookup group is then hidden and
		/// never saved.
		/// </summary>
		private CreateAnalysisReportWithMtSettings mtSettings;
		private readonly ProjectTemplateData templateData;
		/// <summary>
		/// Placeholders offered when one file covers all target languages; built once and only ever
		/// copied, never changed.
		/// </summary>
		private static readonly List<ProjectTemplatePlaceholderType> DefaultPlaceholderTypes;

		private IContainer components;
		private TabControl tcMain;
		private TabPage tpAnalysisOptions;
		private TabPage tpExport;
		private Button btnHelp;
		private Button btnCancel;
		private Button btnOk;
		private AnalysisReportSettingsControl analysisReportSettingsControl;
		private CheckBox chxExport;
		private CheckBox chxSeparateFile;
		private RadioButton rbHtml;
		private RadioButton rbCsv;
		private GroupBox gbExportPathRules;
		private TwoColumnPlaceholderControl phcExportPathRule;
		private RadioButton rbCharacters;
		private RadioButton rbWords;
		private RadioButton rbSegments;
		private Label lblProgressBase;
		private GroupBox gbMtLookup;
		private RadioButton rbMtExact;
		private RadioButton rbMtExactContext;
		private RadioButton rbMtGood;
		private RadioButton rbMtAny;
		private CheckBox chxOnlyUnambiguousMtMatches;
		private Label lblMtCorpora;
		private CheckBox chxWorkingTm;
		private CheckBox chxMasterTm;
		private CheckBox chxReferenceTms;
		private CheckBox chxLiveDocsCorpora;

		static ServerAnalysisReportSettingsForm()
		{
			DefaultPlaceholderTypes = new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.ProjectName,
				ProjectTemplatePlaceholderType.ProjectGuid,
				ProjectTemplatePlaceholderType.ProjectID,
				ProjectTemplatePlaceholderType.UserId,
				ProjectTemplatePlaceholderType.DateUtcTodayDayMonthYear,
				ProjectTemplatePlaceholderType.DateUtcYear,
				ProjectTemplatePlaceholderType.DateUtcMonth,
				ProjectTemplatePlaceholderType.TargetLangsList,
				ProjectTemplatePlaceholderType.TargetLangsListWithSpaces,
				ProjectTemplatePlaceholderType.DateUtcDay,
				ProjectTemplatePlaceholderType.DateUtcHour,
				ProjectTemplatePlaceholderType.TimeUtcMinute,
				ProjectTemplatePlaceholderType.TimeUtcSecond,
				ProjectTemplatePlaceholderType.DateLocalYear,
				ProjectTemplatePlaceholderType.DateLocalMonth,
			};
		}

		/// <summary>
		/// Shared by the designer and the public constructor; text localization is skipped at
		/// design time.
		/// </summary>
		private ServerAnalysisReportSettingsForm()
		{
			InitializeComponent();

			if ( DesignHelper.IsDesigning() )
				return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Export options must load before the path rule control, because
		/// initializeExportPathRuleControl reads chxSeparateFile.Checked to choose the placeholder
		/// list.
		/// </summary>
		public ServerAnalysisReportSettingsForm(CreateAnalysisReportSettings analysisReportSettings, ProjectTemplateData templateData): this()
		{
			this.analysisReportSettings = analysisReportSettings;
			this.mtSettings = analysisReportSettings as CreateAnalysisReportWithMtSettings;
			this.templateData = templateData;
			initializeAnalysisOptions();
			initializeMtOptions();
			initializeExportOptions();
			initializeExportPathRuleControl();
		}

		private void initializeAnalysisOptions()
			=> analysisReportSettingsControl.UpdateData(new AnalysisReportSettingsControlData(analysisReportSettings));

		private void initializeMtOptions()
		{
			gbMtLookup.Visible = mtSettings != null;

			// Without MT settings the analysis control takes over the hidden group's space: with
			// designer values Top 240 and group Top 3, the offset is 237, so the control moves to
			// 3 and its height grows from 257 to 494.
			if ( mtSettings == null )
			{
				var verticalOffset = analysisReportSettingsControl.Top - gbMtLookup.Top;
				analysisReportSettingsControl.Top = gbMtLookup.Top;
				analysisReportSettingsControl.Height += verticalOffset;

				return;
			}

			// For a value outside these four cases no lookup radio gets checked, and saving then
			// writes AnyMatch.
			switch ( mtSettings.Acceptance )
			{
				case PreTranslateAcceptance.ExactMatch:		rbMtExact.Checked = true; break;
				case PreTranslateAcceptance.ExactMatchWithContext:		rbMtExactContext.Checked = true; break;
				case PreTranslateAcceptance.GoodMatch:		rbMtGood.Checked = true; break;
				case PreTranslateAcceptance.AnyMatch:		rbMtAny.Checked = true; break;
			}

			chxOnlyUnambiguousMtMatches.Checked = mtSettings.OnlyUnambiguousMatches;
			chxWorkingTm.Checked = mtSettings.UseWorkingTM;
			chxMasterTm.Checked = mtSettings.UseMasterTM;
			chxReferenceTms.Checked = mtSettings.UseReferenceTMs;
			chxLiveDocsCorpora.Checked = mtSettings.UseLiveDocsCorpora;
		}

		private void initializeExportOptions()
		{
			chxExport.Checked = analysisReportSettings.ExportToFile;
			chxSeparateFile.Checked = analysisReportSettings.SeparateFiles;
			// For a format other than 0 or 1 both radios end up unchecked, and saving falls back
			// to HTML; a calculation mode outside 0 to 2 likewise saves as Characters.
			rbCsv.Checked = analysisReportSettings.ExportFormat == CsvExportFormat;
			rbHtml.Checked = analysisReportSettings.ExportFormat == HtmlExportFormat;
			rbSegments.Checked = analysisReportSettings.ReportCalculationMode == SegmentsCalculationMode;
			rbWords.Checked = analysisReportSettings.ReportCalculationMode == WordsCalculationMode;
			rbCharacters.Checked = analysisReportSettings.ReportCalculationMode == CharactersCalculationMode;
			// Called directly because CheckedChanged fires only on a change, so a stored false on
			// an already unchecked box would leave the dependent controls enabled.
			setExportControlsEnabledStates(chxExport.Checked);
		}

		private void initializeExportPathRuleControl()
		{
			initializePlaceholderList();

			phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
			// The postfix is set from the stored format here, because the radio handlers act only
			// when a radio becomes checked.
			phcExportPathRule.Postfix = ReportExportFormats.GetExtension(analysisReportSettings.ExportFormat);
		}

		private void initializePlaceholderList()
			=> initializePlaceholderList(analysisReportSettings.ExportPathRule);

		/// <summary>
		/// The rule text is passed in so that rebuilding the placeholder list keeps whatever rule
		/// is current.
		/// </summary>
		private void initializePlaceholderList(string exportPathRule)
		{
			var resolver = PlaceholderResolverFactory.Create(templateData);

			var placeholderTypes = chxSeparateFile.Checked
				? createPlaceholderListForSeparateFiles()
				: DefaultPlaceholderTypes;

			var descriptors = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(placeholderTypes, resolver);
			phcExportPathRule.Initialize(exportPathRule, descriptors);
		}

		private void setExportControlsEnabledStates(bool enabled)
		{
			chxSeparateFile.Enabled = enabled;
			gbExportPathRules.Enabled = enabled;
			lblProgressBase.Enabled = enabled;
			rbSegments.Enabled = enabled;
			rbWords.Enabled = enabled;
			rbCharacters.Enabled = enabled;
		}

		private void ServerAnalysisReportSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Checked only for OK; cancelling the close keeps the form open, so FormClosed does
			// not run and the settings stay untouched.
			if ( DialogResult == DialogResult.OK && chxSeparateFile.Checked && !containsTargetLangPlaceholder(phcExportPathRule.NamingRule) )
			{
				var message = RentaZoResourceManager.Instance.GetString("ServerAnalysisReportSettingsForm.MustContainTargetLangPlaceholder.Message");
				MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.Cancel = true;
			}
		}

		private void ServerAnalysisReportSettingsForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Settings change only on OK; any other result leaves the caller's object exactly as
			// it was.
			if ( DialogResult != DialogResult.OK )
				return;

			var data = analysisReportSettingsControl.Data;
			data.CopyDataTo(analysisReportSettings);

			analysisReportSettings.ExportToFile = chxExport.Checked;
			analysisReportSettings.SeparateFiles = chxSeparateFile.Checked;
			// Any state other than CSV checked is saved as HTML.
			analysisReportSettings.ExportFormat = rbCsv.Checked ? CsvExportFormat : HtmlExportFormat;
			analysisReportSettings.ExportPathRule = phcExportPathRule.NamingRule;
			// Segments takes precedence over Words, and if neither is checked, Characters is
			// saved.
			analysisReportSettings.ReportCalculationMode = rbSegments.Checked
				? SegmentsCalculationMode
				: rbWords.Checked
					? WordsCalculationMode
					: CharactersCalculationMode;

			if ( mtSettings != null )
			{
				mtSettings.Acceptance = rbMtExact.Checked ? PreTranslateAcceptance.ExactMatch
					: rbMtExactContext.Checked ? PreTranslateAcceptance.ExactMatchWithContext
					: rbMtGood.Checked ? PreTranslateAcceptance.GoodMatch
					: PreTranslateAcceptance.AnyMatch;
				mtSettings.OnlyUnambiguousMatches = chxOnlyUnambiguousMtMatches.Checked;
				mtSettings.UseWorkingTM = chxWorkingTm.Checked;
				mtSettings.UseMasterTM = chxMasterTm.Checked;
				mtSettings.UseReferenceTMs = chxReferenceTms.Checked;
				mtSettings.UseLiveDocsCorpora = chxLiveDocsCorpora.Checked;
			}
		}

		private void chxExport_CheckedChanged(object sender, EventArgs e)
			=> setExportControlsEnabledStates(chxExport.Checked);

		private void rbCsv_CheckedChanged(object sender, EventArgs e)
		{
			if ( rbCsv.Checked )
				phcExportPathRule.Postfix = ReportExportFormats.GetExtension(CsvExportFormat);
		}

		private void rbHtml_CheckedChanged(object sender, EventArgs e)
		{
			if ( rbHtml.Checked )
				phcExportPathRule.Postfix = ReportExportFormats.GetExtension(HtmlExportFormat);
		}

		/// <summary>
		/// A plain substring test that accepts either the compact or the spaced
		/// current-target-language placeholder.
		/// </summary>
		private static bool containsTargetLangPlaceholder(string rule)
			=> rule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CurrentTargetLang))
			|| rule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CurrentTargetLangWithSpaces));

		private void chxSeparateFile_CheckedChanged(object sender, EventArgs e)
			=> initializePlaceholderList(Created ? phcExportPathRule.NamingRule : analysisReportSettings.ExportPathRule);

		private static List<ProjectTemplatePlaceholderType> createPlaceholderListForSeparateFiles()
		{
			// Copies the default list so the static one stays intact; TargetLangsList at index 7
			// becomes CurrentTargetLang, and the count stays at 15.
			var list = new List<ProjectTemplatePlaceholderType>(DefaultPlaceholderTypes);
			replace(list, ProjectTemplatePlaceholderType.TargetLangsList, ProjectTemplatePlaceholderType.CurrentTargetLang);
			replace(list, ProjectTemplatePlaceholderType.TargetLangsListWithSpaces, ProjectTemplatePlaceholderType.CurrentTargetLangWithSpaces);
			return list;
		}

		private static void replace<T>(IList<T> list, T original, T replaced)
		{
			// Only the first occurrence is replaced; if the value is absent, the list is left
			// unchanged.
			var index = list.IndexOf(original);
			if ( index >= 0 )
				list[index] = replaced;
		}

		private void btnHelp_Click(object sender, EventArgs e)
			=> HelpHelper.ShowHelp(templateData != null ? "Automated-analysis-report-settings.html" : "Create-analysis-report.html");

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so F1 reaches the form even while a child
			// control has focus.
			if ( e.KeyData == Keys.F1 )
				btnHelp_Click(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			if ( disposing && components != null )
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout and event wiring; CSV is checked with a ".csv" postfix and the lookup
		/// group is hidden until the constructor's initializers adjust them.
		/// </summary>
		private void InitializeComponent()
		{
			this.tcMain = new TabControl();
			this.tpAnalysisOptions = new TabPage();
			this.analysisReportSettingsControl = new AnalysisReportSettingsControl();
			this.gbMtLookup = new GroupBox();
			this.rbMtAny = new RadioButton();
			this.rbMtGood = new RadioButton();
			this.rbMtExactContext = new RadioButton();
			this.rbMtExact = new RadioButton();
			this.chxOnlyUnambiguousMtMatches = new CheckBox();
			this.lblMtCorpora = new Label();
			this.chxWorkingTm = new CheckBox();
			this.chxMasterTm = new CheckBox();
			this.chxReferenceTms = new CheckBox();
			this.chxLiveDocsCorpora = new CheckBox();
			this.tpExport = new TabPage();
			this.rbCharacters = new RadioButton();
			this.rbWords = new RadioButton();
			this.rbSegments = new RadioButton();
			this.lblProgressBase = new Label();
			this.gbExportPathRules = new GroupBox();
			this.phcExportPathRule = new TwoColumnPlaceholderControl();
			this.rbHtml = new RadioButton();
			this.rbCsv = new RadioButton();
			this.chxSeparateFile = new CheckBox();
			this.chxExport = new CheckBox();
			this.btnHelp = new Button();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.tcMain.SuspendLayout();
			this.tpAnalysisOptions.SuspendLayout();
			this.gbMtLookup.SuspendLayout();
			this.tpExport.SuspendLayout();
			this.gbExportPathRules.SuspendLayout();
			this.SuspendLayout();
			//
			// tcMain
			//
			this.tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tcMain.Controls.Add(this.tpAnalysisOptions);
			this.tcMain.Controls.Add(this.tpExport);
			this.tcMain.Location = new Point(12, 12);
			this.tcMain.Name = "tcMain";
			this.tcMain.SelectedIndex = 0;
			this.tcMain.Size = new Size(600, 527);
			this.tcMain.TabIndex = 0;
			//
			// tpAnalysisOptions
			//
			this.tpAnalysisOptions.Controls.Add(this.gbMtLookup);
			this.tpAnalysisOptions.Controls.Add(this.analysisReportSettingsControl);
			this.tpAnalysisOptions.Location = new Point(4, 22);
			this.tpAnalysisOptions.Name = "tpAnalysisOptions";
			this.tpAnalysisOptions.Padding = new Padding(3);
			this.tpAnalysisOptions.Size = new Size(592, 501);
			this.tpAnalysisOptions.TabIndex = 0;
			this.tpAnalysisOptions.Text = "Analysis options";
			this.tpAnalysisOptions.UseVisualStyleBackColor = true;
			//
			// analysisReportSettingsControl
			//
			this.analysisReportSettingsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.analysisReportSettingsControl.Location = new Point(3, 240);
			this.analysisReportSettingsControl.Name = "analysisReportSettingsControl";
			this.analysisReportSettingsControl.Size = new Size(583, 257);
			this.analysisReportSettingsControl.TabIndex = 0;
			//
			// gbMtLookup
			//
			this.gbMtLookup.Controls.Add(this.rbMtAny);
			this.gbMtLookup.Controls.Add(this.rbMtGood);
			this.gbMtLookup.Controls.Add(this.rbMtExactContext);
			this.gbMtLookup.Controls.Add(this.rbMtExact);
			this.gbMtLookup.Controls.Add(this.chxOnlyUnambiguousMtMatches);
			this.gbMtLookup.Controls.Add(this.lblMtCorpora);
			this.gbMtLookup.Controls.Add(this.chxWorkingTm);
			this.gbMtLookup.Controls.Add(this.chxMasterTm);
			this.gbMtLookup.Controls.Add(this.chxReferenceTms);
			this.gbMtLookup.Controls.Add(this.chxLiveDocsCorpora);
			this.gbMtLookup.Location = new Point(9, 3);
			this.gbMtLookup.Name = "gbMtLookup";
			this.gbMtLookup.Size = new Size(571, 230);
			this.gbMtLookup.TabIndex = 1;
			this.gbMtLookup.TabStop = false;
			this.gbMtLookup.Text = "Lookup";
			this.gbMtLookup.Visible = false;
			//
			// rbMtAny
			//
			this.rbMtAny.AutoSize = true;
			this.rbMtAny.Location = new Point(30, 82);
			this.rbMtAny.Name = "rbMtAny";
			this.rbMtAny.Size = new Size(141, 17);
			this.rbMtAny.TabIndex = 4;
			this.rbMtAny.TabStop = true;
			this.rbMtAny.Text = "Any TM or corpus match";
			this.rbMtAny.UseVisualStyleBackColor = true;
			//
			// rbMtGood
			//
			this.rbMtGood.AutoSize = true;
			this.rbMtGood.Location = new Point(30, 62);
			this.rbMtGood.Name = "rbMtGood";
			this.rbMtGood.Size = new Size(149, 17);
			this.rbMtGood.TabIndex = 3;
			this.rbMtGood.TabStop = true;
			this.rbMtGood.Text = "Good TM or corpus match";
			this.rbMtGood.UseVisualStyleBackColor = true;
			//
			// rbMtExactContext
			//
			this.rbMtExactContext.AutoSize = true;
			this.rbMtExactContext.Location = new Point(30, 22);
			this.rbMtExactContext.Name = "rbMtExactContext";
			this.rbMtExactContext.Size = new Size(210, 17);
			this.rbMtExactContext.TabIndex = 2;
			this.rbMtExactContext.TabStop = true;
			this.rbMtExactContext.Text = "Exact TM or corpus match with context";
			this.rbMtExactContext.UseVisualStyleBackColor = true;
			//
			// rbMtExact
			//
			this.rbMtExact.AutoSize = true;
			this.rbMtExact.Location = new Point(30, 42);
			this.rbMtExact.Name = "rbMtExact";
			this.rbMtExact.Size = new Size(150, 17);
			this.rbMtExact.TabIndex = 1;
			this.rbMtExact.TabStop = true;
			this.rbMtExact.Text = "Exact TM or corpus match";
			this.rbMtExact.UseVisualStyleBackColor = true;
			//
			// chxOnlyUnambiguousMtMatches
			//
			this.chxOnlyUnambiguousMtMatches.AutoSize = true;
			this.chxOnlyUnambiguousMtMatches.Location = new Point(30, 102);
			this.chxOnlyUnambiguousMtMatches.Name = "chxOnlyUnambiguousMtMatches";
			this.chxOnlyUnambiguousMtMatches.Size = new Size(222, 17);
			this.chxOnlyUnambiguousMtMatches.TabIndex = 5;
			this.chxOnlyUnambiguousMtMatches.Text = "Only unambiguous TM or corpus matches";
			this.chxOnlyUnambiguousMtMatches.UseVisualStyleBackColor = true;
			//
			// lblMtCorpora
			//
			this.lblMtCorpora.AutoSize = true;
			this.lblMtCorpora.Location = new Point(30, 130);
			this.lblMtCorpora.Name = "lblMtCorpora";
			this.lblMtCorpora.Size = new Size(172, 13);
			this.lblMtCorpora.TabIndex = 6;
			this.lblMtCorpora.Text = "Select TMs and LiveDocs corpora:";
			//
			// chxWorkingTm
			//
			this.chxWorkingTm.AutoSize = true;
			this.chxWorkingTm.Location = new Point(45, 150);
			this.chxWorkingTm.Name = "chxWorkingTm";
			this.chxWorkingTm.Size = new Size(85, 17);
			this.chxWorkingTm.TabIndex = 7;
			this.chxWorkingTm.Text = "Working TM";
			this.chxWorkingTm.UseVisualStyleBackColor = true;
			//
			// chxMasterTm
			//
			this.chxMasterTm.AutoSize = true;
			this.chxMasterTm.Location = new Point(45, 170);
			this.chxMasterTm.Name = "chxMasterTm";
			this.chxMasterTm.Size = new Size(77, 17);
			this.chxMasterTm.TabIndex = 8;
			this.chxMasterTm.Text = "Master TM";
			this.chxMasterTm.UseVisualStyleBackColor = true;
			//
			// chxReferenceTms
			//
			this.chxReferenceTms.AutoSize = true;
			this.chxReferenceTms.Location = new Point(45, 190);
			this.chxReferenceTms.Name = "chxReferenceTms";
			this.chxReferenceTms.Size = new Size(100, 17);
			this.chxReferenceTms.TabIndex = 9;
			this.chxReferenceTms.Text = "Reference TMs";
			this.chxReferenceTms.UseVisualStyleBackColor = true;
			//
			// chxLiveDocsCorpora
			//
			this.chxLiveDocsCorpora.AutoSize = true;
			this.chxLiveDocsCorpora.Location = new Point(45, 210);
			this.chxLiveDocsCorpora.Name = "chxLiveDocsCorpora";
			this.chxLiveDocsCorpora.Size = new Size(110, 17);
			this.chxLiveDocsCorpora.TabIndex = 10;
			this.chxLiveDocsCorpora.Text = "LiveDocs corpora";
			this.chxLiveDocsCorpora.UseVisualStyleBackColor = true;
			//
			// tpExport
			//
			this.tpExport.Controls.Add(this.rbCharacters);
			this.tpExport.Controls.Add(this.rbWords);
			this.tpExport.Controls.Add(this.rbSegments);
			this.tpExport.Controls.Add(this.lblProgressBase);
			this.tpExport.Controls.Add(this.gbExportPathRules);
			this.tpExport.Controls.Add(this.chxSeparateFile);
			this.tpExport.Controls.Add(this.chxExport);
			this.tpExport.Location = new Point(4, 22);
			this.tpExport.Name = "tpExport";
			this.tpExport.Padding = new Padding(3);
			this.tpExport.Size = new Size(592, 501);
			this.tpExport.TabIndex = 1;
			this.tpExport.Text = "Export analysis to file on server";
			this.tpExport.UseVisualStyleBackColor = true;
			//
			// rbCharacters
			//
			this.rbCharacters.AutoSize = true;
			this.rbCharacters.Location = new Point(321, 72);
			this.rbCharacters.Name = "rbCharacters";
			this.rbCharacters.Size = new Size(76, 17);
			this.rbCharacters.TabIndex = 8;
			this.rbCharacters.TabStop = true;
			this.rbCharacters.Text = "Characters";
			this.rbCharacters.UseVisualStyleBackColor = true;
			//
			// rbWords
			//
			this.rbWords.AutoSize = true;
			this.rbWords.Location = new Point(168, 72);
			this.rbWords.Name = "rbWords";
			this.rbWords.Size = new Size(56, 17);
			this.rbWords.TabIndex = 7;
			this.rbWords.TabStop = true;
			this.rbWords.Text = "Words";
			this.rbWords.UseVisualStyleBackColor = true;
			//
			// rbSegments
			//
			this.rbSegments.AutoSize = true;
			this.rbSegments.Location = new Point(10, 72);
			this.rbSegments.Name = "rbSegments";
			this.rbSegments.Size = new Size(72, 17);
			this.rbSegments.TabIndex = 6;
			this.rbSegments.TabStop = true;
			this.rbSegments.Text = "Segments";
			this.rbSegments.UseVisualStyleBackColor = true;
			//
			// lblProgressBase
			//
			this.lblProgressBase.AutoSize = true;
			this.lblProgressBase.Location = new Point(4, 56);
			this.lblProgressBase.Name = "lblProgressBase";
			this.lblProgressBase.Size = new Size(105, 13);
			this.lblProgressBase.TabIndex = 5;
			this.lblProgressBase.Text = "Base calculations on";
			//
			// gbExportPathRules
			//
			this.gbExportPathRules.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
			this.gbExportPathRules.Controls.Add(this.rbHtml);
			this.gbExportPathRules.Controls.Add(this.rbCsv);
			this.gbExportPathRules.Location = new Point(7, 95);
			this.gbExportPathRules.MinimumSize = new Size(577, 300);
			this.gbExportPathRules.Name = "gbExportPathRules";
			this.gbExportPathRules.Size = new Size(577, 300);
			this.gbExportPathRules.TabIndex = 4;
			this.gbExportPathRules.TabStop = false;
			this.gbExportPathRules.Text = "Export path rules";
			//
			// phcExportPathRule
			//
			this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
			this.phcExportPathRule.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.phcExportPathRule.Location = new Point(7, 20);
			this.phcExportPathRule.Name = "phcExportPathRule";
			this.phcExportPathRule.Postfix = ".csv";
			this.phcExportPathRule.Size = new Size(563, 251);
			this.phcExportPathRule.TabIndex = 4;
			//
			// rbHtml
			//
			this.rbHtml.Anchor = AnchorStyles.Bottom;
			this.rbHtml.AutoSize = true;
			this.rbHtml.Location = new Point(288, 277);
			this.rbHtml.Name = "rbHtml";
			this.rbHtml.Size = new Size(102, 17);
			this.rbHtml.TabIndex = 3;
			this.rbHtml.TabStop = true;
			this.rbHtml.Text = "Export as HTML";
			this.rbHtml.UseVisualStyleBackColor = true;
			this.rbHtml.CheckedChanged += new EventHandler(this.rbHtml_CheckedChanged);
			//
			// rbCsv
			//
			this.rbCsv.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.rbCsv.AutoSize = true;
			this.rbCsv.Checked = true;
			this.rbCsv.Location = new Point(7, 277);
			this.rbCsv.Name = "rbCsv";
			this.rbCsv.Size = new Size(93, 17);
			this.rbCsv.TabIndex = 2;
			this.rbCsv.TabStop = true;
			this.rbCsv.Text = "Export as CSV";
			this.rbCsv.UseVisualStyleBackColor = true;
			this.rbCsv.CheckedChanged += new EventHandler(this.rbCsv_CheckedChanged);
			//
			// chxSeparateFile
			//
			this.chxSeparateFile.AutoSize = true;
			this.chxSeparateFile.Location = new Point(7, 31);
			this.chxSeparateFile.Name = "chxSeparateFile";
			this.chxSeparateFile.Size = new Size(245, 17);
			this.chxSeparateFile.TabIndex = 1;
			this.chxSeparateFile.Text = "Create a separate file for each target language";
			this.chxSeparateFile.UseVisualStyleBackColor = true;
			this.chxSeparateFile.CheckedChanged += new EventHandler(this.chxSeparateFile_CheckedChanged);
			//
			// chxExport
			//
			this.chxExport.AutoSize = true;
			this.chxExport.Location = new Point(7, 7);
			this.chxExport.Name = "chxExport";
			this.chxExport.Size = new Size(154, 17);
			this.chxExport.TabIndex = 0;
			this.chxExport.Text = "Export analysis report to file";
			this.chxExport.UseVisualStyleBackColor = true;
			this.chxExport.CheckedChanged += new EventHandler(this.chxExport_CheckedChanged);
			//
			// btnHelp
			//
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Location = new Point(537, 545);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(75, 23);
			this.btnHelp.TabIndex = 1;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(456, 545);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			// btnOk
			//
			this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(375, 545);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			//
			// ServerAnalysisReportSettingsForm
			//
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(624, 580);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.tcMain);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ServerAnalysisReportSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Automated analysis report settings";
			this.FormClosing += new FormClosingEventHandler(this.ServerAnalysisReportSettingsForm_FormClosing);
			this.FormClosed += new FormClosedEventHandler(this.ServerAnalysisReportSettingsForm_FormClosed);
			this.tcMain.ResumeLayout(false);
			this.tpAnalysisOptions.ResumeLayout(false);
			this.gbMtLookup.ResumeLayout(false);
			this.gbMtLookup.PerformLayout();
			this.tpExport.ResumeLayout(false);
			this.tpExport.PerformLayout();
			this.gbExportPathRules.ResumeLayout(false);
			this.gbExportPathRules.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
