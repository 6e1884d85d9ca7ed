/*
 * Edits a ServerQAReportExportSettings object in a modal dialog. The constructor copies the
 * settings into checkboxes, a text box and a placeholder path-rule control. It also builds a
 * placeholder resolver from the project template's metadata, which the path-rule control receives
 * with its placeholder list. Checkbox handlers enable or disable dependent controls and rebuild
 * the placeholder list when per-translator saving changes. Only an OK close makes OnClosing
 * validate the rule and the e-mail addresses, cancelling the close on failure, and then write
 * every control value back into the same settings instance the caller passed in.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Controls;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs
{
    public class AutomatedServerQAReportExportSettingsForm : Form
    {
        #region Fields (1)

        /// <summary>
        /// The caller's instance; OnClosing assigns to it directly, so the caller sees the edits
        /// after an OK close.
        /// </summary>
        private readonly ServerQAReportExportSettings settings;
        private readonly PlaceholderResolver placeholderResolver;
        /// <summary>
        /// Stays false until the first initializePlaceholderList call, so that call takes the rule
        /// from settings and later calls keep the rule being edited in the control.
        /// </summary>
        private bool placeholderListInitialized;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private Button btnHelp;
        private Button bntOK;
        private Button btnCancel;
        private GroupBox gbExportPathRules;
        private TwoColumnPlaceholderControl phcExportPathRule;
        private TabControl tabControl;
        private TabPage tpReportsAndEmailOptions;
        private TabPage tpExportQAReportOnServer;
        private TableLayoutPanel tlpExportQAReportOnServer;
        private CheckBox cbSaveSeparateReportsPerTranslator;
        private CheckBox cbSaveQAReportsOnServer;
        private TableLayoutPanel tlpReportsAndEmailOptions;
        private GroupBox gbEmailOptions;
        private GroupBox gbQAOptions;
        private TableLayoutPanel tlpQAOptions;
        private CheckBox cbIncludeLockedRows;
        private CheckBox cbRunQA;
        private Label lblInstruction;
        private TableLayoutPanel tlpEmailOptions;
        private CheckBox cbSendReportToReviewer2Users;
        private CheckBox cbSendReportToReviewer1Users;
        private CheckBox cbSendReportToTranslatorUsers;
        private CheckBox cbSendReportToProjectManagers;
        private CheckBox cbSendSeparateReportsPerTranslator;
        private Label lblAdditionalAddresses;
        private TextBox tbAdditionalAddresses;
        #endregion Fields

        #region Constructors (1)

        public AutomatedServerQAReportExportSettingsForm(ServerQAReportExportSettings settings, ProjectTemplateData projectTemplate)
        {
            // Only settings is checked here; a null settings is rejected before any control is
            // created.
            if (settings == null)
            {
                throw new ApplicationException("Unexpected case.");
            }

            InitializeComponent();

            // In the designer the constructor stops after building controls, so settings and the
            // template are never read and the settings field stays null.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.settings = settings;

            placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);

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

            // ProjectName is derived by running the template's naming rule through the resolver,
            // so it must come after the ID, client, domain and subject values are added for them
            // to be substituted into it.
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
            }

            // The chained assignment sets both Checked and Enabled, so the locked-rows box is
            // consistent even when Checked does not change and the CheckedChanged handler does not
            // fire.
            cbRunQA.Checked = cbIncludeLockedRows.Enabled = settings.RunQA;
            cbIncludeLockedRows.Checked = settings.IncludeLockedRows;
            cbSendReportToTranslatorUsers.Checked = settings.SendReportToTranslatorUsers;
            cbSendReportToReviewer1Users.Checked = settings.SendReportToReviewer1Users;
            cbSendReportToReviewer2Users.Checked = settings.SendReportToReviewer2Users;
            cbSendReportToProjectManagers.Checked = settings.SendReportToProjectManagers;
            tbAdditionalAddresses.Text = string.Join("; ", settings.AdditionalAddresses);
            cbSendSeparateReportsPerTranslator.Checked = settings.SendSeparateReportsPerTranslator;
            cbSaveQAReportsOnServer.Checked = cbSaveSeparateReportsPerTranslator.Enabled = phcExportPathRule.Enabled = settings.SaveReportsOnServer;
            // If this changes Checked, the CheckedChanged handler already calls
            // initializePlaceholderList with the stored rule and sets the flag, so the call below
            // then reuses the control's rule.
            cbSaveSeparateReportsPerTranslator.Checked = settings.SaveSeparateReportsPerTranslator;

            // Needed for the case where the checkbox state did not change and no handler built the
            // list.
            initializePlaceholderList();

            phcExportPathRule.Postfix = ".html";
            phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
        }

        #endregion Constructors

        #region Methods (5)

        /// <summary>
        /// Runs for every close, but validation and saving happen only for an OK result; Cancel
        /// leaves settings untouched.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (DialogResult == DialogResult.OK)
            {
                // This check reads the checkbox's Checked value even while it is disabled because
                // server saving is off. A failed check warns and sets e.Cancel, so the dialog
                // stays open for correction.
                if (cbSaveSeparateReportsPerTranslator.Checked && !phcExportPathRule.NamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Translator)))
                {
                    string msg = RentaZoResourceManager.Instance.GetString("AutomatedServerQAReportExportSettingsForm.MustContainTranslatorPlaceholder.Message");
                    MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                    return;
                }

                if (!string.IsNullOrEmpty(tbAdditionalAddresses.Text))
                {
                    foreach (string email in tbAdditionalAddresses.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()))
                    {
                        if (!isEmailValid(email))
                        {
                            string msg = RentaZoResourceManager.Instance.GetString("AutomatedServerQAReportExportSettingsForm.InvalidEmailAddress.Message");
                            MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                settings.RunQA = cbRunQA.Checked;
                settings.IncludeLockedRows = cbIncludeLockedRows.Checked;
                settings.SendReportToTranslatorUsers = cbSendReportToTranslatorUsers.Checked;
                settings.SendReportToReviewer1Users = cbSendReportToReviewer1Users.Checked;
                settings.SendReportToReviewer2Users = cbSendReportToReviewer2Users.Checked;
                settings.SendReportToProjectManagers = cbSendReportToProjectManagers.Checked;
                settings.SendSeparateReportsPerTranslator = cbSendSeparateReportsPerTranslator.Checked;
                settings.AdditionalAddresses = tbAdditionalAddresses.Text.Split(';').Select(a => a.Trim()).ToList();
                settings.SaveReportsOnServer = cbSaveQAReportsOnServer.Checked;
                settings.SaveSeparateReportsPerTranslator = cbSaveSeparateReportsPerTranslator.Checked;
                settings.ExportPathRule = phcExportPathRule.NamingRule;
            }
        }

        /// <summary>
        /// Rebuilds the placeholders offered to the path-rule control. The Translator placeholder
        /// is offered only while per-translator saving is checked.
        /// </summary>
        private void initializePlaceholderList()
        {
            var placeholderList = new List<ProjectTemplatePlaceholderType> {
                ProjectTemplatePlaceholderType.ProjectID,
                ProjectTemplatePlaceholderType.Client,
                ProjectTemplatePlaceholderType.Domain,
                ProjectTemplatePlaceholderType.Subject,
                ProjectTemplatePlaceholderType.ProjectName,
                ProjectTemplatePlaceholderType.SourceLanguageName,
                ProjectTemplatePlaceholderType.SourceLanguageShortcut,
                ProjectTemplatePlaceholderType.SourceLanguageShortCode,
                ProjectTemplatePlaceholderType.SourceLanguageVeryShortCode,
                ProjectTemplatePlaceholderType.TargetLanguageName,
                ProjectTemplatePlaceholderType.TargetLanguageShortcut,
                ProjectTemplatePlaceholderType.TargetLanguageShortCode,
                ProjectTemplatePlaceholderType.TargetLanguageVeryShortCode,
                ProjectTemplatePlaceholderType.CurrentDate,
                ProjectTemplatePlaceholderType.Time
            };

            if (cbSaveSeparateReportsPerTranslator.Checked)
            {
                placeholderList.Add(ProjectTemplatePlaceholderType.Translator);
            }

            // On later calls the user's current, possibly unsaved, rule is kept rather than reset
            // to the stored one.
            string namingRule = placeholderListInitialized ? phcExportPathRule.NamingRule : settings.ExportPathRule;
            phcExportPathRule.Initialize(namingRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(placeholderList, placeholderResolver));
            placeholderListInitialized = true;
        }

        /// <summary>
        /// The empty string counts as valid. Any other value is valid when MailAddress can parse
        /// it, and any exception from the constructor means invalid.
        /// </summary>
        private bool isEmailValid(string email)
        {
            if (email.Equals(string.Empty))
            {
                return true;
            }

            try
            {
                new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void cbRunQA_CheckedChanged(object sender, EventArgs e)
        {
            // Locked rows can only be chosen while QA is set to run.
            cbIncludeLockedRows.Enabled = cbRunQA.Checked;
        }

        private void cbSaveQAReportsOnServer_CheckedChanged(object sender, EventArgs e)
        {
            // Per-translator saving and the path rule are editable only while server saving is on.
            cbSaveSeparateReportsPerTranslator.Enabled = phcExportPathRule.Enabled = cbSaveQAReportsOnServer.Checked;
        }

        private void cbSaveSeparateReportsPerTranslator_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilding adds or removes the Translator placeholder to match the new state.
            initializePlaceholderList();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("run-qa-and-export-report.html");
        }

        /// <summary>
        /// Releases the designer component container along with the form.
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
        /// The OK and Cancel buttons carry DialogResult values, which close the dialog and are what
        /// OnClosing inspects. They are also the Accept and Cancel buttons, so Enter and Escape act
        /// the same way. Three checkboxes and the Help button are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.bntOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpReportsAndEmailOptions = new System.Windows.Forms.TabPage();
            this.tlpReportsAndEmailOptions = new System.Windows.Forms.TableLayoutPanel();
            this.gbQAOptions = new System.Windows.Forms.GroupBox();
            this.tlpQAOptions = new System.Windows.Forms.TableLayoutPanel();
            this.cbIncludeLockedRows = new System.Windows.Forms.CheckBox();
            this.cbRunQA = new System.Windows.Forms.CheckBox();
            this.lblInstruction = new System.Windows.Forms.Label();
            this.gbEmailOptions = new System.Windows.Forms.GroupBox();
            this.tlpEmailOptions = new System.Windows.Forms.TableLayoutPanel();
            this.cbSendReportToReviewer2Users = new System.Windows.Forms.CheckBox();
            this.cbSendReportToReviewer1Users = new System.Windows.Forms.CheckBox();
            this.cbSendReportToTranslatorUsers = new System.Windows.Forms.CheckBox();
            this.cbSendReportToProjectManagers = new System.Windows.Forms.CheckBox();
            this.cbSendSeparateReportsPerTranslator = new System.Windows.Forms.CheckBox();
            this.lblAdditionalAddresses = new System.Windows.Forms.Label();
            this.tbAdditionalAddresses = new System.Windows.Forms.TextBox();
            this.tpExportQAReportOnServer = new System.Windows.Forms.TabPage();
            this.tlpExportQAReportOnServer = new System.Windows.Forms.TableLayoutPanel();
            this.cbSaveSeparateReportsPerTranslator = new System.Windows.Forms.CheckBox();
            this.gbExportPathRules = new System.Windows.Forms.GroupBox();
            this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
            this.cbSaveQAReportsOnServer = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpReportsAndEmailOptions.SuspendLayout();
            this.tlpReportsAndEmailOptions.SuspendLayout();
            this.gbQAOptions.SuspendLayout();
            this.tlpQAOptions.SuspendLayout();
            this.gbEmailOptions.SuspendLayout();
            this.tlpEmailOptions.SuspendLayout();
            this.tpExportQAReportOnServer.SuspendLayout();
            this.tlpExportQAReportOnServer.SuspendLayout();
            this.gbExportPathRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 4;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 1);
            this.tableLayoutPanel.Controls.Add(this.bntOK, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.tabControl, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(544, 341);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnHelp.Location = new System.Drawing.Point(466, 315);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // bntOK
            // 
            this.bntOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bntOK.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bntOK.Location = new System.Drawing.Point(304, 315);
            this.bntOK.Name = "bntOK";
            this.bntOK.Size = new System.Drawing.Size(75, 23);
            this.bntOK.TabIndex = 1;
            this.bntOK.Text = "&OK";
            this.bntOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(385, 315);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tableLayoutPanel.SetColumnSpan(this.tabControl, 4);
            this.tabControl.Controls.Add(this.tpReportsAndEmailOptions);
            this.tabControl.Controls.Add(this.tpExportQAReportOnServer);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(3, 3);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(538, 306);
            this.tabControl.TabIndex = 0;
            // 
            // tpReportsAndEmailOptions
            // 
            this.tpReportsAndEmailOptions.Controls.Add(this.tlpReportsAndEmailOptions);
            this.tpReportsAndEmailOptions.Location = new System.Drawing.Point(4, 22);
            this.tpReportsAndEmailOptions.Name = "tpReportsAndEmailOptions";
            this.tpReportsAndEmailOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tpReportsAndEmailOptions.Size = new System.Drawing.Size(530, 280);
            this.tpReportsAndEmailOptions.TabIndex = 0;
            this.tpReportsAndEmailOptions.Text = "Reports and e-mail options";
            this.tpReportsAndEmailOptions.UseVisualStyleBackColor = true;
            // 
            // tlpReportsAndEmailOptions
            // 
            this.tlpReportsAndEmailOptions.ColumnCount = 1;
            this.tlpReportsAndEmailOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpReportsAndEmailOptions.Controls.Add(this.gbQAOptions, 0, 0);
            this.tlpReportsAndEmailOptions.Controls.Add(this.gbEmailOptions, 0, 1);
            this.tlpReportsAndEmailOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpReportsAndEmailOptions.Location = new System.Drawing.Point(3, 3);
            this.tlpReportsAndEmailOptions.Name = "tlpReportsAndEmailOptions";
            this.tlpReportsAndEmailOptions.RowCount = 2;
            this.tlpReportsAndEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpReportsAndEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpReportsAndEmailOptions.Size = new System.Drawing.Size(524, 274);
            this.tlpReportsAndEmailOptions.TabIndex = 0;
            // 
            // gbQAOptions
            // 
            this.gbQAOptions.AutoSize = true;
            this.gbQAOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbQAOptions.Controls.Add(this.tlpQAOptions);
            this.gbQAOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbQAOptions.Location = new System.Drawing.Point(3, 3);
            this.gbQAOptions.Name = "gbQAOptions";
            this.gbQAOptions.Size = new System.Drawing.Size(518, 91);
            this.gbQAOptions.TabIndex = 0;
            this.gbQAOptions.TabStop = false;
            this.gbQAOptions.Text = "QA options";
            // 
            // tlpQAOptions
            // 
            this.tlpQAOptions.AutoSize = true;
            this.tlpQAOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpQAOptions.ColumnCount = 1;
            this.tlpQAOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpQAOptions.Controls.Add(this.cbIncludeLockedRows, 0, 2);
            this.tlpQAOptions.Controls.Add(this.cbRunQA, 0, 0);
            this.tlpQAOptions.Controls.Add(this.lblInstruction, 0, 1);
            this.tlpQAOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpQAOptions.Location = new System.Drawing.Point(3, 16);
            this.tlpQAOptions.Name = "tlpQAOptions";
            this.tlpQAOptions.RowCount = 3;
            this.tlpQAOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpQAOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpQAOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpQAOptions.Size = new System.Drawing.Size(512, 72);
            this.tlpQAOptions.TabIndex = 0;
            // 
            // cbIncludeLockedRows
            // 
            this.cbIncludeLockedRows.AutoSize = true;
            this.cbIncludeLockedRows.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbIncludeLockedRows.Location = new System.Drawing.Point(3, 52);
            this.cbIncludeLockedRows.Name = "cbIncludeLockedRows";
            this.cbIncludeLockedRows.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.cbIncludeLockedRows.Size = new System.Drawing.Size(506, 17);
            this.cbIncludeLockedRows.TabIndex = 2;
            this.cbIncludeLockedRows.Text = "Include locked rows";
            this.cbIncludeLockedRows.UseVisualStyleBackColor = true;
            // 
            // cbRunQA
            // 
            this.cbRunQA.AutoSize = true;
            this.cbRunQA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbRunQA.Location = new System.Drawing.Point(3, 3);
            this.cbRunQA.Name = "cbRunQA";
            this.cbRunQA.Size = new System.Drawing.Size(506, 17);
            this.cbRunQA.TabIndex = 0;
            this.cbRunQA.Text = "Run QA";
            this.cbRunQA.UseVisualStyleBackColor = true;
            this.cbRunQA.CheckedChanged += new System.EventHandler(this.cbRunQA_CheckedChanged);
            // 
            // lblInstruction
            // 
            this.lblInstruction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInstruction.Location = new System.Drawing.Point(3, 23);
            this.lblInstruction.Name = "lblInstruction";
            this.lblInstruction.Size = new System.Drawing.Size(506, 26);
            this.lblInstruction.TabIndex = 1;
            this.lblInstruction.Text = "If QA is not run, only existing QA results will be included in reports, and consi" +
    "stency check results may be missing";
            // 
            // gbEmailOptions
            // 
            this.gbEmailOptions.AutoSize = true;
            this.gbEmailOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbEmailOptions.Controls.Add(this.tlpEmailOptions);
            this.gbEmailOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbEmailOptions.Location = new System.Drawing.Point(3, 100);
            this.gbEmailOptions.Name = "gbEmailOptions";
            this.gbEmailOptions.Size = new System.Drawing.Size(518, 132);
            this.gbEmailOptions.TabIndex = 1;
            this.gbEmailOptions.TabStop = false;
            this.gbEmailOptions.Text = "Send reports in e-mail to";
            // 
            // tlpEmailOptions
            // 
            this.tlpEmailOptions.AutoSize = true;
            this.tlpEmailOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpEmailOptions.ColumnCount = 2;
            this.tlpEmailOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpEmailOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpEmailOptions.Controls.Add(this.cbSendReportToReviewer2Users, 1, 1);
            this.tlpEmailOptions.Controls.Add(this.cbSendReportToReviewer1Users, 0, 1);
            this.tlpEmailOptions.Controls.Add(this.cbSendReportToTranslatorUsers, 0, 0);
            this.tlpEmailOptions.Controls.Add(this.cbSendReportToProjectManagers, 1, 0);
            this.tlpEmailOptions.Controls.Add(this.cbSendSeparateReportsPerTranslator, 0, 4);
            this.tlpEmailOptions.Controls.Add(this.lblAdditionalAddresses, 0, 2);
            this.tlpEmailOptions.Controls.Add(this.tbAdditionalAddresses, 0, 3);
            this.tlpEmailOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpEmailOptions.Location = new System.Drawing.Point(3, 16);
            this.tlpEmailOptions.Name = "tlpEmailOptions";
            this.tlpEmailOptions.RowCount = 5;
            this.tlpEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpEmailOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpEmailOptions.Size = new System.Drawing.Size(512, 113);
            this.tlpEmailOptions.TabIndex = 0;
            // 
            // cbSendReportToReviewer2Users
            // 
            this.cbSendReportToReviewer2Users.AutoSize = true;
            this.cbSendReportToReviewer2Users.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSendReportToReviewer2Users.Location = new System.Drawing.Point(117, 26);
            this.cbSendReportToReviewer2Users.Name = "cbSendReportToReviewer2Users";
            this.cbSendReportToReviewer2Users.Size = new System.Drawing.Size(392, 17);
            this.cbSendReportToReviewer2Users.TabIndex = 3;
            this.cbSendReportToReviewer2Users.Text = "Reviewer 2 users";
            this.cbSendReportToReviewer2Users.UseVisualStyleBackColor = true;
            // 
            // cbSendReportToReviewer1Users
            // 
            this.cbSendReportToReviewer1Users.AutoSize = true;
            this.cbSendReportToReviewer1Users.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSendReportToReviewer1Users.Location = new System.Drawing.Point(3, 26);
            this.cbSendReportToReviewer1Users.Name = "cbSendReportToReviewer1Users";
            this.cbSendReportToReviewer1Users.Size = new System.Drawing.Size(108, 17);
            this.cbSendReportToReviewer1Users.TabIndex = 2;
            this.cbSendReportToReviewer1Users.Text = "Reviewer 1 users";
            this.cbSendReportToReviewer1Users.UseVisualStyleBackColor = true;
            // 
            // cbSendReportToTranslatorUsers
            // 
            this.cbSendReportToTranslatorUsers.AutoSize = true;
            this.cbSendReportToTranslatorUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSendReportToTranslatorUsers.Location = new System.Drawing.Point(3, 3);
            this.cbSendReportToTranslatorUsers.Name = "cbSendReportToTranslatorUsers";
            this.cbSendReportToTranslatorUsers.Size = new System.Drawing.Size(108, 17);
            this.cbSendReportToTranslatorUsers.TabIndex = 0;
            this.cbSendReportToTranslatorUsers.Text = "Translator users";
            this.cbSendReportToTranslatorUsers.UseVisualStyleBackColor = true;
            // 
            // cbSendReportToProjectManagers
            // 
            this.cbSendReportToProjectManagers.AutoSize = true;
            this.cbSendReportToProjectManagers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSendReportToProjectManagers.Location = new System.Drawing.Point(117, 3);
            this.cbSendReportToProjectManagers.Name = "cbSendReportToProjectManagers";
            this.cbSendReportToProjectManagers.Size = new System.Drawing.Size(392, 17);
            this.cbSendReportToProjectManagers.TabIndex = 1;
            this.cbSendReportToProjectManagers.Text = "Project managers";
            this.cbSendReportToProjectManagers.UseVisualStyleBackColor = true;
            // 
            // cbSendSeparateReportsPerTranslator
            // 
            this.cbSendSeparateReportsPerTranslator.AutoSize = true;
            this.tlpEmailOptions.SetColumnSpan(this.cbSendSeparateReportsPerTranslator, 2);
            this.cbSendSeparateReportsPerTranslator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSendSeparateReportsPerTranslator.Location = new System.Drawing.Point(3, 93);
            this.cbSendSeparateReportsPerTranslator.Name = "cbSendSeparateReportsPerTranslator";
            this.cbSendSeparateReportsPerTranslator.Size = new System.Drawing.Size(506, 17);
            this.cbSendSeparateReportsPerTranslator.TabIndex = 6;
            this.cbSendSeparateReportsPerTranslator.Text = "Send separate reports per translator";
            this.cbSendSeparateReportsPerTranslator.UseVisualStyleBackColor = true;
            // 
            // lblAdditionalAddresses
            // 
            this.tlpEmailOptions.SetColumnSpan(this.lblAdditionalAddresses, 2);
            this.lblAdditionalAddresses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAdditionalAddresses.Location = new System.Drawing.Point(3, 46);
            this.lblAdditionalAddresses.Name = "lblAdditionalAddresses";
            this.lblAdditionalAddresses.Size = new System.Drawing.Size(506, 18);
            this.lblAdditionalAddresses.TabIndex = 4;
            this.lblAdditionalAddresses.Text = "Send to the following additional addresses (separate with semicolon)";
            this.lblAdditionalAddresses.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbAdditionalAddresses
            // 
            this.tlpEmailOptions.SetColumnSpan(this.tbAdditionalAddresses, 2);
            this.tbAdditionalAddresses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbAdditionalAddresses.Location = new System.Drawing.Point(3, 67);
            this.tbAdditionalAddresses.Name = "tbAdditionalAddresses";
            this.tbAdditionalAddresses.Size = new System.Drawing.Size(506, 20);
            this.tbAdditionalAddresses.TabIndex = 5;
            // 
            // tpExportQAReportOnServer
            // 
            this.tpExportQAReportOnServer.Controls.Add(this.tlpExportQAReportOnServer);
            this.tpExportQAReportOnServer.Location = new System.Drawing.Point(4, 22);
            this.tpExportQAReportOnServer.Name = "tpExportQAReportOnServer";
            this.tpExportQAReportOnServer.Padding = new System.Windows.Forms.Padding(3);
            this.tpExportQAReportOnServer.Size = new System.Drawing.Size(530, 280);
            this.tpExportQAReportOnServer.TabIndex = 1;
            this.tpExportQAReportOnServer.Text = "Export QA report on server";
            this.tpExportQAReportOnServer.UseVisualStyleBackColor = true;
            // 
            // tlpExportQAReportOnServer
            // 
            this.tlpExportQAReportOnServer.ColumnCount = 1;
            this.tlpExportQAReportOnServer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpExportQAReportOnServer.Controls.Add(this.cbSaveSeparateReportsPerTranslator, 0, 1);
            this.tlpExportQAReportOnServer.Controls.Add(this.gbExportPathRules, 0, 2);
            this.tlpExportQAReportOnServer.Controls.Add(this.cbSaveQAReportsOnServer, 0, 0);
            this.tlpExportQAReportOnServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpExportQAReportOnServer.Location = new System.Drawing.Point(3, 3);
            this.tlpExportQAReportOnServer.Name = "tlpExportQAReportOnServer";
            this.tlpExportQAReportOnServer.RowCount = 3;
            this.tlpExportQAReportOnServer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpExportQAReportOnServer.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpExportQAReportOnServer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpExportQAReportOnServer.Size = new System.Drawing.Size(524, 274);
            this.tlpExportQAReportOnServer.TabIndex = 0;
            // 
            // cbSaveSeparateReportsPerTranslator
            // 
            this.cbSaveSeparateReportsPerTranslator.AutoSize = true;
            this.cbSaveSeparateReportsPerTranslator.Location = new System.Drawing.Point(3, 26);
            this.cbSaveSeparateReportsPerTranslator.Name = "cbSaveSeparateReportsPerTranslator";
            this.cbSaveSeparateReportsPerTranslator.Size = new System.Drawing.Size(168, 17);
            this.cbSaveSeparateReportsPerTranslator.TabIndex = 1;
            this.cbSaveSeparateReportsPerTranslator.Text = "Separate reports per translator";
            this.cbSaveSeparateReportsPerTranslator.UseVisualStyleBackColor = true;
            this.cbSaveSeparateReportsPerTranslator.CheckedChanged += new System.EventHandler(this.cbSaveSeparateReportsPerTranslator_CheckedChanged);
            // 
            // gbExportPathRules
            // 
            this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
            this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExportPathRules.Location = new System.Drawing.Point(3, 49);
            this.gbExportPathRules.Name = "gbExportPathRules";
            this.gbExportPathRules.Size = new System.Drawing.Size(518, 222);
            this.gbExportPathRules.TabIndex = 2;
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
            this.phcExportPathRule.Size = new System.Drawing.Size(512, 203);
            this.phcExportPathRule.TabIndex = 0;
            // 
            // cbSaveQAReportsOnServer
            // 
            this.cbSaveQAReportsOnServer.AutoSize = true;
            this.cbSaveQAReportsOnServer.Location = new System.Drawing.Point(3, 3);
            this.cbSaveQAReportsOnServer.Name = "cbSaveQAReportsOnServer";
            this.cbSaveQAReportsOnServer.Size = new System.Drawing.Size(151, 17);
            this.cbSaveQAReportsOnServer.TabIndex = 0;
            this.cbSaveQAReportsOnServer.Text = "Save QA reports on server";
            this.cbSaveQAReportsOnServer.UseVisualStyleBackColor = true;
            this.cbSaveQAReportsOnServer.CheckedChanged += new System.EventHandler(this.cbSaveQAReportsOnServer_CheckedChanged);
            // 
            // AutomatedServerQAReportExportSettingsForm
            // 
            this.AcceptButton = this.bntOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(544, 341);
            this.Controls.Add(this.tableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 380);
            this.Name = "AutomatedServerQAReportExportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Run QA and create reports";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpReportsAndEmailOptions.ResumeLayout(false);
            this.tlpReportsAndEmailOptions.ResumeLayout(false);
            this.tlpReportsAndEmailOptions.PerformLayout();
            this.gbQAOptions.ResumeLayout(false);
            this.gbQAOptions.PerformLayout();
            this.tlpQAOptions.ResumeLayout(false);
            this.tlpQAOptions.PerformLayout();
            this.gbEmailOptions.ResumeLayout(false);
            this.gbEmailOptions.PerformLayout();
            this.tlpEmailOptions.ResumeLayout(false);
            this.tlpEmailOptions.PerformLayout();
            this.tpExportQAReportOnServer.ResumeLayout(false);
            this.tlpExportQAReportOnServer.ResumeLayout(false);
            this.tlpExportQAReportOnServer.PerformLayout();
            this.gbExportPathRules.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Methods
    }
}
