/*
 * A dialog edits a ServerLQAErrorListExportSettings object in place, covering three choices: one
 * combined report or one file per document, Excel or HTML output, and the export path rule. The
 * constructor loads the project template's metadata into a placeholder resolver and then copies
 * the stored settings into the controls. Whenever the report-grouping choice changes,
 * initializeServerPlaceholders rebuilds the list of placeholders the path rule may use. The OK
 * button stays enabled only while the rule has no invalid placeholder. OnClosing writes the
 * choices back to the settings only when the dialog ends with OK.
 */
using System;
using Bridarix.Utils.GUI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;

using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
  public class AutomatedServerLQAErrorListExportSettingsForm : Form
  {
    /// <summary>
    /// The caller's settings object, modified directly by OnClosing, so Cancel leaves it as it was.
    /// </summary>
    private readonly ServerLQAErrorListExportSettings settings;
    /// <summary>
    /// Holds the project metadata values that initializeServerPlaceholders hands to the placeholder
    /// descriptors.
    /// </summary>
    private readonly PlaceholderResolver placeholderResolver;

    private IContainer components;

    private TableLayoutPanel tableLayoutPanel;
    private Button btnOK;
    private Button btnCancel;
    private Button btnHelp;
    private TableLayoutPanel tlpExportSettings;
    private GroupBox gbExportReport;
    private TableLayoutPanel tlpExportReport;
    private RadioButton rbSeparateFiles;
    private RadioButton rbAllReportsToOneFile;
    private GroupBox gbReportFormat;
    private TableLayoutPanel tlpReportFormat;
    private RadioButton rbHtml;
    private RadioButton rbExcel;
    private GroupBox gbExportPathRules;
    private TwoColumnPlaceholderControl phcExportPathRule;

    public AutomatedServerLQAErrorListExportSettingsForm(ServerLQAErrorListExportSettings settings, ProjectTemplateData projectTemplate)
    {
      InitializeComponent();

      // In the designer this returns before the fields are assigned, so settings and
      // placeholderResolver stay null there.
      if (DesignHelper.IsDesigning())
      {
        return;
      }

      ((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), this);

      this.settings = settings;

      placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);

      // Only non-empty metadata is registered, so an empty client or domain adds no value to the
      // resolver.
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
        // The naming rule is resolved with the values added above, so a rule that refers to the
        // project ID gets the real ID. This step must therefore stay after the other Add calls.
        placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
      }

      // At this point the one-file button still has its designer default (unchecked), so the first
      // list is the separate-files list. If the settings ask for one file, checking the button on
      // the next line raises CheckedChanged, which rebuilds the list around the rule already
      // loaded.
      initializeServerPlaceholders(settings.ExportPathRule);
      phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");

      rbAllReportsToOneFile.Checked = settings.AllReportsToOneFile;
      rbSeparateFiles.Checked = !settings.AllReportsToOneFile;

      // Checking either format button raises rbExportMode_CheckedChanged, which is the only place
      // the rule control's file extension is set.
      rbExcel.Checked = settings.ExportMode == ServerLQAErrorListExportSettings.ExportModes.Excel;
      rbHtml.Checked = settings.ExportMode == ServerLQAErrorListExportSettings.ExportModes.Html;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);

      // Closing by Cancel or the window's close box skips the write-back.
      if (DialogResult == DialogResult.OK)
      {
        settings.AllReportsToOneFile = rbAllReportsToOneFile.Checked;

        // Any state where Excel is not checked is saved as Html.
        if (rbExcel.Checked)
        {
          settings.ExportMode = ServerLQAErrorListExportSettings.ExportModes.Excel;
        }
        else
        {
          settings.ExportMode = ServerLQAErrorListExportSettings.ExportModes.Html;
        }

        settings.ExportPathRule = phcExportPathRule.NamingRule;
      }
    }

    /// <summary>
    /// Runs on both checking and unchecking. It passes the rule as it stands in the control, so the
    /// user's edits survive the rebuild of the placeholder list.
    /// </summary>
    private void rbAllReportsToOneFile_CheckedChanged(object sender, EventArgs e)
    {
      initializeServerPlaceholders(phcExportPathRule.NamingRule);
    }

    /// <summary>
    /// Wired to both format buttons, so a switch fires it twice, once for each button. Both calls
    /// read rbExcel, so they give the same extension.
    /// </summary>
    private void rbExportMode_CheckedChanged(object sender, EventArgs e)
    {
      phcExportPathRule.Postfix = rbExcel.Checked ? ".xlsx" : ".html";
    }

    private void phcExportPathRule_NamingRuleChanged(object sender, EventArgs e)
    {
      // Keeps OK disabled while the rule contains an invalid placeholder, so a bad rule can't be
      // accepted.
      btnOK.Enabled = !phcExportPathRule.ContainsInvalidPlaceholder;
    }

    /// <summary>
    /// Builds the allowed placeholders in display order. The document paths, document names and
    /// word counts are added only in separate-files mode. In one-file mode the project-level time
    /// and date stamps replace the per-document ones.
    /// </summary>
    private void initializeServerPlaceholders(string exportPathRule)
    {
      List<ProjectTemplatePlaceholderType> allowedPlaceholderTypes = new List<ProjectTemplatePlaceholderType>();

      if (!rbAllReportsToOneFile.Checked)
      {
        allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
        {
          ProjectTemplatePlaceholderType.TranslationDocumentSourcePath,
          ProjectTemplatePlaceholderType.TranslationDocumentTargetPath,
          ProjectTemplatePlaceholderType.TranslationDocumentSourceXlfPath,
          ProjectTemplatePlaceholderType.TranslationDocumentTargetXlfPath
        });
      }

      allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
      {
        ProjectTemplatePlaceholderType.ProjectID,
        ProjectTemplatePlaceholderType.Client,
        ProjectTemplatePlaceholderType.Domain,
        ProjectTemplatePlaceholderType.Subject,
        ProjectTemplatePlaceholderType.ProjectName });

      if (!rbAllReportsToOneFile.Checked)
      {
        allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
        {
          ProjectTemplatePlaceholderType.DocInProjectName,
          ProjectTemplatePlaceholderType.DocInProjectNameWithoutExtension
        });
      }
      allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
      {
        ProjectTemplatePlaceholderType.SourceLanguageLocaleName,
        ProjectTemplatePlaceholderType.TargetLanguageLocaleName
      });

      if (rbAllReportsToOneFile.Checked)
      {
        allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
        {
          ProjectTemplatePlaceholderType.ProjectTimeStamp,
          ProjectTemplatePlaceholderType.ProjectDateStamp
        });
      }
      else
      {
        allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
        {
          ProjectTemplatePlaceholderType.TimeStamp,
          ProjectTemplatePlaceholderType.DateStamp
        });
      }

      allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
      {
        ProjectTemplatePlaceholderType.AutoCalculatedNumber,
        ProjectTemplatePlaceholderType.AutoCalculatedDoubleDigitNumber,
        ProjectTemplatePlaceholderType.SymbolNumber,
        ProjectTemplatePlaceholderType.SymbolDoubleDigitNumber,
        ProjectTemplatePlaceholderType.SymbolPercentage,
        ProjectTemplatePlaceholderType.SymbolUnderscore
      });

      if (!rbAllReportsToOneFile.Checked)
      {
        allowedPlaceholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
        {
          ProjectTemplatePlaceholderType.WordCountSource,
          ProjectTemplatePlaceholderType.WordCountTranslated,
          ProjectTemplatePlaceholderType.WordCountRepetition
        });
      }

      phcExportPathRule.Initialize(exportPathRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(allowedPlaceholderTypes, placeholderResolver));
      // Re-evaluated here because the allowed list has just changed, which can make the current
      // rule valid or invalid.
      btnOK.Enabled = !phcExportPathRule.ContainsInvalidPlaceholder;
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      HelpHelper.ShowHelp("Export-LQA-errorlist-onserver.html");
    }

    private void AutomatedServerLQAErrorListExportSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      // Sends the form's help request (F1) to the same help page as the Help button.
      btnHelp_Click(null, null);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Besides the layout, this wires the radio buttons, the rule control and the help events to
    /// the handlers above. btnOK and btnCancel close the dialog through their DialogResult, which
    /// OnClosing reads.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.gbExportPathRules = new System.Windows.Forms.GroupBox();
      this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
      this.tlpExportSettings = new System.Windows.Forms.TableLayoutPanel();
      this.gbExportReport = new System.Windows.Forms.GroupBox();
      this.tlpExportReport = new System.Windows.Forms.TableLayoutPanel();
      this.rbSeparateFiles = new System.Windows.Forms.RadioButton();
      this.rbAllReportsToOneFile = new System.Windows.Forms.RadioButton();
      this.gbReportFormat = new System.Windows.Forms.GroupBox();
      this.tlpReportFormat = new System.Windows.Forms.TableLayoutPanel();
      this.rbHtml = new System.Windows.Forms.RadioButton();
      this.rbExcel = new System.Windows.Forms.RadioButton();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnHelp = new System.Windows.Forms.Button();
      this.tableLayoutPanel.SuspendLayout();
      this.gbExportPathRules.SuspendLayout();
      this.tlpExportSettings.SuspendLayout();
      this.gbExportReport.SuspendLayout();
      this.tlpExportReport.SuspendLayout();
      this.gbReportFormat.SuspendLayout();
      this.tlpReportFormat.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.ColumnCount = 4;
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.tlpExportSettings, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.btnOK, 1, 2);
      this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 2);
      this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 2);
      this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 3;
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel.Size = new System.Drawing.Size(574, 422);
      this.tableLayoutPanel.TabIndex = 0;
      // 
      // gbExportPathRules
      // 
      this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
      this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
      this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbExportPathRules.Location = new System.Drawing.Point(3, 74);
      this.gbExportPathRules.Name = "gbExportPathRules";
      this.gbExportPathRules.Size = new System.Drawing.Size(568, 316);
      this.gbExportPathRules.TabIndex = 1;
      this.gbExportPathRules.TabStop = false;
      this.gbExportPathRules.Text = "Export path rules";
      // 
      // phcExportPathRule
      // 
      this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
      this.phcExportPathRule.Dock = System.Windows.Forms.DockStyle.Fill;
      this.phcExportPathRule.Location = new System.Drawing.Point(3, 16);
      this.phcExportPathRule.MinimumSize = new System.Drawing.Size(500, 180);
      this.phcExportPathRule.Name = "phcExportPathRule";
      this.phcExportPathRule.Size = new System.Drawing.Size(562, 297);
      this.phcExportPathRule.TabIndex = 0;
      this.phcExportPathRule.NamingRuleChanged += new System.EventHandler(this.phcExportPathRule_NamingRuleChanged);
      // 
      // tlpExportSettings
      // 
      this.tlpExportSettings.AutoSize = true;
      this.tlpExportSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpExportSettings.ColumnCount = 2;
      this.tableLayoutPanel.SetColumnSpan(this.tlpExportSettings, 4);
      this.tlpExportSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tlpExportSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tlpExportSettings.Controls.Add(this.gbExportReport, 0, 0);
      this.tlpExportSettings.Controls.Add(this.gbReportFormat, 1, 0);
      this.tlpExportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpExportSettings.Location = new System.Drawing.Point(0, 0);
      this.tlpExportSettings.Margin = new System.Windows.Forms.Padding(0);
      this.tlpExportSettings.Name = "tlpExportSettings";
      this.tlpExportSettings.RowCount = 1;
      this.tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
      this.tlpExportSettings.Size = new System.Drawing.Size(574, 71);
      this.tlpExportSettings.TabIndex = 0;
      // 
      // gbExportReport
      // 
      this.gbExportReport.AutoSize = true;
      this.gbExportReport.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbExportReport.Controls.Add(this.tlpExportReport);
      this.gbExportReport.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbExportReport.Location = new System.Drawing.Point(3, 3);
      this.gbExportReport.Name = "gbExportReport";
      this.gbExportReport.Size = new System.Drawing.Size(281, 65);
      this.gbExportReport.TabIndex = 1;
      this.gbExportReport.TabStop = false;
      this.gbExportReport.Text = "Export report";
      // 
      // tlpExportReport
      // 
      this.tlpExportReport.AutoSize = true;
      this.tlpExportReport.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpExportReport.ColumnCount = 1;
      this.tlpExportReport.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpExportReport.Controls.Add(this.rbSeparateFiles, 0, 1);
      this.tlpExportReport.Controls.Add(this.rbAllReportsToOneFile, 0, 0);
      this.tlpExportReport.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpExportReport.Location = new System.Drawing.Point(3, 16);
      this.tlpExportReport.Name = "tlpExportReport";
      this.tlpExportReport.RowCount = 2;
      this.tlpExportReport.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpExportReport.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpExportReport.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tlpExportReport.Size = new System.Drawing.Size(275, 46);
      this.tlpExportReport.TabIndex = 0;
      // 
      // rbSeparateFiles
      // 
      this.rbSeparateFiles.AutoSize = true;
      this.rbSeparateFiles.Location = new System.Drawing.Point(3, 26);
      this.rbSeparateFiles.Name = "rbSeparateFiles";
      this.rbSeparateFiles.Size = new System.Drawing.Size(206, 17);
      this.rbSeparateFiles.TabIndex = 1;
      this.rbSeparateFiles.TabStop = true;
      this.rbSeparateFiles.Text = "Separate files for individual documents";
      this.rbSeparateFiles.UseVisualStyleBackColor = true;
      // 
      // rbAllReportsToOneFile
      // 
      this.rbAllReportsToOneFile.AutoSize = true;
      this.rbAllReportsToOneFile.Location = new System.Drawing.Point(3, 3);
      this.rbAllReportsToOneFile.Name = "rbAllReportsToOneFile";
      this.rbAllReportsToOneFile.Size = new System.Drawing.Size(120, 17);
      this.rbAllReportsToOneFile.TabIndex = 0;
      this.rbAllReportsToOneFile.TabStop = true;
      this.rbAllReportsToOneFile.Text = "All reports to one file";
      this.rbAllReportsToOneFile.UseVisualStyleBackColor = true;
      this.rbAllReportsToOneFile.CheckedChanged += new System.EventHandler(this.rbAllReportsToOneFile_CheckedChanged);
      // 
      // gbReportFormat
      // 
      this.gbReportFormat.AutoSize = true;
      this.gbReportFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbReportFormat.Controls.Add(this.tlpReportFormat);
      this.gbReportFormat.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbReportFormat.Location = new System.Drawing.Point(290, 3);
      this.gbReportFormat.Name = "gbReportFormat";
      this.gbReportFormat.Size = new System.Drawing.Size(281, 65);
      this.gbReportFormat.TabIndex = 0;
      this.gbReportFormat.TabStop = false;
      this.gbReportFormat.Text = "Report format";
      // 
      // tlpReportFormat
      // 
      this.tlpReportFormat.AutoSize = true;
      this.tlpReportFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpReportFormat.ColumnCount = 1;
      this.tlpReportFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpReportFormat.Controls.Add(this.rbHtml, 0, 1);
      this.tlpReportFormat.Controls.Add(this.rbExcel, 0, 0);
      this.tlpReportFormat.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpReportFormat.Location = new System.Drawing.Point(3, 16);
      this.tlpReportFormat.Name = "tlpReportFormat";
      this.tlpReportFormat.RowCount = 2;
      this.tlpReportFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpReportFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpReportFormat.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tlpReportFormat.Size = new System.Drawing.Size(275, 46);
      this.tlpReportFormat.TabIndex = 0;
      // 
      // rbHtml
      // 
      this.rbHtml.AutoSize = true;
      this.rbHtml.Location = new System.Drawing.Point(3, 26);
      this.rbHtml.Name = "rbHtml";
      this.rbHtml.Size = new System.Drawing.Size(55, 17);
      this.rbHtml.TabIndex = 1;
      this.rbHtml.TabStop = true;
      this.rbHtml.Text = "HTML";
      this.rbHtml.UseVisualStyleBackColor = true;
      this.rbHtml.CheckedChanged += new System.EventHandler(this.rbExportMode_CheckedChanged);
      // 
      // rbExcel
      // 
      this.rbExcel.AutoSize = true;
      this.rbExcel.Location = new System.Drawing.Point(3, 3);
      this.rbExcel.Name = "rbExcel";
      this.rbExcel.Size = new System.Drawing.Size(97, 17);
      this.rbExcel.TabIndex = 0;
      this.rbExcel.TabStop = true;
      this.rbExcel.Text = "Microsoft Excel";
      this.rbExcel.UseVisualStyleBackColor = true;
      this.rbExcel.CheckedChanged += new System.EventHandler(this.rbExportMode_CheckedChanged);
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(334, 396);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 2;
      this.btnOK.Text = "&OK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(415, 396);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 3;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnHelp
      // 
      this.btnHelp.Location = new System.Drawing.Point(496, 396);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(75, 23);
      this.btnHelp.TabIndex = 4;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // AutomatedServerLQAErrorListExportSettingsForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(574, 422);
      this.Controls.Add(this.tableLayoutPanel);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(590, 460);
      this.Name = "AutomatedServerLQAErrorListExportSettingsForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Export LQA error list - settings";
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AutomatedServerLQAErrorListExportSettingsForm_HelpRequested);
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.gbExportPathRules.ResumeLayout(false);
      this.tlpExportSettings.ResumeLayout(false);
      this.tlpExportSettings.PerformLayout();
      this.gbExportReport.ResumeLayout(false);
      this.gbExportReport.PerformLayout();
      this.tlpExportReport.ResumeLayout(false);
      this.tlpExportReport.PerformLayout();
      this.gbReportFormat.ResumeLayout(false);
      this.gbReportFormat.PerformLayout();
      this.tlpReportFormat.ResumeLayout(false);
      this.tlpReportFormat.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
