/*
 * Shows a settings dialog for exporting LQA statistics. The constructor copies a
 * ServerLQAStatisticsExportSettings object into radio-button groups and a placeholder-based export
 * path editor. It fills a placeholder resolver from the project template's metadata so the path
 * editor can offer those values. When the dialog closes with OK, OnClosing writes the choices back
 * to the same settings object; on Cancel it is left untouched. Switching between HTML and CSV
 * enables or disables the separator choice and changes the path's file extension.
 */
using RentaZo.Common;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs
{
	public class AutomatedServerLQAStatisticsExportSettingsForm : Form
	{
		/// <summary>
		/// Target of the write-back in OnClosing; it stays null when the constructor returns early
		/// at design time.
		/// </summary>
		private readonly ServerLQAStatisticsExportSettings settings;

		/// <summary>
		/// Holds the project metadata values given to the path editor as placeholder descriptors.
		/// </summary>
		private readonly PlaceholderResolver placeholderResolver;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;


		private Button btnOK;

		private Button btnCancel;

		private Button btnHelp;

		private TableLayoutPanel tlpExportSettings;

		private GroupBox gbGroupMode;

		private TableLayoutPanel tlpGroupMode;

		private RadioButton rbFullDetails;

		private RadioButton rbSeverities;

		private RadioButton rbCategories;

		private GroupBox gbWordCountMode;

		private TableLayoutPanel tlpWordCountMode;

		private RadioButton rbTrados;

		private RadioButton rbRentaZo;

		private GroupBox gbReportFormat;

		private TableLayoutPanel tlpReportFormat;

		private RadioButton rbCSV;

		private RadioButton rbHtml;

		private GroupBox gbCSVSeparator;

		private TableLayoutPanel tlpCSVSeparator;

		private RadioButton rbTab;

		private RadioButton rbComma;

		private RadioButton rbSemicolon;

		private GroupBox gbExportPathRules;

		private TwoColumnPlaceholderControl phcExportPathRule;

		public AutomatedServerLQAStatisticsExportSettingsForm(ServerLQAStatisticsExportSettings settings, ProjectTemplateData projectTemplate)
		{
			InitializeComponent();
			// At design time the constructor stops here, so settings and placeholders are never
			// set up.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.settings = settings;
			// Each group checks only the button that matches the stored value. If a value matches
			// none (for example a separator other than ';', ',' or tab), no button is checked, and
			// on OK the final else branches store FullDetails, Trados, CSV or tab.
			rbCategories.Checked = settings.GroupMode == ServerLQAStatisticsExportSettings.GroupModes.Categories;
			rbSeverities.Checked = settings.GroupMode == ServerLQAStatisticsExportSettings.GroupModes.Severities;
			rbFullDetails.Checked = settings.GroupMode == ServerLQAStatisticsExportSettings.GroupModes.FullDetails;
			rbRentaZo.Checked = settings.WordCountMode == RentaZo.CoreStructures.WordCountModes.RentaZo;
			rbTrados.Checked = settings.WordCountMode == RentaZo.CoreStructures.WordCountModes.Trados;
			// The CheckedChanged handlers are already wired by InitializeComponent, so checking
			// HTML or CSV here also sets the initial separator state and path extension.
			rbHtml.Checked = settings.ExportMode == ServerLQAStatisticsExportSettings.ExportModes.Html;
			rbCSV.Checked = settings.ExportMode == ServerLQAStatisticsExportSettings.ExportModes.CSV;
			rbSemicolon.Checked = settings.CSVSeparator == ';';
			rbComma.Checked = settings.CSVSeparator == ',';
			rbTab.Checked = settings.CSVSeparator == '\t';
			placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
			// Only non-empty metadata values are registered, so empty fields add no placeholder
			// value.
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
				// Runs after ID, client, domain and subject are registered, so the resolver
				// already holds those values when the naming rule is expanded.
				placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectNaming, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
			}
			IEnumerable<PlaceholderDescriptor> placeholderDescriptors = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.ProjectID,
				ProjectTemplatePlaceholderType.Client,
				ProjectTemplatePlaceholderType.Domain,
				ProjectTemplatePlaceholderType.Subject,
				ProjectTemplatePlaceholderType.ProjectNaming,
				ProjectTemplatePlaceholderType.TargetLanguages,
				ProjectTemplatePlaceholderType.TargetLanguagesWithShortName,
				ProjectTemplatePlaceholderType.ProjectName,
				ProjectTemplatePlaceholderType.ProjectDirectory,
				ProjectTemplatePlaceholderType.ProjectExportDirectory,
				ProjectTemplatePlaceholderType.ProjectExportDirectoryNetworkStyle,
				ProjectTemplatePlaceholderType.ProjectExportDirectoryWindowsStyle,
				ProjectTemplatePlaceholderType.CreationDate,
				ProjectTemplatePlaceholderType.CreationTime,
				ProjectTemplatePlaceholderType.User
			}, placeholderResolver);
			// The editor starts from the stored path rule, and its NamingRule is read back on OK.
			phcExportPathRule.Initialize(settings.ExportPathRule, placeholderDescriptors);
			phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// OK is set by btnOK's DialogResult and by pressing Enter through AcceptButton. Cancel
			// or closing the window skips the write-back.
			if (base.DialogResult == DialogResult.OK)
			{
				// The final else in each chain is the fallback whenever the buttons before it are
				// unchecked.
				if (rbCategories.Checked)
				{
					settings.GroupMode = ServerLQAStatisticsExportSettings.GroupModes.Categories;
				}
				else if (rbSeverities.Checked)
				{
					settings.GroupMode = ServerLQAStatisticsExportSettings.GroupModes.Severities;
				}
				else
				{
					settings.GroupMode = ServerLQAStatisticsExportSettings.GroupModes.FullDetails;
				}
				if (rbRentaZo.Checked)
				{
					settings.WordCountMode = RentaZo.CoreStructures.WordCountModes.RentaZo;
				}
				else
				{
					settings.WordCountMode = RentaZo.CoreStructures.WordCountModes.Trados;
				}
				if (rbHtml.Checked)
				{
					settings.ExportMode = ServerLQAStatisticsExportSettings.ExportModes.Html;
				}
				else
				{
					settings.ExportMode = ServerLQAStatisticsExportSettings.ExportModes.CSV;
				}
				if (rbSemicolon.Checked)
				{
					settings.CSVSeparator = ';';
				}
				else if (rbComma.Checked)
				{
					settings.CSVSeparator = ',';
				}
				else
				{
					settings.CSVSeparator = '\t';
				}
				settings.ExportPathRule = phcExportPathRule.NamingRule;
			}
		}

		/// <summary>
		/// Wired to both rbHtml and rbCSV, so it runs for the button being checked and the one
		/// being unchecked. Both calls read the current state and set the same values.
		/// </summary>
		private void rbExportMode_CheckedChanged(object sender, EventArgs e)
		{
			// The separator applies only to CSV output, so its group is disabled for HTML.
			gbCSVSeparator.Enabled = rbCSV.Checked;
			phcExportPathRule.Postfix = (rbHtml.Checked ? ".html" : ".csv");
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Export-LQA-statistics-on-serve.html");
		}

		/// <summary>
		/// Makes F1 behave like the Help button; the handler ignores its arguments, so passing
		/// nulls is fine.
		/// </summary>
		private void AutomatedServerLQAStatisticsExportSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			btnHelp_Click(null, null);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout as an outer table. Row 0 holds the 2x2 option grid, row 1 holds the
		/// path rule editor, which takes the spare height, and row 2 holds OK, Cancel and Help.
		/// Enter maps to OK and Esc maps to Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			gbExportPathRules = new System.Windows.Forms.GroupBox();
			phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			btnHelp = new System.Windows.Forms.Button();
			tlpExportSettings = new System.Windows.Forms.TableLayoutPanel();
			gbCSVSeparator = new System.Windows.Forms.GroupBox();
			tlpCSVSeparator = new System.Windows.Forms.TableLayoutPanel();
			rbTab = new System.Windows.Forms.RadioButton();
			rbComma = new System.Windows.Forms.RadioButton();
			rbSemicolon = new System.Windows.Forms.RadioButton();
			gbGroupMode = new System.Windows.Forms.GroupBox();
			tlpGroupMode = new System.Windows.Forms.TableLayoutPanel();
			rbFullDetails = new System.Windows.Forms.RadioButton();
			rbSeverities = new System.Windows.Forms.RadioButton();
			rbCategories = new System.Windows.Forms.RadioButton();
			gbWordCountMode = new System.Windows.Forms.GroupBox();
			tlpWordCountMode = new System.Windows.Forms.TableLayoutPanel();
			rbTrados = new System.Windows.Forms.RadioButton();
			rbRentaZo = new System.Windows.Forms.RadioButton();
			gbReportFormat = new System.Windows.Forms.GroupBox();
			tlpReportFormat = new System.Windows.Forms.TableLayoutPanel();
			rbCSV = new System.Windows.Forms.RadioButton();
			rbHtml = new System.Windows.Forms.RadioButton();
			tableLayoutPanel.SuspendLayout();
			gbExportPathRules.SuspendLayout();
			tlpExportSettings.SuspendLayout();
			gbCSVSeparator.SuspendLayout();
			tlpCSVSeparator.SuspendLayout();
			gbGroupMode.SuspendLayout();
			tlpGroupMode.SuspendLayout();
			gbWordCountMode.SuspendLayout();
			tlpWordCountMode.SuspendLayout();
			gbReportFormat.SuspendLayout();
			tlpReportFormat.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel.ColumnCount = 4;
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tableLayoutPanel.Controls.Add(gbExportPathRules, 0, 1);
			tableLayoutPanel.Controls.Add(btnOK, 1, 2);
			tableLayoutPanel.Controls.Add(btnCancel, 2, 2);
			tableLayoutPanel.Controls.Add(btnHelp, 3, 2);
			tableLayoutPanel.Controls.Add(tlpExportSettings, 0, 0);
			tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 3;
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			tableLayoutPanel.Size = new System.Drawing.Size(529, 442);
			tableLayoutPanel.TabIndex = 0;
			tableLayoutPanel.SetColumnSpan(gbExportPathRules, 4);
			gbExportPathRules.Controls.Add(phcExportPathRule);
			gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
			gbExportPathRules.Location = new System.Drawing.Point(3, 191);
			gbExportPathRules.Name = "gbExportPathRules";
			gbExportPathRules.Size = new System.Drawing.Size(523, 219);
			gbExportPathRules.TabIndex = 1;
			gbExportPathRules.TabStop = false;
			gbExportPathRules.Text = "Export path rules";
			phcExportPathRule.AllowDirectorySeparatorCharacter = true;
			phcExportPathRule.Dock = System.Windows.Forms.DockStyle.Fill;
			phcExportPathRule.Location = new System.Drawing.Point(3, 16);
			phcExportPathRule.MinimumSize = new System.Drawing.Size(500, 180);
			phcExportPathRule.Name = "phcExportPathRule";
			phcExportPathRule.Size = new System.Drawing.Size(517, 200);
			phcExportPathRule.TabIndex = 0;
			btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(289, 416);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 2;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(370, 416);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnHelp.Location = new System.Drawing.Point(451, 416);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new System.Drawing.Size(75, 23);
			btnHelp.TabIndex = 4;
			btnHelp.Text = "&Help";
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += new System.EventHandler(btnHelp_Click);
			tlpExportSettings.AutoSize = true;
			tlpExportSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpExportSettings.ColumnCount = 2;
			tableLayoutPanel.SetColumnSpan(tlpExportSettings, 4);
			tlpExportSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			tlpExportSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			tlpExportSettings.Controls.Add(gbCSVSeparator, 1, 1);
			tlpExportSettings.Controls.Add(gbGroupMode, 0, 0);
			tlpExportSettings.Controls.Add(gbWordCountMode, 1, 0);
			tlpExportSettings.Controls.Add(gbReportFormat, 0, 1);
			tlpExportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpExportSettings.Location = new System.Drawing.Point(0, 0);
			tlpExportSettings.Margin = new System.Windows.Forms.Padding(0);
			tlpExportSettings.Name = "tlpExportSettings";
			tlpExportSettings.RowCount = 2;
			tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpExportSettings.Size = new System.Drawing.Size(529, 188);
			tlpExportSettings.TabIndex = 0;
			gbCSVSeparator.AutoSize = true;
			gbCSVSeparator.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			gbCSVSeparator.Controls.Add(tlpCSVSeparator);
			gbCSVSeparator.Dock = System.Windows.Forms.DockStyle.Fill;
			gbCSVSeparator.Location = new System.Drawing.Point(267, 97);
			gbCSVSeparator.Name = "gbCSVSeparator";
			gbCSVSeparator.Size = new System.Drawing.Size(259, 88);
			gbCSVSeparator.TabIndex = 3;
			gbCSVSeparator.TabStop = false;
			gbCSVSeparator.Text = "CSV separator";
			tlpCSVSeparator.AutoSize = true;
			tlpCSVSeparator.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpCSVSeparator.ColumnCount = 1;
			tlpCSVSeparator.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpCSVSeparator.Controls.Add(rbTab, 0, 2);
			tlpCSVSeparator.Controls.Add(rbComma, 0, 1);
			tlpCSVSeparator.Controls.Add(rbSemicolon, 0, 0);
			tlpCSVSeparator.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpCSVSeparator.Location = new System.Drawing.Point(3, 16);
			tlpCSVSeparator.Name = "tlpCSVSeparator";
			tlpCSVSeparator.RowCount = 3;
			tlpCSVSeparator.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpCSVSeparator.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpCSVSeparator.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpCSVSeparator.Size = new System.Drawing.Size(253, 69);
			tlpCSVSeparator.TabIndex = 0;
			rbTab.AutoSize = true;
			rbTab.Location = new System.Drawing.Point(3, 49);
			rbTab.Name = "rbTab";
			rbTab.Size = new System.Drawing.Size(44, 17);
			rbTab.TabIndex = 2;
			rbTab.TabStop = true;
			rbTab.Text = "Tab";
			rbTab.UseVisualStyleBackColor = true;
			rbComma.AutoSize = true;
			rbComma.Location = new System.Drawing.Point(3, 26);
			rbComma.Name = "rbComma";
			rbComma.Size = new System.Drawing.Size(60, 17);
			rbComma.TabIndex = 1;
			rbComma.TabStop = true;
			rbComma.Text = "Comma";
			rbComma.UseVisualStyleBackColor = true;
			rbSemicolon.AutoSize = true;
			rbSemicolon.Location = new System.Drawing.Point(3, 3);
			rbSemicolon.Name = "rbSemicolon";
			rbSemicolon.Size = new System.Drawing.Size(74, 17);
			rbSemicolon.TabIndex = 0;
			rbSemicolon.TabStop = true;
			rbSemicolon.Text = "Semicolon";
			rbSemicolon.UseVisualStyleBackColor = true;
			gbGroupMode.AutoSize = true;
			gbGroupMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			gbGroupMode.Controls.Add(tlpGroupMode);
			gbGroupMode.Dock = System.Windows.Forms.DockStyle.Fill;
			gbGroupMode.Location = new System.Drawing.Point(3, 3);
			gbGroupMode.Name = "gbGroupMode";
			gbGroupMode.Size = new System.Drawing.Size(258, 88);
			gbGroupMode.TabIndex = 0;
			gbGroupMode.TabStop = false;
			gbGroupMode.Text = "Group errors by";
			tlpGroupMode.AutoSize = true;
			tlpGroupMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpGroupMode.ColumnCount = 1;
			tlpGroupMode.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpGroupMode.Controls.Add(rbFullDetails, 0, 2);
			tlpGroupMode.Controls.Add(rbSeverities, 0, 1);
			tlpGroupMode.Controls.Add(rbCategories, 0, 0);
			tlpGroupMode.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpGroupMode.Location = new System.Drawing.Point(3, 16);
			tlpGroupMode.Name = "tlpGroupMode";
			tlpGroupMode.RowCount = 3;
			tlpGroupMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpGroupMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpGroupMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpGroupMode.Size = new System.Drawing.Size(252, 69);
			tlpGroupMode.TabIndex = 0;
			rbFullDetails.AutoSize = true;
			rbFullDetails.Location = new System.Drawing.Point(3, 49);
			rbFullDetails.Name = "rbFullDetails";
			rbFullDetails.Size = new System.Drawing.Size(101, 17);
			rbFullDetails.TabIndex = 2;
			rbFullDetails.TabStop = true;
			rbFullDetails.Text = "Show full details";
			rbFullDetails.UseVisualStyleBackColor = true;
			rbSeverities.AutoSize = true;
			rbSeverities.Location = new System.Drawing.Point(3, 26);
			rbSeverities.Name = "rbSeverities";
			rbSeverities.Size = new System.Drawing.Size(71, 17);
			rbSeverities.TabIndex = 1;
			rbSeverities.TabStop = true;
			rbSeverities.Text = "Severities";
			rbSeverities.UseVisualStyleBackColor = true;
			rbCategories.AutoSize = true;
			rbCategories.Location = new System.Drawing.Point(3, 3);
			rbCategories.Name = "rbCategories";
			rbCategories.Size = new System.Drawing.Size(75, 17);
			rbCategories.TabIndex = 0;
			rbCategories.TabStop = true;
			rbCategories.Text = "Categories";
			rbCategories.UseVisualStyleBackColor = true;
			gbWordCountMode.AutoSize = true;
			gbWordCountMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            gbWordCountMode.Controls.Add(tlpWordCountMode);
			gbWordCountMode.Dock = System.Windows.Forms.DockStyle.Fill;
			gbWordCountMode.Location = new System.Drawing.Point(267, 3);
			gbWordCountMode.Name = "gbWordCountMode";
			gbWordCountMode.Size = new System.Drawing.Size(259, 88);
			gbWordCountMode.TabIndex = 1;
			gbWordCountMode.TabStop = false;
			gbWordCountMode.Text = "Word counts";
			tlpWordCountMode.AutoSize = true;
			tlpWordCountMode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpWordCountMode.ColumnCount = 1;
			tlpWordCountMode.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpWordCountMode.Controls.Add(rbTrados, 0, 1);
			tlpWordCountMode.Controls.Add(rbRentaZo, 0, 0);
			tlpWordCountMode.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpWordCountMode.Location = new System.Drawing.Point(3, 16);
			tlpWordCountMode.Name = "tlpWordCountMode";
			tlpWordCountMode.RowCount = 2;
			tlpWordCountMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpWordCountMode.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpWordCountMode.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			tlpWordCountMode.Size = new System.Drawing.Size(253, 69);
			tlpWordCountMode.TabIndex = 0;
			rbTrados.AutoSize = true;
			rbTrados.Location = new System.Drawing.Point(3, 26);
			rbTrados.Name = "rbTrados";
			rbTrados.Size = new System.Drawing.Size(116, 17);
			rbTrados.TabIndex = 1;
			rbTrados.TabStop = true;
			rbTrados.Text = "TRADOS 2007-like";
			rbTrados.UseVisualStyleBackColor = true;
			rbRentaZo.AutoSize = true;
			rbRentaZo.Location = new System.Drawing.Point(3, 3);
			rbRentaZo.Name = "rbRentaZo";
			rbRentaZo.Size = new System.Drawing.Size(61, 17);
			rbRentaZo.TabIndex = 0;
			rbRentaZo.TabStop = true;
			rbRentaZo.Text = "rentaZo";
			rbRentaZo.UseVisualStyleBackColor = true;
			gbReportFormat.AutoSize = true;
			gbReportFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            gbReportFormat.Controls.Add(tlpReportFormat);
			gbReportFormat.Dock = System.Windows.Forms.DockStyle.Fill;
			gbReportFormat.Location = new System.Drawing.Point(3, 97);
			gbReportFormat.Name = "gbReportFormat";
			gbReportFormat.Size = new System.Drawing.Size(258, 88);
			gbReportFormat.TabIndex = 2;
			gbReportFormat.TabStop = false;
			gbReportFormat.Text = "Report format";
			tlpReportFormat.AutoSize = true;
			tlpReportFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpReportFormat.ColumnCount = 1;
			tlpReportFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpReportFormat.Controls.Add(rbCSV, 0, 1);
			tlpReportFormat.Controls.Add(rbHtml, 0, 0);
			tlpReportFormat.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpReportFormat.Location = new System.Drawing.Point(3, 16);
			tlpReportFormat.Name = "tlpReportFormat";
			tlpReportFormat.RowCount = 2;
			tlpReportFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpReportFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpReportFormat.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			tlpReportFormat.Size = new System.Drawing.Size(252, 69);
			tlpReportFormat.TabIndex = 0;
			rbCSV.AutoSize = true;
			rbCSV.Location = new System.Drawing.Point(3, 26);
			rbCSV.Name = "rbCSV";
			rbCSV.Size = new System.Drawing.Size(46, 17);
			rbCSV.TabIndex = 1;
			rbCSV.TabStop = true;
			rbCSV.Text = "CSV";
			rbCSV.UseVisualStyleBackColor = true;
			rbCSV.CheckedChanged += new EventHandler(rbExportMode_CheckedChanged);
			rbHtml.AutoSize = true;
			rbHtml.Location = new System.Drawing.Point(3, 3);
			rbHtml.Name = "rbHtml";
			rbHtml.Size = new System.Drawing.Size(55, 17);
			rbHtml.TabIndex = 0;
			rbHtml.TabStop = true;
			rbHtml.Text = "HTML";
			rbHtml.UseVisualStyleBackColor = true;
			rbHtml.CheckedChanged += new EventHandler(rbExportMode_CheckedChanged);
			base.AcceptButton = btnOK;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = btnCancel;
			base.ClientSize = new System.Drawing.Size(529, 442);
			Controls.Add(tableLayoutPanel);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.MinimumSize = new System.Drawing.Size(545, 480);
			base.Name = "AutomatedServerLQAStatisticsExportSettingsForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			Text = "Export LQA statistics - settings";
			base.HelpRequested += new System.Windows.Forms.HelpEventHandler(AutomatedServerLQAStatisticsExportSettingsForm_HelpRequested);
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			gbExportPathRules.ResumeLayout(false);
			tlpExportSettings.ResumeLayout(false);
			tlpExportSettings.PerformLayout();
			gbCSVSeparator.ResumeLayout(false);
			gbCSVSeparator.PerformLayout();
			tlpCSVSeparator.ResumeLayout(false);
			tlpCSVSeparator.PerformLayout();
			gbGroupMode.ResumeLayout(false);
			gbGroupMode.PerformLayout();
			tlpGroupMode.ResumeLayout(false);
			tlpGroupMode.PerformLayout();
			gbWordCountMode.ResumeLayout(false);
			gbWordCountMode.PerformLayout();
			tlpWordCountMode.ResumeLayout(false);
			tlpWordCountMode.PerformLayout();
			gbReportFormat.ResumeLayout(false);
			gbReportFormat.PerformLayout();
			tlpReportFormat.ResumeLayout(false);
			tlpReportFormat.PerformLayout();
			ResumeLayout(false);
		}
	}
}
