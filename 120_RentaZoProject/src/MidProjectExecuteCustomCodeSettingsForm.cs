/*
 * Lets the user edit a cloned copy of the custom-code execution settings and copies the edits back
 * to the caller's object only when the dialog closes with OK and validation passes. The
 * constructor clones the settings, hands the clone to the file selector control and sets the
 * checkboxes while the `initializing` flag stops their handlers from writing back. `setMode` then
 * fills the script selector from the server's registered tools, or removes its rows if there are
 * none. The checkbox handlers keep the import option dependent on the export option. A test run
 * and the OK path both save the selector's files and then check the argument placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using System.IO;
using RentaZo.Common.ResFx;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;

namespace RentaZo.Project
{
	public partial class MidProjectExecuteCustomCodeSettingsForm : Form
	{
		/// <summary>
		/// Changed only in `OnClosing` on OK; until then all edits go to the clone in `settings`,
		/// so Cancel leaves the caller's object untouched.
		/// </summary>
		private MidProjectExecuteCustomCodeSettings originalSettings;
		private MidProjectExecuteCustomCodeSettings settings;
		private ProjectTemplateData templateData;
		private string serverUrl;
		/// <summary>
		/// True while the constructor sets the checkboxes, so their CheckedChanged handlers do not
		/// write those values back into `settings`.
		/// </summary>
		private bool initializing;
		
		public MidProjectExecuteCustomCodeSettingsForm(MidProjectExecuteCustomCodeSettings settings, ProjectTemplateData templateData, string serverUrl)
		{
			InitializeComponent();

			// In the designer the method returns here, so the settings fields stay null.
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(this.GetType().Assembly, this);

			originalSettings = settings;
			this.settings = (MidProjectExecuteCustomCodeSettings)settings.Clone();
			this.templateData = templateData;
			this.serverUrl = serverUrl;
			fileSelectorControl.AvailablePlaceholders = ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(new List<ProjectTemplatePlaceholderType>()
				{
					ProjectTemplatePlaceholderType.CustomCodeExecutionInputPath,
					ProjectTemplatePlaceholderType.CustomCodeExecutionOutputPath,
					ProjectTemplatePlaceholderType.CustomCodeOriginalArgument,
					ProjectTemplatePlaceholderType.SrcLangIso2,
					ProjectTemplatePlaceholderType.TargetLanguage2LetterCode,
					ProjectTemplatePlaceholderType.TrgLangListIso2,
					ProjectTemplatePlaceholderType.MqXliffDocumentDirectory,
					ProjectTemplatePlaceholderType.ProjectGuid,
					ProjectTemplatePlaceholderType.ProjectName,
					ProjectTemplatePlaceholderType.TranslationProviderServerUrl,
					ProjectTemplatePlaceholderType.ProjectTranslationDocumentGuid
				}, new PlaceholderResolver(true)).ToList();
			this.fileSelectorControl.ShowTestButton = false;
			initializing = true;
			// The two lambdas read the checkboxes each time they are called, so the control sees
			// the current state rather than a snapshot taken at startup.
			this.fileSelectorControl.Initialize(this.settings.CustomCodeExecutionSettings, templateData, serverUrl, () => this.cbExportDocsToXLIFF.Checked, () => this.cbImportCustomCodeOutput.Checked);
			this.cbExportDocsToXLIFF.Checked = this.settings.ExportDocsToXLIFF;
			cbImportCustomCodeOutput.Checked = this.settings.ImportCustomCodeOutput;
			// Import output is only offered when documents are exported.
			this.cbImportCustomCodeOutput.Enabled = this.settings.ExportDocsToXLIFF;

			updateTestControlsState();
			setMode();
			initializing = false;
		}

		private void setMode()
		{
			CustomCodeToolInfo[] items;
			// If the server returns registered tools, the previously chosen tool is reselected by
			// `CommandOrToolId`. Otherwise the script header and selector are removed, their rows
			// are set to zero height, and the form is shrunk by a fixed 45 pixels.
			if(CustomCodesOnServer.TryGetRegisteredTools(serverUrl, out items))
			{
				cbScriptSelector.SetItems(items);
				this.fileSelectorControl.SwitchModeRegisteredTools();
				this.cbScriptSelector.SelectItem(this.settings.CustomCodeExecutionSettings?.CommandOrToolId);
			}
			else
			{
				this.cbScriptSelector.Visible = false;
				tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.gpSelectScript);
				tlpCustomCodeExecutionSettingsControl.Controls.Remove(this.cbScriptSelector);

				tlpCustomCodeExecutionSettingsControl.RowStyles[0].Height = 0;
				tlpCustomCodeExecutionSettingsControl.RowStyles[1].Height = 0;

				this.Height -= 45;
			}
		}

		/// <summary>
		/// Returns false only when a warning is shown and the user answers anything but Yes. A
		/// missing placeholder that the user accepts does not block. The placeholder is searched
		/// for case-insensitively, so with export on and arguments that lack the input-path
		/// placeholder, the first prompt appears.
		/// </summary>
		private bool checkInputOutputFilePathArgument()
		{
			if (settings.ExportDocsToXLIFF && (settings.CustomCodeExecutionSettings.CommandLineArguments.IndexOf(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CustomCodeExecutionInputPath), StringComparison.InvariantCultureIgnoreCase) == -1))
			{
				string caption = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingInputFileArgument.Caption");
				string message = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingInputFileArgument.Message");
				var result = MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

				if (result != DialogResult.Yes)
				{
					return false;
				}
			}

			if (settings.ImportCustomCodeOutput && (settings.CustomCodeExecutionSettings.CommandLineArguments.IndexOf(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.CustomCodeExecutionOutputPath), StringComparison.InvariantCultureIgnoreCase) == -1))
			{
				string caption = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingOutputFileArgument.Caption");
				string message = RentaZoResourceManager.Instance.GetString("CustomCodeExecutionSettings.MissingOutputFileArgument.Message");
				var result = MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

				if (result != DialogResult.Yes)
				{
					return false;
				}
			}

			return true;
		}

		private void cbExportDocsToXLIFF_CheckedChanged(object sender, EventArgs e)
		{
			if (!initializing)
			{
				settings.ExportDocsToXLIFF = cbExportDocsToXLIFF.Checked;

				// Unchecking export also unchecks import, which raises that box's handler and so
				// clears `settings.ImportCustomCodeOutput` as well.
				cbImportCustomCodeOutput.Enabled = cbExportDocsToXLIFF.Checked;
				if (!cbExportDocsToXLIFF.Checked)
				{
					cbImportCustomCodeOutput.Checked = false;
				}
			}

			// This runs even while initializing, so the Run button state already matches the
			// loaded settings.
			updateTestControlsState();
		}

		private void cbImportCustomCodeOutput_CheckedChanged(object sender, EventArgs e)
		{
			if (!initializing)
			{
				settings.ImportCustomCodeOutput = cbImportCustomCodeOutput.Checked;
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);

			if (DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				// An empty tool or command cancels the close before any other check runs.
				if (String.IsNullOrEmpty(settings.CustomCodeExecutionSettings.CommandOrToolId))
				{
					string caption = RentaZoResourceManager.Instance.GetString("ExecuteCustomCodeSettingsForm.CommandNameIsEmpty.Caption");
					string message = RentaZoResourceManager.Instance.GetString("ExecuteCustomCodeSettingsForm.CommandNameIsEmpty.Message");

					MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);

					e.Cancel = true;

					return;
				}

				if (!checkInputOutputFilePathArgument())
				{
					e.Cancel = true;
					return;
				}

				// Saves the selector's file data into the clone first, so the file names, content
				// and hash copied below are current.
				fileSelectorControl.SaveFiles();

				// Fields are copied one by one into the existing object instead of replacing it,
				// so anyone holding `originalSettings` sees the new values.
				originalSettings.ExportDocsToXLIFF = settings.ExportDocsToXLIFF;
				originalSettings.ImportCustomCodeOutput = settings.ImportCustomCodeOutput;
				originalSettings.CustomCodeExecutionSettings.FileNames = settings.CustomCodeExecutionSettings.FileNames;
				originalSettings.CustomCodeExecutionSettings.Base64EncodedFileContent = settings.CustomCodeExecutionSettings.Base64EncodedFileContent;
				originalSettings.CustomCodeExecutionSettings.FileContentSHA1 = settings.CustomCodeExecutionSettings.FileContentSHA1;
				originalSettings.CustomCodeExecutionSettings.CommandOrToolId = settings.CustomCodeExecutionSettings.CommandOrToolId;
				originalSettings.CustomCodeExecutionSettings.CommandLineArguments = settings.CustomCodeExecutionSettings.CommandLineArguments;
				originalSettings.CustomCodeExecutionSettings.Timeout = settings.CustomCodeExecutionSettings.Timeout;
				originalSettings.CustomCodeExecutionSettings.FileNameFilter = settings.CustomCodeExecutionSettings.FileNameFilter;
			}
		}

		private void bHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Edit-template-Running-custom-s.html");
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// `KeyPreview` is set on the form, so F1 reaches here even when a child control has
			// focus.
			if (e.KeyCode == Keys.F1)
				bHelp_Click(this, EventArgs.Empty);
		}

		private void btnSelectInputFile_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Multiselect = false;
				// Restricts the choice to .mqxliff files, matching the extension that
				// `updateTestControlsState` requires.
				ofd.Filter = RentaZoResourceManager.Instance.GetString("Project.BilingualXLIFFDocuments.FilterText") + " (*.mqxliff)|*.mqxliff";

				if (ofd.ShowDialog(ParentForm) == DialogResult.OK)
				{
					tbTestFilePath.Text = ofd.FileName;
				}
			}
		}

		private void tbTestFilePath_TextChanged(object sender, EventArgs e)
		{
			updateTestControlsState();
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
			// Saves before testing so the run uses what is currently in the editor, not the last
			// values saved.
			this.fileSelectorControl.SaveFiles();

			if (checkInputOutputFilePathArgument())
			{
				RunCustomCodeTestController.RunTest(tbTestFilePath.Text.ToString(), settings.CustomCodeExecutionSettings, settings.ImportCustomCodeOutput, templateData, serverUrl, this);
			}
		}

		private void updateTestControlsState()
		{
			// `&&` binds tighter than `||`, so Run is enabled when the path is an existing
			// .mqxliff file, or when export is off and the path is empty or an existing .mqxliff
			// file. With export on and an empty path it is disabled. With export off and an empty
			// path it is enabled. An existing "a.txt" disables it in both cases. The extension is
			// lowercased, so ".MQXLIFF" also counts.
			btnRun.Enabled =
				!string.IsNullOrEmpty(tbTestFilePath.Text)
				&& File.Exists(tbTestFilePath.Text)
				&& Path.GetExtension(tbTestFilePath.Text).ToLower() == ".mqxliff"
				|| ( //OR
					!settings.ExportDocsToXLIFF
					&& (
						string.IsNullOrEmpty(tbTestFilePath.Text)
						|| (
							File.Exists(tbTestFilePath.Text)
							&& Path.GetExtension(tbTestFilePath.Text).ToLower() == ".mqxliff"
						)
					)
				);
		}

		private void cbScriptSelector_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A null selection is ignored, so the file selector keeps the tool it had before.
			var tool = this.cbScriptSelector.SelectedItemOrNull;
			if(tool!=null)
				this.fileSelectorControl.SetSelectedTool(tool);
		}
	}
}
