/*
 * Edits a two-column RTF export settings object in a modal dialog, writing the results into the
 * object that the caller passed in. The constructor builds a placeholder resolver from the project
 * template metadata and copies the setting values into the checkboxes. It then checks the runtime
 * type of the settings object: a TwoColumnRTFExportSettings gets the destination folder control,
 * and any other type gets the placeholder-based export path rule editor. OnClosing writes the
 * checkbox values back only when the dialog closes with OK. While the path rule editor is shown,
 * the single-RTF checkbox decides which placeholders are offered, and OK stays enabled only while
 * the rule has no invalid placeholder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Dialog for Automated two column RTF export settings. This dialog settings are depend on the project template, which effect this project.
	/// </summary>
	public class AutomatedTwoColumnRTFExportSettingsForm : Form
	{
		/// <summary>
		/// This is the caller's object, not a copy; OnClosing assigns its properties directly. It
		/// stays null when the form is built inside the designer.
		/// </summary>
		private readonly TwoColumnRTFExportSettingsBase settings;
		/// <summary>
		/// Built once in the constructor. It is shared by the target folder control and by every
		/// rebuild of the placeholder descriptors.
		/// </summary>
		private readonly PlaceholderResolver placeholderResolver;

		private System.ComponentModel.IContainer components = null;
		private Button btnOk;
		private Button btnCancel;
		private GroupBox gbDestinationFolder;
		private AutomatedExportTargetFolderSettingsControl targetFolderSettingControl;
		private CheckBox cbExportAllDocsInSingleRTF;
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

		/// <summary>
		/// Constructor for dialog creation.
		/// </summary>
		public AutomatedTwoColumnRTFExportSettingsForm(TwoColumnRTFExportSettingsBase settings, ProjectTemplateData projectTemplate, string templateName)
		{
			// Must run first: every control used below is created here, and the CheckedChanged
			// handlers are wired here too, so setting Checked later can fire them.
			InitializeComponent();

			// In the designer only the controls are built; settings and placeholderResolver are
			// left null.
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
				this.settings = settings;

				placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
				// initialize placeholder resolver with project template meta data
				if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
				{
					// Only non-empty metadata values are added, so an empty project ID or client
					// leaves that placeholder unregistered in the resolver.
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
					// The project name is derived by resolving the naming rule against the
					// placeholders added so far. A rule using the project ID and client gets their
					// values, but the template name added below is not yet available to it.
					placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, 
						placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
				}

				placeholderResolver.Add(ProjectTemplatePlaceholderType.Template, templateName);

				// The same type test is repeated in OnClosing and
				// cbExportAllDocsInSingleRTF_CheckedChanged, so the shown editor and the saved
				// properties stay in step.
				if (this.settings is TwoColumnRTFExportSettings)
				{
					// Setting destination folder controls.
					gbDestinationFolder.Visible = true;

					gbExportPathRules.Visible = false;

					var twoColumnRTFExportSettings = this.settings as TwoColumnRTFExportSettings;
					targetFolderSettingControl.Initialize(
						ExportModes.TwoColumnRTF, twoColumnRTFExportSettings.RelativePath, twoColumnRTFExportSettings.TargetFolderPath, twoColumnRTFExportSettings.RecreateFolderStructure,
						placeholderResolver);

				}
				else
				{
					// Setting export path rule
					gbDestinationFolder.Visible = false;

					gbExportPathRules.Visible = true;

					// Every type other than TwoColumnRTFExportSettings is treated as the server
					// settings type here.
					var serverTwoColumnRTFExportSettings = this.settings as ServerTwoColumnRTFExportSettings;
					initializeServerPlaceholders(serverTwoColumnRTFExportSettings.ExportPathRule);
					phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
				}



				// Setting layout controls
				cbExportComment.Checked = this.settings.ExportComment;
				// The designer leaves these boxes checked by default, so these assignments decide
				// their real state.
				cbExportStatus.Checked = this.settings.ExportSegStatus;

				// If this changes the box to checked, cbExportTwoTargetColumns_CheckedChanged
				// fires and enables the dependent checkbox.
				cbExportTwoTargetColumns.Checked = this.settings.ExportTwoTargetColumn;
				cbLeaveSecondTargetColEmpty.Checked = this.settings.SecondTargetColumnEmpty;

				cbFormatTagsWithStyle.Checked = this.settings.FormatTagsWithStyle;
				cbExportITagFullText.Checked = this.settings.ExportITagsFullText;

				// If this changes the box to checked, the handler rebuilds the server
				// placeholders. It reads the rule text from the editor, which was set by the
				// initializeServerPlaceholders call above.
				cbExportAllDocsInSingleRTF.Checked = this.settings.ExportAllDocToSingleRTF;
				cbIncludeLocked.Checked = this.settings.ExportLockedSegments;
			}
		}

		/// <summary>
		/// btnOk has DialogResult OK, so only that button, or Enter through AcceptButton, leads to
		/// the write-back. Cancel, Escape or the close box leave settings untouched.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			if (this.DialogResult == DialogResult.OK)
			{
				settings.ExportTwoTargetColumn = cbExportTwoTargetColumns.Checked;
				settings.ExportAllDocToSingleRTF = cbExportAllDocsInSingleRTF.Checked;
				settings.ExportSegStatus = cbExportStatus.Checked;
				settings.SecondTargetColumnEmpty = cbLeaveSecondTargetColEmpty.Checked;
				settings.FormatTagsWithStyle = cbFormatTagsWithStyle.Checked;
				settings.ExportITagsFullText = cbExportITagFullText.Checked;
				settings.ExportComment = cbExportComment.Checked;
				settings.ExportLockedSegments = cbIncludeLocked.Checked;


				// Folder values come from the target folder control, and the path rule comes from
				// the placeholder editor, matching the editor that the constructor made visible.
				if (settings is TwoColumnRTFExportSettings)
				{
					(settings as TwoColumnRTFExportSettings).RelativePath = targetFolderSettingControl.RelativePath;
					(settings as TwoColumnRTFExportSettings).TargetFolderPath = targetFolderSettingControl.TargetFolderPath;
					(settings as TwoColumnRTFExportSettings).RecreateFolderStructure = targetFolderSettingControl.RecreateFolderStructure;
				}
				else
				{
					(settings as ServerTwoColumnRTFExportSettings).ExportPathRule = phcExportPathRule.NamingRule;
				}
			}
		}

		/// <summary>
		/// Changed the exportTwoTargetColumn handler.
		/// </summary>
		private void cbExportTwoTargetColumns_CheckedChanged(object sender, EventArgs e)
		{
			// Unchecking clears and disables the dependent box, so SecondTargetColumnEmpty is
			// saved as false whenever two target columns are off.
			if (cbExportTwoTargetColumns.Checked)
			{
				cbLeaveSecondTargetColEmpty.Enabled = true;
			}
			else
			{
				cbLeaveSecondTargetColEmpty.Checked = false;
				cbLeaveSecondTargetColEmpty.Enabled = false;
			}
		}

		/// <summary>
		/// Changed the exportAllDocToSingleRTF handler.
		/// </summary>
		private void cbExportAllDocsInSingleRTF_CheckedChanged(object sender, EventArgs e)
		{
			// The placeholder editor is used only for server settings. The current rule text is
			// passed back in, so the user's edits survive the rebuild.
			if (settings is ServerTwoColumnRTFExportSettings)
			{
				initializeServerPlaceholders(phcExportPathRule.NamingRule);
			}
		}

		/// <summary>
		/// Called, when naming rule was changed.
		/// </summary>
		private void phcExportPathRule_NamingRuleChanged(object sender, EventArgs e)
		{
			// Keeps OK disabled while the edited rule refers to a placeholder that is not valid
			// for the editor.
			btnOk.Enabled = !phcExportPathRule.ContainsInvalidPlaceholder;
		}

		/// <summary>
		/// Initialize placeholder control in case of server location.
		/// </summary>
		private void initializeServerPlaceholders(string exportPathRule)
		{
			// Builds the placeholder list in a fixed order. Multi-document and server directory
			// placeholders are included only when each document gets its own RTF. For example,
			// with the single-RTF box unchecked the list holds 24 types; with it checked it holds
			// 15, including the two single-document directory types.
			List<ProjectTemplatePlaceholderType> placeholderTypes = new List<ProjectTemplatePlaceholderType>();

			if (!cbExportAllDocsInSingleRTF.Checked)
			{
				placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
				{
					ProjectTemplatePlaceholderType.MultipleDocumentDirectoryPath,
					ProjectTemplatePlaceholderType.MultipleDocumentDirectoryFullPath,
					ProjectTemplatePlaceholderType.MultipleDocumentDirectoryName,
					ProjectTemplatePlaceholderType.MultipleDocumentDirectoryRelativePath
				});
			}

			placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.ProjectID,
				ProjectTemplatePlaceholderType.Client,
				ProjectTemplatePlaceholderType.Domain,
				ProjectTemplatePlaceholderType.Subject,
				ProjectTemplatePlaceholderType.ProjectName
			});

			if (!cbExportAllDocsInSingleRTF.Checked)
			{
				placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
				{
					ProjectTemplatePlaceholderType.ServerDocumentDirectoryPath,
					ProjectTemplatePlaceholderType.ServerDocumentDirectoryFullPath
				});
			}

			placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.DocumentFilePath,
				ProjectTemplatePlaceholderType.DocumentFullPath
			});

			if (cbExportAllDocsInSingleRTF.Checked)
			{
				placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
				{
					ProjectTemplatePlaceholderType.SingleDocumentDirectoryName,
					ProjectTemplatePlaceholderType.SingleDocumentDirectoryRelativePath
				});
			}
			else
			{
				placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
				{
					ProjectTemplatePlaceholderType.DocumentFilename,
					ProjectTemplatePlaceholderType.DocumentSubDir
				});
			}

			placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
			{
				ProjectTemplatePlaceholderType.DocumentListUserName,
				ProjectTemplatePlaceholderType.SourceLanguageCulture,
				ProjectTemplatePlaceholderType.TargetLanguageCulture,
				ProjectTemplatePlaceholderType.TargetLanguageCultureSeparatedWithDash,
				ProjectTemplatePlaceholderType.TargetLanguageNameInEnglish,
				ProjectTemplatePlaceholderType.TargetLanguageNameInNativeLanguage
			});

			if (!cbExportAllDocsInSingleRTF.Checked)
			{
				placeholderTypes.AddRange(new List<ProjectTemplatePlaceholderType>
				{
					ProjectTemplatePlaceholderType.MultipleDocumentListNamingOption,
					ProjectTemplatePlaceholderType.MultipleDocumentListMetadata,
					ProjectTemplatePlaceholderType.MultipleDocumentListCounter
				});
			}

			// Placeholder descriptors are produced from the chosen types together with the project
			// resolver, then handed to the editor along with the rule.
			phcExportPathRule.Initialize(exportPathRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(placeholderTypes, placeholderResolver));

			// Recomputed after every rebuild, so the OK button reflects the rule against the newly
			// offered placeholder set.
			btnOk.Enabled = !phcExportPathRule.ContainsInvalidPlaceholder;
		}

		/// <summary>
		/// Handler for helpbutton click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelp_Click(object sender, EventArgs e) {
			showHelp();
		}

		private void AutomatedTwoColumnRTFExportSettingsForm_KeyDown(object sender, KeyEventArgs e)
		{
			// This fires for F1 anywhere in the dialog because the designer sets KeyPreview, which
			// sends keys to the form before the focused control.
			if (e.KeyData == Keys.F1)
			{
				showHelp();
			}
		}

		/// <summary>
		/// Show the dialogs helppage
		/// </summary>
		private void showHelp()
		{
			// Both the Help button and F1 route here, so they open the same page.
			HelpHelper.ShowHelp("Two-column-RTF-export-settings.html");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases designer-created components only on an explicit dispose, then lets the base
			// form dispose its controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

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
			this.cbExportAllDocsInSingleRTF = new System.Windows.Forms.CheckBox();
			this.cbExportTwoTargetColumns = new System.Windows.Forms.CheckBox();
			this.cbLeaveSecondTargetColEmpty = new System.Windows.Forms.CheckBox();
			this.cbFormatTagsWithStyle = new System.Windows.Forms.CheckBox();
			this.cbExportITagFullText = new System.Windows.Forms.CheckBox();
			this.cbExportComment = new System.Windows.Forms.CheckBox();
			this.cbExportStatus = new System.Windows.Forms.CheckBox();
			this.gbMiscellaneous = new System.Windows.Forms.GroupBox();
			this.tlpMiscellaneous = new System.Windows.Forms.TableLayoutPanel();
			this.cbIncludeLocked = new System.Windows.Forms.CheckBox();
			this.gbFormat = new System.Windows.Forms.GroupBox();
			this.tlpFormat = new System.Windows.Forms.TableLayoutPanel();
			this.gbLayout = new System.Windows.Forms.GroupBox();
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gbExportPathRules = new System.Windows.Forms.GroupBox();
			this.phcExportPathRule = new RentaZo.Controls.TwoColumnPlaceholderControl();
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
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(344, 725);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(425, 725);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// gbDestinationFolder
			// 
			this.tableLayoutPanel.SetColumnSpan(this.gbDestinationFolder, 4);
			this.gbDestinationFolder.Controls.Add(this.targetFolderSettingControl);
			this.gbDestinationFolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbDestinationFolder.Location = new System.Drawing.Point(3, 262);
			this.gbDestinationFolder.Name = "gbDestinationFolder";
			this.gbDestinationFolder.Size = new System.Drawing.Size(578, 144);
			this.gbDestinationFolder.TabIndex = 3;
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
			this.targetFolderSettingControl.Size = new System.Drawing.Size(572, 125);
			this.targetFolderSettingControl.TabIndex = 0;
			// 
			// cbExportAllDocsInSingleRTF
			// 
			this.cbExportAllDocsInSingleRTF.AutoSize = true;
			this.cbExportAllDocsInSingleRTF.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbExportAllDocsInSingleRTF.Location = new System.Drawing.Point(3, 3);
			this.cbExportAllDocsInSingleRTF.Name = "cbExportAllDocsInSingleRTF";
			this.cbExportAllDocsInSingleRTF.Size = new System.Drawing.Size(566, 17);
			this.cbExportAllDocsInSingleRTF.TabIndex = 0;
			this.cbExportAllDocsInSingleRTF.Text = "Export all selected documents in a single RTF file";
			this.cbExportAllDocsInSingleRTF.UseVisualStyleBackColor = true;
			this.cbExportAllDocsInSingleRTF.CheckedChanged += new System.EventHandler(this.cbExportAllDocsInSingleRTF_CheckedChanged);
			// 
			// cbExportTwoTargetColumns
			// 
			this.cbExportTwoTargetColumns.AutoSize = true;
			this.cbExportTwoTargetColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbExportTwoTargetColumns.Location = new System.Drawing.Point(3, 49);
			this.cbExportTwoTargetColumns.Name = "cbExportTwoTargetColumns";
			this.cbExportTwoTargetColumns.Size = new System.Drawing.Size(566, 17);
			this.cbExportTwoTargetColumns.TabIndex = 2;
			this.cbExportTwoTargetColumns.Text = "Two target columns in table";
			this.cbExportTwoTargetColumns.UseVisualStyleBackColor = true;
			this.cbExportTwoTargetColumns.CheckedChanged += new System.EventHandler(this.cbExportTwoTargetColumns_CheckedChanged);
			// 
			// cbLeaveSecondTargetColEmpty
			// 
			this.cbLeaveSecondTargetColEmpty.AutoSize = true;
			this.cbLeaveSecondTargetColEmpty.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbLeaveSecondTargetColEmpty.Enabled = false;
			this.cbLeaveSecondTargetColEmpty.Location = new System.Drawing.Point(24, 72);
			this.cbLeaveSecondTargetColEmpty.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);
			this.cbLeaveSecondTargetColEmpty.Name = "cbLeaveSecondTargetColEmpty";
			this.cbLeaveSecondTargetColEmpty.Size = new System.Drawing.Size(545, 17);
			this.cbLeaveSecondTargetColEmpty.TabIndex = 3;
			this.cbLeaveSecondTargetColEmpty.Text = "Leave second target column empty";
			this.cbLeaveSecondTargetColEmpty.UseVisualStyleBackColor = true;
			// 
			// cbFormatTagsWithStyle
			// 
			this.cbFormatTagsWithStyle.AutoSize = true;
			this.cbFormatTagsWithStyle.Checked = true;
			this.cbFormatTagsWithStyle.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbFormatTagsWithStyle.Location = new System.Drawing.Point(3, 3);
			this.cbFormatTagsWithStyle.Name = "cbFormatTagsWithStyle";
			this.cbFormatTagsWithStyle.Size = new System.Drawing.Size(210, 17);
			this.cbFormatTagsWithStyle.TabIndex = 0;
			this.cbFormatTagsWithStyle.Text = "Format tags with the \"mqInternal\" style ";
			this.cbFormatTagsWithStyle.UseVisualStyleBackColor = true;
			// 
			// cbExportITagFullText
			// 
			this.cbExportITagFullText.AutoSize = true;
			this.cbExportITagFullText.Location = new System.Drawing.Point(3, 26);
			this.cbExportITagFullText.Name = "cbExportITagFullText";
			this.cbExportITagFullText.Size = new System.Drawing.Size(172, 17);
			this.cbExportITagFullText.TabIndex = 1;
			this.cbExportITagFullText.Text = "Export the full text of inline tags";
			this.cbExportITagFullText.UseVisualStyleBackColor = true;
			// 
			// cbExportComment
			// 
			this.cbExportComment.AutoSize = true;
			this.cbExportComment.Checked = true;
			this.cbExportComment.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbExportComment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbExportComment.Location = new System.Drawing.Point(3, 3);
			this.cbExportComment.Name = "cbExportComment";
			this.cbExportComment.Size = new System.Drawing.Size(566, 17);
			this.cbExportComment.TabIndex = 0;
			this.cbExportComment.Text = "Export comments";
			this.cbExportComment.UseVisualStyleBackColor = true;
			// 
			// cbExportStatus
			// 
			this.cbExportStatus.AutoSize = true;
			this.cbExportStatus.Checked = true;
			this.cbExportStatus.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbExportStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbExportStatus.Location = new System.Drawing.Point(3, 26);
			this.cbExportStatus.Name = "cbExportStatus";
			this.cbExportStatus.Size = new System.Drawing.Size(566, 17);
			this.cbExportStatus.TabIndex = 1;
			this.cbExportStatus.Text = "Export segment status";
			this.cbExportStatus.UseVisualStyleBackColor = true;
			// 
			// gbMiscellaneous
			// 
			this.gbMiscellaneous.AutoSize = true;
			this.gbMiscellaneous.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.SetColumnSpan(this.gbMiscellaneous, 4);
			this.gbMiscellaneous.Controls.Add(this.tlpMiscellaneous);
			this.gbMiscellaneous.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbMiscellaneous.Location = new System.Drawing.Point(3, 191);
			this.gbMiscellaneous.Name = "gbMiscellaneous";
			this.gbMiscellaneous.Size = new System.Drawing.Size(578, 65);
			this.gbMiscellaneous.TabIndex = 2;
			this.gbMiscellaneous.TabStop = false;
			this.gbMiscellaneous.Text = "Miscellaneous";
			// 
			// tlpMiscellaneous
			// 
			this.tlpMiscellaneous.AutoSize = true;
			this.tlpMiscellaneous.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpMiscellaneous.ColumnCount = 1;
			this.tlpMiscellaneous.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMiscellaneous.Controls.Add(this.cbExportAllDocsInSingleRTF, 0, 0);
			this.tlpMiscellaneous.Controls.Add(this.cbIncludeLocked, 0, 1);
			this.tlpMiscellaneous.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMiscellaneous.Location = new System.Drawing.Point(3, 16);
			this.tlpMiscellaneous.Name = "tlpMiscellaneous";
			this.tlpMiscellaneous.RowCount = 2;
			this.tlpMiscellaneous.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpMiscellaneous.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpMiscellaneous.Size = new System.Drawing.Size(572, 46);
			this.tlpMiscellaneous.TabIndex = 0;
			// 
			// cbIncludeLocked
			// 
			this.cbIncludeLocked.AutoSize = true;
			this.cbIncludeLocked.Checked = true;
			this.cbIncludeLocked.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbIncludeLocked.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbIncludeLocked.Location = new System.Drawing.Point(3, 26);
			this.cbIncludeLocked.Name = "cbIncludeLocked";
			this.cbIncludeLocked.Size = new System.Drawing.Size(566, 17);
			this.cbIncludeLocked.TabIndex = 1;
			this.cbIncludeLocked.Text = "Include locked segments in export";
			this.cbIncludeLocked.UseVisualStyleBackColor = true;
			// 
			// gbFormat
			// 
			this.gbFormat.AutoSize = true;
			this.gbFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.SetColumnSpan(this.gbFormat, 4);
			this.gbFormat.Controls.Add(this.tlpFormat);
			this.gbFormat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbFormat.Location = new System.Drawing.Point(3, 120);
			this.gbFormat.Name = "gbFormat";
			this.gbFormat.Size = new System.Drawing.Size(578, 65);
			this.gbFormat.TabIndex = 1;
			this.gbFormat.TabStop = false;
			this.gbFormat.Text = "Format";
			// 
			// tlpFormat
			// 
			this.tlpFormat.AutoSize = true;
			this.tlpFormat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpFormat.ColumnCount = 1;
			this.tlpFormat.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpFormat.Controls.Add(this.cbFormatTagsWithStyle, 0, 0);
			this.tlpFormat.Controls.Add(this.cbExportITagFullText, 0, 1);
			this.tlpFormat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpFormat.Location = new System.Drawing.Point(3, 16);
			this.tlpFormat.Name = "tlpFormat";
			this.tlpFormat.RowCount = 2;
			this.tlpFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFormat.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpFormat.Size = new System.Drawing.Size(572, 46);
			this.tlpFormat.TabIndex = 0;
			// 
			// gbLayout
			// 
			this.gbLayout.AutoSize = true;
			this.gbLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.SetColumnSpan(this.gbLayout, 4);
			this.gbLayout.Controls.Add(this.tlpLayout);
			this.gbLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbLayout.Location = new System.Drawing.Point(3, 3);
			this.gbLayout.Name = "gbLayout";
			this.gbLayout.Size = new System.Drawing.Size(578, 111);
			this.gbLayout.TabIndex = 0;
			this.gbLayout.TabStop = false;
			this.gbLayout.Text = "Layout";
			// 
			// tlpLayout
			// 
			this.tlpLayout.AutoSize = true;
			this.tlpLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpLayout.ColumnCount = 1;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(this.cbExportComment, 0, 0);
			this.tlpLayout.Controls.Add(this.cbLeaveSecondTargetColEmpty, 0, 3);
			this.tlpLayout.Controls.Add(this.cbExportTwoTargetColumns, 0, 2);
			this.tlpLayout.Controls.Add(this.cbExportStatus, 0, 1);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(3, 16);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 4;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.Size = new System.Drawing.Size(572, 92);
			this.tlpLayout.TabIndex = 0;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.AutoSize = true;
			this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.ColumnCount = 4;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 5);
			this.tableLayoutPanel.Controls.Add(this.gbExportPathRules, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.gbLayout, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 5);
			this.tableLayoutPanel.Controls.Add(this.gbDestinationFolder, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.btnOk, 1, 5);
			this.tableLayoutPanel.Controls.Add(this.gbMiscellaneous, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.gbFormat, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 6;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(584, 752);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(506, 725);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 7;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// gbExportPathRules
			// 
			this.tableLayoutPanel.SetColumnSpan(this.gbExportPathRules, 4);
			this.gbExportPathRules.Controls.Add(this.phcExportPathRule);
			this.gbExportPathRules.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbExportPathRules.Location = new System.Drawing.Point(3, 412);
			this.gbExportPathRules.Name = "gbExportPathRules";
			this.gbExportPathRules.Size = new System.Drawing.Size(578, 307);
			this.gbExportPathRules.TabIndex = 4;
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
			this.phcExportPathRule.Postfix = ".rtf";
			this.phcExportPathRule.Size = new System.Drawing.Size(572, 288);
			this.phcExportPathRule.TabIndex = 1;
			this.phcExportPathRule.NamingRuleChanged += new System.EventHandler(this.phcExportPathRule_NamingRuleChanged);
			// 
			// AutomatedTwoColumnRTFExportSettingsForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(584, 752);
			this.Controls.Add(this.tableLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutomatedTwoColumnRTFExportSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Table RTF export settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AutomatedTwoColumnRTFExportSettingsForm_KeyDown);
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
