/*
 * Shows a modal dialog that edits a ServerTMExportSettings object. The dialog sets two values:
 * whether to export only master translation memories or all of them, and a path rule for the
 * export. The constructor translates the control texts and builds a placeholder resolver from the
 * project template's metadata. It passes that resolver and a fixed list of placeholders to the
 * path-rule control, then selects the radio button that matches the current settings. OnClosing
 * writes the user's choices back to the same settings object, but only when the dialog closes with
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs
{
    public class AutomatedServerTMExportSettingsForm : Form
    {
        /// <summary>
        /// The object given to the constructor; OnClosing changes it in place instead of returning
        /// a new one.
        /// </summary>
        readonly ServerTMExportSettings settings;
        readonly PlaceholderResolver placeholderResolver;
        
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel;
        private Button btnHelp;
        private Button bntOK;
        private Button btnCancel;
        private GroupBox gbExportPathRules;
        private TwoColumnPlaceholderControl phcExportPathRule;
        private GroupBox gbExportScope;
        private TableLayoutPanel tlpExportScope;
        private RadioButton rbAllTranslationMemories;
        private RadioButton rbExportMasterTranslationMemories;

        public AutomatedServerTMExportSettingsForm(ServerTMExportSettings settings,
            ProjectTemplateData projectTemplate)
        {
            InitializeComponent();
            // In the designer the constructor returns here, so settings and placeholderResolver
            // stay null.
            if(DesignHelper.IsDesigning()) 
                return;
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            
            this.settings = settings;
            
            placeholderResolver = new PlaceholderResolver(
                projectTemplate.ProjectLanguages.SourceLanguage, null, true);
            // Metadata that is null or empty is skipped, so only fields with values are added to
            // the resolver.
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
                placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectTemplate.GenericProjectMeta.ProjectId);
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
            // The project name is found by resolving NamingRule with this same resolver. It must
            // come after the ProjectID, Client, Domain and Subject entries, so those placeholders
            // inside the naming rule can be replaced.
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
                placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName,
                    placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));

            // This list sets which placeholders the user can insert; the date and time entries get
            // no values from this constructor.
            var placeholderDescriptors = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(
                new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.ProjectID,
                    ProjectTemplatePlaceholderType.Client,
                    ProjectTemplatePlaceholderType.Domain,
                    ProjectTemplatePlaceholderType.Subject,
                    ProjectTemplatePlaceholderType.ProjectName,
                    ProjectTemplatePlaceholderType.StartDateInUTC,
                    ProjectTemplatePlaceholderType.DueDateInUTC,
                    ProjectTemplatePlaceholderType.DueTimeInUTC,
                    ProjectTemplatePlaceholderType.DueDateTimeUtc,
                    ProjectTemplatePlaceholderType.DueDateTimeLocal,
                    ProjectTemplatePlaceholderType.Year,
                    ProjectTemplatePlaceholderType.TwoDigitYear,
                    ProjectTemplatePlaceholderType.MonthMMM,
                    ProjectTemplatePlaceholderType.Month,
                    ProjectTemplatePlaceholderType.Day,
                    ProjectTemplatePlaceholderType.DayD
                }, placeholderResolver);
            // Fills the control with the rule that is already saved.
            phcExportPathRule.Initialize(settings.ExportPathRule, placeholderDescriptors);
            phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");

            // Both radio buttons sit in tlpExportScope, so checking one clears the other.
            if (settings.ExportOnlyMasterTMs)
            {
                rbExportMasterTranslationMemories.Checked = true;
            }
            else
            {
                rbAllTranslationMemories.Checked = true;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // bntOK carries DialogResult.OK, so only the OK button (or Enter, as the AcceptButton)
            // saves the choices; Cancel and Escape leave settings unchanged.
            if(DialogResult == DialogResult.OK)
            {
                settings.ExportOnlyMasterTMs = rbExportMasterTranslationMemories.Checked;
                settings.ExportPathRule = phcExportPathRule.NamingRule;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            HelpHelper.ShowHelp("Export-translation-memories-on.html");
        }

        /// <summary>
        /// F1 opens the same help page; the arguments are null because btnHelp_Click does not use
        /// them.
        /// </summary>
        private void AutomatedServerTMExportSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent) {
            btnHelp_Click(null, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout uses three rows. Export scope sits on top and sizes itself, the path rule
        /// takes the remaining height, and the buttons fill the bottom row. Column 0 takes up the
        /// spare width, which keeps OK, Cancel and Help at the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.bntOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbExportPathRules = new System.Windows.Forms.GroupBox();
            this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
            this.gbExportScope = new System.Windows.Forms.GroupBox();
            this.tlpExportScope = new System.Windows.Forms.TableLayoutPanel();
            this.rbAllTranslationMemories = new System.Windows.Forms.RadioButton();
            this.rbExportMasterTranslationMemories = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel.SuspendLayout();
            this.gbExportPathRules.SuspendLayout();
            this.gbExportScope.SuspendLayout();
            this.tlpExportScope.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 2);
            this.tableLayoutPanel.Controls.Add(this.bntOK, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.gbExportScope, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(524, 367);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnHelp.Location = new System.Drawing.Point(446, 341);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // bntOK
            // 
            this.bntOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bntOK.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bntOK.Location = new System.Drawing.Point(284, 341);
            this.bntOK.Name = "bntOK";
            this.bntOK.Size = new System.Drawing.Size(75, 23);
            this.bntOK.TabIndex = 2;
            this.bntOK.Text = "&OK";
            this.bntOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(365, 341);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbExportPathRules
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
            this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
            this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExportPathRules.Location = new System.Drawing.Point(3, 74);
            this.gbExportPathRules.Name = "gbExportPathRules";
            this.gbExportPathRules.Size = new System.Drawing.Size(518, 261);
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
            this.phcExportPathRule.Postfix = ".tmx";
            this.phcExportPathRule.Size = new System.Drawing.Size(512, 242);
            this.phcExportPathRule.TabIndex = 1;
            // 
            // gbExportScope
            // 
            this.gbExportScope.AutoSize = true;
            this.gbExportScope.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.gbExportScope, 4);
            this.gbExportScope.Controls.Add(this.tlpExportScope);
            this.gbExportScope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExportScope.Location = new System.Drawing.Point(3, 3);
            this.gbExportScope.Name = "gbExportScope";
            this.gbExportScope.Size = new System.Drawing.Size(518, 65);
            this.gbExportScope.TabIndex = 0;
            this.gbExportScope.TabStop = false;
            this.gbExportScope.Text = "Export scope";
            // 
            // tlpExportScope
            // 
            this.tlpExportScope.AutoSize = true;
            this.tlpExportScope.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpExportScope.ColumnCount = 1;
            this.tlpExportScope.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpExportScope.Controls.Add(this.rbAllTranslationMemories, 0, 1);
            this.tlpExportScope.Controls.Add(this.rbExportMasterTranslationMemories, 0, 0);
            this.tlpExportScope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpExportScope.Location = new System.Drawing.Point(3, 16);
            this.tlpExportScope.Name = "tlpExportScope";
            this.tlpExportScope.RowCount = 2;
            this.tlpExportScope.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpExportScope.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpExportScope.Size = new System.Drawing.Size(512, 46);
            this.tlpExportScope.TabIndex = 0;
            // 
            // rbAllTranslationMemories
            // 
            this.rbAllTranslationMemories.AutoSize = true;
            this.rbAllTranslationMemories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbAllTranslationMemories.Location = new System.Drawing.Point(3, 26);
            this.rbAllTranslationMemories.Name = "rbAllTranslationMemories";
            this.rbAllTranslationMemories.Size = new System.Drawing.Size(506, 17);
            this.rbAllTranslationMemories.TabIndex = 1;
            this.rbAllTranslationMemories.TabStop = true;
            this.rbAllTranslationMemories.Text = "All translation memories";
            this.rbAllTranslationMemories.UseVisualStyleBackColor = true;
            // 
            // rbExportMasterTranslationMemories
            // 
            this.rbExportMasterTranslationMemories.AutoSize = true;
            this.rbExportMasterTranslationMemories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbExportMasterTranslationMemories.Location = new System.Drawing.Point(3, 3);
            this.rbExportMasterTranslationMemories.Name = "rbExportMasterTranslationMemories";
            this.rbExportMasterTranslationMemories.Size = new System.Drawing.Size(506, 17);
            this.rbExportMasterTranslationMemories.TabIndex = 0;
            this.rbExportMasterTranslationMemories.TabStop = true;
            this.rbExportMasterTranslationMemories.Text = "Master translation memories";
            this.rbExportMasterTranslationMemories.UseVisualStyleBackColor = true;
            // 
            // AutomatedServerTMExportSettingsForm
            // 
            this.AcceptButton = this.bntOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(524, 367);
            this.Controls.Add(this.tableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(540, 405);
            this.Name = "AutomatedServerTMExportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Export translation memories - settings";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AutomatedServerTMExportSettingsForm_HelpRequested);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.gbExportPathRules.ResumeLayout(false);
            this.gbExportScope.ResumeLayout(false);
            this.gbExportScope.PerformLayout();
            this.tlpExportScope.ResumeLayout(false);
            this.tlpExportScope.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
