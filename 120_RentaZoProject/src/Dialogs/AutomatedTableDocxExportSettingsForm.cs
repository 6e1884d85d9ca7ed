/*
 * Shows a dialog that edits a table DOCX export settings object in place, in one of two modes. If
 * the object is a TableDocxExportSettings, a destination folder control is shown. Any other object
 * is handled as ServerTableDocxExportSettings, and a path-rule editor is shown with a list of
 * placeholders. The constructor loads the values into the checkboxes, and OnClosing writes them
 * back only when the dialog ends with OK. A placeholder resolver built from the project template
 * metadata feeds both editors. In server mode, toggling the single-DOCX option rebuilds the
 * placeholder list, and OK stays disabled while the rule holds an invalid placeholder.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs
{
    public class AutomatedTableDocxExportSettingsForm : Form
    {
        /// <summary>
        /// Edited in place: the caller sees the changes only after the dialog closes with OK, and
        /// Cancel leaves it untouched.
        /// </summary>
        private readonly TableDocxExportSettingsBase settings;
        /// <summary>
        /// Filled once in the constructor and shared by the folder control and the placeholder
        /// descriptors.
        /// </summary>
        private readonly PlaceholderResolver placeholderResolver;

        private IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private GroupBox gbDestinationFolder;
        private AutomatedExportTargetFolderSettingsControl targetFolderSettingControl;
        private CheckBox cbExportAllDocsInSingleDocx;
        private CheckBox cbExportTwoTargetColumns;
        private CheckBox cbLeaveSecondTargetColEmpty;
        private CheckBox cbFormatTagsWithStyle;
        private CheckBox cbExportITagFullText;
        private CheckBox cbExportComment;
        private CheckBox cbExportStatus;
        private GroupBox gbMiscellaneous;
        private CheckBox cbIncludeLocked;
        private GroupBox gbFormat;
        private GroupBox gbLayout;
        private TableLayoutPanel tableLayoutPanel;
        private TableLayoutPanel tlpLayout;
        private TableLayoutPanel tlpMiscellaneous;
        private TableLayoutPanel tlpFormat;
        private GroupBox gbExportPathRules;
        private TwoColumnPlaceholderControl phcExportPathRule;
        private Button btnHelp;

        public AutomatedTableDocxExportSettingsForm(
            TableDocxExportSettingsBase settings,
            ProjectTemplateData projectTemplate,
            string templateName)
        {
            // Must run first because every later step reads or sets controls; in designer mode the
            // constructor returns here and leaves settings null.
            InitializeComponent();

            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.settings = settings;

            // Metadata values are added only when non-empty, so empty fields are left out of the
            // resolver.
            this.placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
                this.placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectTemplate.GenericProjectMeta.ProjectId);
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
                this.placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
                this.placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
                this.placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
            // ProjectName is derived by resolving NamingRule with the resolver, so only the ID,
            // client, domain and subject values added above can be substituted into it; moving
            // this line earlier would leave those placeholders unresolved.
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
                this.placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, this.placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
            // Template is added even when templateName is empty.
            this.placeholderResolver.Add(ProjectTemplatePlaceholderType.Template, templateName);

            if (this.settings is TableDocxExportSettings tableDocxExportSettings)
            {
                this.gbDestinationFolder.Visible = true;
                this.gbExportPathRules.Visible = false;
                this.targetFolderSettingControl.Initialize(ExportModes.TableDocx, tableDocxExportSettings.RelativePath, tableDocxExportSettings.TargetFolderPath, tableDocxExportSettings.RecreateFolderStructure, this.placeholderResolver);
            }
            else
            {
                this.gbDestinationFolder.Visible = false;
                this.gbExportPathRules.Visible = true;

                // Every non-local settings type takes this branch and is treated as server
                // settings.
                var serverSettings = settings as ServerTableDocxExportSettings;
                // At this point the single-DOCX checkbox still has its designer default, which is
                // unchecked. If ExportAllDocToSingleDocx is true, setting the checkbox below
                // raises CheckedChanged, which rebuilds the list for single-DOCX mode and keeps
                // the rule loaded here.
                initializeServerPlaceholders(serverSettings.ExportPathRule);

                this.phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
            }


            this.cbExportComment.Checked = settings.ExportComment;
            this.cbExportStatus.Checked = settings.ExportSegStatus;
            // Setting this box to true raises the handler that enables the "leave empty" box,
            // which the designer creates disabled.
            this.cbExportTwoTargetColumns.Checked = settings.ExportTwoTargetColumn;
            // Keeps the rule that "leave second column empty" is only set together with two target
            // columns, even when the stored values disagree.
            this.cbLeaveSecondTargetColEmpty.Checked = settings.SecondTargetColumnEmpty && settings.ExportTwoTargetColumn;
            this.cbFormatTagsWithStyle.Checked = settings.FormatTagsWithStyle;
            this.cbExportITagFullText.Checked = settings.ExportITagsFullText;
            this.cbExportAllDocsInSingleDocx.Checked = settings.ExportAllDocToSingleDocx;
            this.cbIncludeLocked.Checked = settings.ExportLockedSegments;
        }

        /// <summary>
        /// The base call runs first and raises the Closing event; the values are then written back
        /// only when DialogResult is OK, which the OK button sets.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (this.DialogResult == DialogResult.OK)
            {
                this.settings.ExportTwoTargetColumn = this.cbExportTwoTargetColumns.Checked;
                this.settings.ExportAllDocToSingleDocx = this.cbExportAllDocsInSingleDocx.Checked;
                this.settings.ExportSegStatus = this.cbExportStatus.Checked;
                this.settings.SecondTargetColumnEmpty = this.cbLeaveSecondTargetColEmpty.Checked;
                this.settings.FormatTagsWithStyle = this.cbFormatTagsWithStyle.Checked;
                this.settings.ExportITagsFullText = this.cbExportITagFullText.Checked;
                this.settings.ExportComment = this.cbExportComment.Checked;
                this.settings.ExportLockedSegments = this.cbIncludeLocked.Checked;

                // Local settings take their folder values from the folder control, and server
                // settings take the rule text.
                if (this.settings is TableDocxExportSettings tableDocxExportSettings)
                {
                    tableDocxExportSettings.RelativePath = this.targetFolderSettingControl.RelativePath;
                    tableDocxExportSettings.TargetFolderPath = this.targetFolderSettingControl.TargetFolderPath;
                    tableDocxExportSettings.RecreateFolderStructure = this.targetFolderSettingControl.RecreateFolderStructure;
                }
                else
                {
                    (this.settings as ServerTableDocxExportSettings).ExportPathRule = this.phcExportPathRule.NamingRule;
                }
            }
        }

        /// <summary>
        /// Unchecking two columns also clears "leave empty", so OnClosing never saves
        /// SecondTargetColumnEmpty as true with ExportTwoTargetColumn false.
        /// </summary>
        private void cbExportTwoTargetColumns_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.cbExportTwoTargetColumns.Checked)
            {
                this.cbLeaveSecondTargetColEmpty.Enabled = true;
            }
            else
            {
                this.cbLeaveSecondTargetColEmpty.Checked = false;
                this.cbLeaveSecondTargetColEmpty.Enabled = false;
            }
        }

        /// <summary>
        /// Only server mode has a path-rule editor; the current rule text is passed back so the
        /// user's edits survive the rebuild.
        /// </summary>
        private void cbExportAllDocsInSingleDocx_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.settings is ServerTableDocxExportSettings)
                initializeServerPlaceholders(phcExportPathRule.NamingRule);
        }

        private void phcExportPathRule_NamingRuleChanged(object sender, System.EventArgs e)
        {
            // Re-checked on every rule edit, so OK is unavailable while the rule holds a
            // placeholder that is not in the current list.
            this.btnOk.Enabled = !phcExportPathRule.ContainsInvalidPlaceholder;
        }

        /// <summary>
        /// Builds the placeholder list in display order and depends on the single-DOCX option.
        /// Per-document placeholders (source document name parts, target language folders in the
        /// source path, role and user) appear only when each document is exported separately, and
        /// the target language codes come from the file path in that case. With the option
        /// unchecked, 4+5+2+2+2+6+3 = 24 placeholders are offered; with it checked, 5+2+2+6 = 15.
        /// </summary>
        private void initializeServerPlaceholders(string exportPathRule)
        {
            var projectPlaceholders = new List<ProjectTemplatePlaceholderType>();
            if (!cbExportAllDocsInSingleDocx.Checked)
                projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                    {
                        ProjectTemplatePlaceholderType.SourceDocumentName, ProjectTemplatePlaceholderType.SourceDocumentNameWithoutExtension,
                        ProjectTemplatePlaceholderType.SourceDocumentExtensionWithoutDot, ProjectTemplatePlaceholderType.SourceDocumentParentDirectory
                });
            projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.ProjectID,
                    ProjectTemplatePlaceholderType.Client, ProjectTemplatePlaceholderType.Domain, ProjectTemplatePlaceholderType.Subject, ProjectTemplatePlaceholderType.ProjectName
                });
            if (!cbExportAllDocsInSingleDocx.Checked)
                projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                    {
                        ProjectTemplatePlaceholderType.TargetLanguageFolderInSourcePath,
                        ProjectTemplatePlaceholderType.TargetLanguageRegionFolderInSourcePath
                });
            projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.SourceLanguageCode, ProjectTemplatePlaceholderType.SourceLanguageRegionCode
                });
            if (cbExportAllDocsInSingleDocx.Checked)
                projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                    {
                        ProjectTemplatePlaceholderType.TargetLanguageCode, ProjectTemplatePlaceholderType.TargetLanguageRegionCode
                });
            else
                projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                    {
                        ProjectTemplatePlaceholderType.TargetLanguageCodeFromFilePath, ProjectTemplatePlaceholderType.TargetLanguageRegionCodeFromFilePath
                });
            projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.ProjectCreationYear,ProjectTemplatePlaceholderType.ProjectCreationMonth, ProjectTemplatePlaceholderType.ProjectCreationDay,
                    ProjectTemplatePlaceholderType.Year, ProjectTemplatePlaceholderType.Month, ProjectTemplatePlaceholderType.Day
                });
            if (!cbExportAllDocsInSingleDocx.Checked)
                projectPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                    {
                        ProjectTemplatePlaceholderType.RoleFullName, ProjectTemplatePlaceholderType.RoleId, ProjectTemplatePlaceholderType.UserCode
                });

            // The descriptors take their sample values from placeholderResolver, which holds only
            // the project values added in the constructor.
            this.phcExportPathRule.Initialize(exportPathRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(projectPlaceholders, placeholderResolver));
            // Validity must be re-evaluated here because a rule that was valid before can now use
            // a removed placeholder, for example SourceDocumentName after switching to single-DOCX
            // mode.
            this.btnOk.Enabled = !this.phcExportPathRule.ContainsInvalidPlaceholder;
        }



        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            showHelp();
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees F1 before the focused control
        /// does. KeyData equals F1 only when no modifier key is held.
        /// </summary>
        private void AutomatedTableDocxExportSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                showHelp();
            }
        }

        /// <summary>
        /// The Help button and F1 both open the same help page.
        /// </summary>
        private void showHelp()
        {
            HelpHelper.ShowHelp("Table-docx-export-settings.html");
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base Form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The OK and Cancel buttons set DialogResult, which OnClosing reads. The "leave second
        /// column empty" box starts disabled. The folder group and the path-rule group sit in rows
        /// 3 and 4, and the constructor hides one of them. The rule editor appends ".docx" and
        /// allows directory separators.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.gbDestinationFolder = new GroupBox();
            this.targetFolderSettingControl = new AutomatedExportTargetFolderSettingsControl();
            this.cbExportAllDocsInSingleDocx = new CheckBox();
            this.cbExportTwoTargetColumns = new CheckBox();
            this.cbLeaveSecondTargetColEmpty = new CheckBox();
            this.cbFormatTagsWithStyle = new CheckBox();
            this.cbExportITagFullText = new CheckBox();
            this.cbExportComment = new CheckBox();
            this.cbExportStatus = new CheckBox();
            this.gbMiscellaneous = new GroupBox();
            this.tlpMiscellaneous = new TableLayoutPanel();
            this.cbIncludeLocked = new CheckBox();
            this.gbFormat = new GroupBox();
            this.tlpFormat = new TableLayoutPanel();
            this.gbLayout = new GroupBox();
            this.tlpLayout = new TableLayoutPanel();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.btnHelp = new Button();
            this.gbExportPathRules = new GroupBox();
            this.phcExportPathRule = new TwoColumnPlaceholderControl();
            this.gbDestinationFolder.SuspendLayout();
            this.gbMiscellaneous.SuspendLayout();
            this.tlpMiscellaneous.SuspendLayout();
            this.gbFormat.SuspendLayout();
            this.tlpFormat.SuspendLayout();
            this.gbLayout.SuspendLayout();
            this.tlpLayout.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.gbExportPathRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(344, 725);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(425, 725);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbDestinationFolder
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbDestinationFolder, 4);
            this.gbDestinationFolder.Controls.Add(this.targetFolderSettingControl);
            this.gbDestinationFolder.Dock = DockStyle.Fill;
            this.gbDestinationFolder.Location = new Point(3, 262);
            this.gbDestinationFolder.Name = "gbDestinationFolder";
            this.gbDestinationFolder.Size = new Size(578, 144);
            this.gbDestinationFolder.TabIndex = 3;
            this.gbDestinationFolder.TabStop = false;
            this.gbDestinationFolder.Text = "Destination folder";
            // 
            // targetFolderSettingControl
            // 
            this.targetFolderSettingControl.AutoSize = true;
            this.targetFolderSettingControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.targetFolderSettingControl.Dock = DockStyle.Fill;
            this.targetFolderSettingControl.Location = new Point(3, 16);
            this.targetFolderSettingControl.Name = "targetFolderSettingControl";
            this.targetFolderSettingControl.Size = new Size(572, 125);
            this.targetFolderSettingControl.TabIndex = 0;
            // 
            // cbExportAllDocsInSingleDocx
            // 
            this.cbExportAllDocsInSingleDocx.AutoSize = true;
            this.cbExportAllDocsInSingleDocx.Dock = DockStyle.Fill;
            this.cbExportAllDocsInSingleDocx.Location = new Point(3, 3);
            this.cbExportAllDocsInSingleDocx.Name = "cbExportAllDocsInSingleDocx";
            this.cbExportAllDocsInSingleDocx.Size = new Size(566, 17);
            this.cbExportAllDocsInSingleDocx.TabIndex = 0;
            this.cbExportAllDocsInSingleDocx.Text = "Export all selected documents in a single DOCX file";
            this.cbExportAllDocsInSingleDocx.UseVisualStyleBackColor = true;
            this.cbExportAllDocsInSingleDocx.CheckedChanged += new System.EventHandler(this.cbExportAllDocsInSingleDocx_CheckedChanged);
            // 
            // cbExportTwoTargetColumns
            // 
            this.cbExportTwoTargetColumns.AutoSize = true;
            this.cbExportTwoTargetColumns.Dock = DockStyle.Fill;
            this.cbExportTwoTargetColumns.Location = new Point(3, 49);
            this.cbExportTwoTargetColumns.Name = "cbExportTwoTargetColumns";
            this.cbExportTwoTargetColumns.Size = new Size(566, 17);
            this.cbExportTwoTargetColumns.TabIndex = 2;
            this.cbExportTwoTargetColumns.Text = "Export the translated column twice";
            this.cbExportTwoTargetColumns.UseVisualStyleBackColor = true;
            this.cbExportTwoTargetColumns.CheckedChanged += new System.EventHandler(this.cbExportTwoTargetColumns_CheckedChanged);
            // 
            // cbLeaveSecondTargetColEmpty
            // 
            this.cbLeaveSecondTargetColEmpty.AutoSize = true;
            this.cbLeaveSecondTargetColEmpty.Dock = DockStyle.Fill;
            this.cbLeaveSecondTargetColEmpty.Enabled = false;
            this.cbLeaveSecondTargetColEmpty.Location = new Point(24, 72);
            this.cbLeaveSecondTargetColEmpty.Margin = new Padding(24, 3, 3, 3);
            this.cbLeaveSecondTargetColEmpty.Name = "cbLeaveSecondTargetColEmpty";
            this.cbLeaveSecondTargetColEmpty.Size = new Size(545, 17);
            this.cbLeaveSecondTargetColEmpty.TabIndex = 3;
            this.cbLeaveSecondTargetColEmpty.Text = "Leave the second translated column empty";
            this.cbLeaveSecondTargetColEmpty.UseVisualStyleBackColor = true;
            // 
            // cbFormatTagsWithStyle
            // 
            this.cbFormatTagsWithStyle.AutoSize = true;
            this.cbFormatTagsWithStyle.Checked = true;
            this.cbFormatTagsWithStyle.CheckState = CheckState.Checked;
            this.cbFormatTagsWithStyle.Location = new Point(3, 3);
            this.cbFormatTagsWithStyle.Name = "cbFormatTagsWithStyle";
            this.cbFormatTagsWithStyle.Size = new Size(200, 17);
            this.cbFormatTagsWithStyle.TabIndex = 0;
            this.cbFormatTagsWithStyle.Text = "Format tags with the mqInternal style ";
            this.cbFormatTagsWithStyle.UseVisualStyleBackColor = true;
            // 
            // cbExportITagFullText
            // 
            this.cbExportITagFullText.AutoSize = true;
            this.cbExportITagFullText.Location = new Point(3, 26);
            this.cbExportITagFullText.Name = "cbExportITagFullText";
            this.cbExportITagFullText.Size = new Size(172, 17);
            this.cbExportITagFullText.TabIndex = 1;
            this.cbExportITagFullText.Text = "Export the full text of inline tags";
            this.cbExportITagFullText.UseVisualStyleBackColor = true;
            // 
            // cbExportComment
            // 
            this.cbExportComment.AutoSize = true;
            this.cbExportComment.Checked = true;
            this.cbExportComment.CheckState = CheckState.Checked;
            this.cbExportComment.Dock = DockStyle.Fill;
            this.cbExportComment.Location = new Point(3, 3);
            this.cbExportComment.Name = "cbExportComment";
            this.cbExportComment.Size = new Size(566, 17);
            this.cbExportComment.TabIndex = 0;
            this.cbExportComment.Text = "Export comments";
            this.cbExportComment.UseVisualStyleBackColor = true;
            // 
            // cbExportStatus
            // 
            this.cbExportStatus.AutoSize = true;
            this.cbExportStatus.Checked = true;
            this.cbExportStatus.CheckState = CheckState.Checked;
            this.cbExportStatus.Dock = DockStyle.Fill;
            this.cbExportStatus.Location = new Point(3, 26);
            this.cbExportStatus.Name = "cbExportStatus";
            this.cbExportStatus.Size = new Size(566, 17);
            this.cbExportStatus.TabIndex = 1;
            this.cbExportStatus.Text = "Export segment status";
            this.cbExportStatus.UseVisualStyleBackColor = true;
            // 
            // gbMiscellaneous
            // 
            this.gbMiscellaneous.AutoSize = true;
            this.gbMiscellaneous.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.gbMiscellaneous, 4);
            this.gbMiscellaneous.Controls.Add(this.tlpMiscellaneous);
            this.gbMiscellaneous.Dock = DockStyle.Fill;
            this.gbMiscellaneous.Location = new Point(3, 191);
            this.gbMiscellaneous.Name = "gbMiscellaneous";
            this.gbMiscellaneous.Size = new Size(578, 65);
            this.gbMiscellaneous.TabIndex = 2;
            this.gbMiscellaneous.TabStop = false;
            this.gbMiscellaneous.Text = "Miscellaneous";
            // 
            // tlpMiscellaneous
            // 
            this.tlpMiscellaneous.AutoSize = true;
            this.tlpMiscellaneous.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpMiscellaneous.ColumnCount = 1;
            this.tlpMiscellaneous.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpMiscellaneous.Controls.Add(this.cbExportAllDocsInSingleDocx, 0, 0);
            this.tlpMiscellaneous.Controls.Add(this.cbIncludeLocked, 0, 1);
            this.tlpMiscellaneous.Dock = DockStyle.Fill;
            this.tlpMiscellaneous.Location = new Point(3, 16);
            this.tlpMiscellaneous.Name = "tlpMiscellaneous";
            this.tlpMiscellaneous.RowCount = 2;
            this.tlpMiscellaneous.RowStyles.Add(new RowStyle());
            this.tlpMiscellaneous.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpMiscellaneous.Size = new Size(572, 46);
            this.tlpMiscellaneous.TabIndex = 0;
            // 
            // cbIncludeLocked
            // 
            this.cbIncludeLocked.AutoSize = true;
            this.cbIncludeLocked.Checked = true;
            this.cbIncludeLocked.CheckState = CheckState.Checked;
            this.cbIncludeLocked.Dock = DockStyle.Fill;
            this.cbIncludeLocked.Location = new Point(3, 26);
            this.cbIncludeLocked.Name = "cbIncludeLocked";
            this.cbIncludeLocked.Size = new Size(566, 17);
            this.cbIncludeLocked.TabIndex = 1;
            this.cbIncludeLocked.Text = "Include locked segments in export";
            this.cbIncludeLocked.UseVisualStyleBackColor = true;
            // 
            // gbFormat
            // 
            this.gbFormat.AutoSize = true;
            this.gbFormat.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.gbFormat, 4);
            this.gbFormat.Controls.Add(this.tlpFormat);
            this.gbFormat.Dock = DockStyle.Fill;
            this.gbFormat.Location = new Point(3, 120);
            this.gbFormat.Name = "gbFormat";
            this.gbFormat.Size = new Size(578, 65);
            this.gbFormat.TabIndex = 1;
            this.gbFormat.TabStop = false;
            this.gbFormat.Text = "Format";
            // 
            // tlpFormat
            // 
            this.tlpFormat.AutoSize = true;
            this.tlpFormat.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpFormat.ColumnCount = 1;
            this.tlpFormat.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpFormat.Controls.Add(this.cbFormatTagsWithStyle, 0, 0);
            this.tlpFormat.Controls.Add(this.cbExportITagFullText, 0, 1);
            this.tlpFormat.Dock = DockStyle.Fill;
            this.tlpFormat.Location = new Point(3, 16);
            this.tlpFormat.Name = "tlpFormat";
            this.tlpFormat.RowCount = 2;
            this.tlpFormat.RowStyles.Add(new RowStyle());
            this.tlpFormat.RowStyles.Add(new RowStyle());
            this.tlpFormat.Size = new Size(572, 46);
            this.tlpFormat.TabIndex = 0;
            // 
            // gbLayout
            // 
            this.gbLayout.AutoSize = true;
            this.gbLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.gbLayout, 4);
            this.gbLayout.Controls.Add(this.tlpLayout);
            this.gbLayout.Dock = DockStyle.Fill;
            this.gbLayout.Location = new Point(3, 3);
            this.gbLayout.Name = "gbLayout";
            this.gbLayout.Size = new Size(578, 111);
            this.gbLayout.TabIndex = 0;
            this.gbLayout.TabStop = false;
            this.gbLayout.Text = "Layout";
            // 
            // tlpLayout
            // 
            this.tlpLayout.AutoSize = true;
            this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpLayout.ColumnCount = 1;
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpLayout.Controls.Add(this.cbExportComment, 0, 0);
            this.tlpLayout.Controls.Add(this.cbLeaveSecondTargetColEmpty, 0, 3);
            this.tlpLayout.Controls.Add(this.cbExportTwoTargetColumns, 0, 2);
            this.tlpLayout.Controls.Add(this.cbExportStatus, 0, 1);
            this.tlpLayout.Dock = DockStyle.Fill;
            this.tlpLayout.Location = new Point(3, 16);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 4;
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.Size = new Size(572, 92);
            this.tlpLayout.TabIndex = 0;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 5);
            this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.gbLayout, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 5);
            this.tableLayoutPanel.Controls.Add(this.gbDestinationFolder, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.btnOk, 1, 5);
            this.tableLayoutPanel.Controls.Add(this.gbMiscellaneous, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.gbFormat, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(584, 752);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new Point(506, 725);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 23);
            this.btnHelp.TabIndex = 7;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbExportPathRules
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
            this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
            this.gbExportPathRules.Dock = DockStyle.Fill;
            this.gbExportPathRules.Location = new Point(3, 412);
            this.gbExportPathRules.Name = "gbExportPathRules";
            this.gbExportPathRules.Size = new Size(578, 307);
            this.gbExportPathRules.TabIndex = 4;
            this.gbExportPathRules.TabStop = false;
            this.gbExportPathRules.Text = "Export path rules";
            // 
            // phcExportPathRule
            // 
            this.phcExportPathRule.AllowDirectorySeparatorCharacter = true;
            this.phcExportPathRule.Dock = DockStyle.Fill;
            this.phcExportPathRule.Location = new Point(3, 16);
            this.phcExportPathRule.MinimumSize = new Size(500, 180);
            this.phcExportPathRule.Name = "phcExportPathRule";
            this.phcExportPathRule.Postfix = ".docx";
            this.phcExportPathRule.Size = new Size(572, 288);
            this.phcExportPathRule.TabIndex = 1;
            this.phcExportPathRule.NamingRuleChanged += new System.EventHandler(this.phcExportPathRule_NamingRuleChanged);
            // 
            // AutomatedTableDocxExportSettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(584, 752);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomatedTableDocxExportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Table DOCX export settings";
            this.KeyDown += new KeyEventHandler(this.AutomatedTableDocxExportSettingsForm_KeyDown);
            this.gbDestinationFolder.ResumeLayout(false);
            this.gbDestinationFolder.PerformLayout();
            this.gbMiscellaneous.ResumeLayout(false);
            this.gbMiscellaneous.PerformLayout();
            this.tlpMiscellaneous.ResumeLayout(false);
            this.tlpMiscellaneous.PerformLayout();
            this.gbFormat.ResumeLayout(false);
            this.gbFormat.PerformLayout();
            this.tlpFormat.ResumeLayout(false);
            this.tlpFormat.PerformLayout();
            this.gbLayout.ResumeLayout(false);
            this.gbLayout.PerformLayout();
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.gbExportPathRules.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
