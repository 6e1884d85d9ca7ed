/*
 * A dialog that edits an MQXLIFF export settings object in place. The constructor builds a
 * PlaceholderResolver from the project template's metadata and loads the three check boxes from
 * the settings. It then shows one of two panels, chosen by the runtime type of the settings: a
 * target folder control for MQXLIFFExportSettings, or a placeholder-based path rule editor for any
 * other subtype, which is cast to ServerMQXLIFFExportSettings. OnClosing writes the values back
 * only when the dialog result is OK. updateCheckBoxStates keeps compression forced on while either
 * include option is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using RentaZo.Resources;
using RentaZo.Utils.Gui;
using RentaZo.Utils;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System.Reflection;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Dialog for editing the settings of automated MQXLIFF export.
	/// </summary>
	public class AutomatedMQXLIFFExportSettingsForm : System.Windows.Forms.Form
	{
		#region Fields

		/// <summary>
		/// The caller's own object, not a copy. On OK it is changed in place, so the caller sees
		/// the edits through its existing reference.
		/// </summary>
		MQXLIFFExportSettingsBase settings;
		/// <summary>
		/// Built once in the constructor and handed to whichever panel is shown, so both panels
		/// resolve placeholders from the same template values.
		/// </summary>
		PlaceholderResolver placeholderResolver;

		#endregion

		#region Controls and component designer variables

		private System.ComponentModel.IContainer components;
		private RentaZo.Project.Dialogs.AutomatedExportTargetFolderSettingsControl targetFolderSettingControl;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox gbDestinationFolder;
		private System.Windows.Forms.GroupBox gbExportSettings;
		private System.Windows.Forms.CheckBox cbIncludeSkeletonAndPreview;
		private System.Windows.Forms.CheckBox cbIncludeMajorVersionHistory;
		private System.Windows.Forms.CheckBox cbExportAsCompressed;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel tlpExportSettings;
		private System.Windows.Forms.GroupBox gbExportPathRules;
		private TwoColumnPlaceholderControl phcExportPathRule;

		#endregion

		#region Constructor and initialization

		/// <summary>
		/// Creates the window and initializes the UI.
		/// </summary>
		public AutomatedMQXLIFFExportSettingsForm(
			MQXLIFFExportSettingsBase settings,
			ProjectTemplateData projectTemplate,
			string templateName)
		{
			InitializeComponent();

			// In the designer there is no real template or settings, so localisation and binding
			// are skipped and only the designer layout runs.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.settings = settings;
			placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);

			// Each metadata value is registered only when it is non-empty. An empty Client, for
			// example, leaves the Client placeholder unregistered rather than bound to an empty
			// string.
			if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
				placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectTemplate.GenericProjectMeta.ProjectId);
			if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
				placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
			if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
				placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
			if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
				placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
			// The naming rule is expanded with the resolver as it stands at this point, so the
			// ProjectID, Client, Domain and Subject values added just above are available to it.
			// The expanded text becomes the ProjectName value.
			if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
				placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
			// Registered unconditionally, unlike the metadata values above.
			placeholderResolver.Add(ProjectTemplatePlaceholderType.Template, templateName);

            gbExportPathRules.Visible = false;

			// Setting Checked raises CheckedChanged only when the value actually changes. If
			// ExportAsCompressed is stored as false, the compressed handler never runs and the
			// postfix keeps its designer value, ".mqxliff".
			cbIncludeSkeletonAndPreview.Checked = settings.IncludeSkeletonAndPreview;
			cbIncludeMajorVersionHistory.Checked = settings.IncludeMajorVersionHistory;
			cbExportAsCompressed.Checked = settings.ExportAsCompressed;
			// Called explicitly after all three values are loaded, because no events fire when the
			// stored values match the unchecked defaults. If IncludeMajorVersionHistory is true
			// and ExportAsCompressed is false, compression ends up checked and locked.
			updateCheckBoxStates();

			// The same type test in OnClosing decides which fields are saved, so both places must
			// stay in step.
			if (settings is MQXLIFFExportSettings)
			{
				gbDestinationFolder.Visible = true;
				gbExportPathRules.Visible = false;

				MQXLIFFExportSettings exportSetting = settings as MQXLIFFExportSettings;
				targetFolderSettingControl.Initialize(
					ExportModes.XLIFF,
					exportSetting.RelativePath,
					exportSetting.TargetFolderPath,
					exportSetting.RecreateFolderStructure,
					placeholderResolver);
			}
			else
			{
				gbDestinationFolder.Visible = false;
				gbExportPathRules.Visible = true;

				// The placeholders offered in the path rule editor, described through the resolver
				// so they can show the template's current values.
				ServerMQXLIFFExportSettings exportSetting = settings as ServerMQXLIFFExportSettings;
                IEnumerable<PlaceholderDescriptor> placeholderDescriptors =
                    ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>()
                    {
						ProjectTemplatePlaceholderType.SourceLanguageCode,
						ProjectTemplatePlaceholderType.SrcLangIso3,
						ProjectTemplatePlaceholderType.SourceLanguageCode_RFC3066,
						ProjectTemplatePlaceholderType.SourceLanguageCode_RentaZo6,
						ProjectTemplatePlaceholderType.ProjectID,
						ProjectTemplatePlaceholderType.Client,
						ProjectTemplatePlaceholderType.Domain,
						ProjectTemplatePlaceholderType.Subject,
						ProjectTemplatePlaceholderType.ProjectName,
						ProjectTemplatePlaceholderType.DocumentPath,
						ProjectTemplatePlaceholderType.DocumentPathWithoutFileName,
						ProjectTemplatePlaceholderType.DocumentName,
						ProjectTemplatePlaceholderType.DocumentExtension,
						ProjectTemplatePlaceholderType.TargetLanguageCode,
						ProjectTemplatePlaceholderType.TrgLangIso3,
						ProjectTemplatePlaceholderType.CreationDate_Year,
						ProjectTemplatePlaceholderType.CreationDate_Year_2Digit,
						ProjectTemplatePlaceholderType.CreationDate_Month,
						ProjectTemplatePlaceholderType.CreationDate_Month_2Digit,
						ProjectTemplatePlaceholderType.CreationDate_Day,
						ProjectTemplatePlaceholderType.CreationDate_Day_2Digit,
						ProjectTemplatePlaceholderType.TargetLanguageCode_RFC3066,
						ProjectTemplatePlaceholderType.TargetLanguageCode_RentaZo6,
						ProjectTemplatePlaceholderType.User,
                    }, placeholderResolver);

			    // Loads the stored rule. The postfix shown beside it follows the compression check
			    // box through cbExportAsCompressed_CheckedChanged.
			    phcExportPathRule.Initialize(exportSetting.ExportPathRule, placeholderDescriptors);
                phcExportPathRule.Instruction = RentaZoResourceManager.Instance
                    .GetString("ServerExportActions.ExportPathRule.Instruction");
            }
		}

		#endregion

		#region Events

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// Cancel, Esc through CancelButton, or closing the window by other means leaves the
			// settings object untouched.
			if (this.DialogResult == DialogResult.OK)
			{
				settings.IncludeSkeletonAndPreview = cbIncludeSkeletonAndPreview.Checked;
				settings.IncludeMajorVersionHistory = cbIncludeMajorVersionHistory.Checked;
				settings.ExportAsCompressed = cbExportAsCompressed.Checked;

				if (settings is MQXLIFFExportSettings)
				{
					(settings as MQXLIFFExportSettings).RelativePath = targetFolderSettingControl.RelativePath;
					(settings as MQXLIFFExportSettings).TargetFolderPath = targetFolderSettingControl.TargetFolderPath;
					(settings as MQXLIFFExportSettings).RecreateFolderStructure = targetFolderSettingControl.RecreateFolderStructure;
				}
				else
				{
					(settings as ServerMQXLIFFExportSettings).ExportPathRule = phcExportPathRule.NamingRule;
				}
			}
		}

		/// <summary>
		/// Skeleton/preview or version history requires a compressed file, so either box forces
		/// compression on and disables it. Unchecking both only re-enables the box and keeps it
		/// checked: check skeleton, then uncheck it, and compression stays checked but becomes
		/// editable again.
		/// </summary>
		private void updateCheckBoxStates()
		{
			if (cbIncludeSkeletonAndPreview.Checked || cbIncludeMajorVersionHistory.Checked)
			{
				cbExportAsCompressed.Checked = true;
				cbExportAsCompressed.Enabled = false;
			}
			else
			{
				cbExportAsCompressed.Enabled = true;
			}
		}

		private void cbIncludeSkeletonAndPreview_CheckedChanged(object sender, System.EventArgs e)
		{
			updateCheckBoxStates();
		}

		private void cbIncludeMajorVersionHistory_CheckedChanged(object sender, System.EventArgs e)
		{
			updateCheckBoxStates();
		}

		/// <summary>
		/// Also runs when updateCheckBoxStates forces the box on, so the path rule postfix switches
		/// to ".mqxlz" without user input.
		/// </summary>
		private void cbExportAsCompressed_CheckedChanged(object sender, System.EventArgs e)
		{
            if (cbExportAsCompressed.Checked)
            {
                phcExportPathRule.Postfix = ".mqxlz";
            }
            else
            {
                phcExportPathRule.Postfix = ".mqxliff";
            }
		}

		private void AutomatedMQXLIFFExportSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			// Runs when the user presses F1 in the dialog.
			HelpHelper.ShowHelp("MQXLIFF-export-settings.html");
		}

		#endregion

		#region Component designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released, and only on an explicit Dispose, not from a
			// finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbDestinationFolder = new System.Windows.Forms.GroupBox();
            this.targetFolderSettingControl = new RentaZo.Project.Dialogs.AutomatedExportTargetFolderSettingsControl();
            this.gbExportSettings = new System.Windows.Forms.GroupBox();
            this.tlpExportSettings = new System.Windows.Forms.TableLayoutPanel();
            this.cbExportAsCompressed = new System.Windows.Forms.CheckBox();
            this.cbIncludeSkeletonAndPreview = new System.Windows.Forms.CheckBox();
            this.cbIncludeMajorVersionHistory = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gbExportPathRules = new System.Windows.Forms.GroupBox();
            this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
            this.gbDestinationFolder.SuspendLayout();
            this.gbExportSettings.SuspendLayout();
            this.tlpExportSettings.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.gbExportPathRules.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOk.Location = new System.Drawing.Point(430, 556);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 24);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.Location = new System.Drawing.Point(511, 556);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbDestinationFolder
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbDestinationFolder, 3);
            this.gbDestinationFolder.Controls.Add(this.targetFolderSettingControl);
            this.gbDestinationFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDestinationFolder.Location = new System.Drawing.Point(3, 97);
            this.gbDestinationFolder.Name = "gbDestinationFolder";
            this.gbDestinationFolder.Size = new System.Drawing.Size(583, 140);
            this.gbDestinationFolder.TabIndex = 1;
            this.gbDestinationFolder.TabStop = false;
            this.gbDestinationFolder.Text = "Destination folder";
            // 
            // targetFolderSettingControl
            // 
            this.targetFolderSettingControl.AutoSize = true;
            this.targetFolderSettingControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.targetFolderSettingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.targetFolderSettingControl.Location = new System.Drawing.Point(3, 16);
            this.targetFolderSettingControl.Name = "targetFolderSettingControl";
            this.targetFolderSettingControl.Size = new System.Drawing.Size(577, 121);
            this.targetFolderSettingControl.TabIndex = 0;
            // 
            // gbExportSettings
            // 
            this.gbExportSettings.AutoSize = true;
            this.gbExportSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.SetColumnSpan(this.gbExportSettings, 3);
            this.gbExportSettings.Controls.Add(this.tlpExportSettings);
            this.gbExportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExportSettings.Location = new System.Drawing.Point(3, 3);
            this.gbExportSettings.Name = "gbExportSettings";
            this.gbExportSettings.Size = new System.Drawing.Size(583, 88);
            this.gbExportSettings.TabIndex = 0;
            this.gbExportSettings.TabStop = false;
            this.gbExportSettings.Text = "Export settings";
            // 
            // tlpExportSettings
            // 
            this.tlpExportSettings.AutoSize = true;
            this.tlpExportSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpExportSettings.ColumnCount = 1;
            this.tlpExportSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpExportSettings.Controls.Add(this.cbExportAsCompressed, 0, 2);
            this.tlpExportSettings.Controls.Add(this.cbIncludeSkeletonAndPreview, 0, 0);
            this.tlpExportSettings.Controls.Add(this.cbIncludeMajorVersionHistory, 0, 1);
            this.tlpExportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpExportSettings.Location = new System.Drawing.Point(3, 16);
            this.tlpExportSettings.Name = "tlpExportSettings";
            this.tlpExportSettings.RowCount = 3;
            this.tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpExportSettings.Size = new System.Drawing.Size(577, 69);
            this.tlpExportSettings.TabIndex = 0;
            // 
            // cbExportAsCompressed
            // 
            this.cbExportAsCompressed.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbExportAsCompressed.Location = new System.Drawing.Point(3, 49);
            this.cbExportAsCompressed.Name = "cbExportAsCompressed";
            this.cbExportAsCompressed.Size = new System.Drawing.Size(571, 17);
            this.cbExportAsCompressed.TabIndex = 2;
            this.cbExportAsCompressed.Text = "Save a compressed file (.mqxlz)";
            this.cbExportAsCompressed.UseVisualStyleBackColor = true;
            this.cbExportAsCompressed.CheckedChanged += new System.EventHandler(this.cbExportAsCompressed_CheckedChanged);
            // 
            // cbIncludeSkeletonAndPreview
            // 
            this.cbIncludeSkeletonAndPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbIncludeSkeletonAndPreview.Location = new System.Drawing.Point(3, 3);
            this.cbIncludeSkeletonAndPreview.Name = "cbIncludeSkeletonAndPreview";
            this.cbIncludeSkeletonAndPreview.Size = new System.Drawing.Size(571, 17);
            this.cbIncludeSkeletonAndPreview.TabIndex = 0;
            this.cbIncludeSkeletonAndPreview.Text = "Include skeleton and preview";
            this.cbIncludeSkeletonAndPreview.UseVisualStyleBackColor = true;
            this.cbIncludeSkeletonAndPreview.CheckedChanged += new System.EventHandler(this.cbIncludeSkeletonAndPreview_CheckedChanged);
            // 
            // cbIncludeMajorVersionHistory
            // 
            this.cbIncludeMajorVersionHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbIncludeMajorVersionHistory.Location = new System.Drawing.Point(3, 26);
            this.cbIncludeMajorVersionHistory.Name = "cbIncludeMajorVersionHistory";
            this.cbIncludeMajorVersionHistory.Size = new System.Drawing.Size(571, 17);
            this.cbIncludeMajorVersionHistory.TabIndex = 1;
            this.cbIncludeMajorVersionHistory.Text = "Include major version history";
            this.cbIncludeMajorVersionHistory.UseVisualStyleBackColor = true;
            this.cbIncludeMajorVersionHistory.CheckedChanged += new System.EventHandler(this.cbIncludeMajorVersionHistory_CheckedChanged);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.btnOk, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.gbDestinationFolder, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.gbExportSettings, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(589, 583);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // gbExportPathRules
            // 
            this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
            this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
            this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbExportPathRules.Location = new System.Drawing.Point(3, 243);
            this.gbExportPathRules.Name = "gbExportPathRules";
            this.gbExportPathRules.Size = new System.Drawing.Size(583, 307);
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
            this.phcExportPathRule.Postfix = ".mqxliff";
            this.phcExportPathRule.Size = new System.Drawing.Size(577, 288);
            this.phcExportPathRule.TabIndex = 1;
            // 
            // AutomatedMQXLIFFExportSettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(589, 583);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomatedMQXLIFFExportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "MQXLIFF export settings";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AutomatedMQXLIFFExportSettingsForm_HelpRequested);
            this.gbDestinationFolder.ResumeLayout(false);
            this.gbDestinationFolder.PerformLayout();
            this.gbExportSettings.ResumeLayout(false);
            this.gbExportSettings.PerformLayout();
            this.tlpExportSettings.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.gbExportPathRules.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
