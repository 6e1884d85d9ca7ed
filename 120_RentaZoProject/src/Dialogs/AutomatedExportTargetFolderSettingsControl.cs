using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// The target folder of an automated MQXLIFF, two-column RTF or table DOCX export: a folder relative to the
	/// project (or an absolute one), and whether the documents' folder structure is recreated in it (written from its
	/// callers, the Automated*ExportSettingsForm dialogs; no part holds it). The folder may hold placeholders: the
	/// path below it shows the folder with the values the dialog's resolver knows.
	/// </summary>
	public class AutomatedExportTargetFolderSettingsControl : UserControl
	{
		private readonly RadioButton rbRelativePath;

		private readonly RadioButton rbAbsolutePath;

		private readonly TextBox tbTargetFolder;

		private readonly Button btnBrowse;

		private readonly Label lblResolvedPath;

		private readonly CheckBox cbRecreateFolderStructure;

		private PlaceholderResolver placeholderResolver;

		private string defaultFolder = string.Empty;

		public AutomatedExportTargetFolderSettingsControl()
		{
			this.rbRelativePath = new RadioButton { Name = "rbRelativePath", Text = "Folder inside the project folder", AutoSize = true, Checked = true };
			this.rbAbsolutePath = new RadioButton { Name = "rbAbsolutePath", Text = "This folder", AutoSize = true };
			this.tbTargetFolder = new TextBox { Name = "tbTargetFolder", Width = 300 };
			this.btnBrowse = new Button { Name = "btnBrowse", Text = "Browse...", AutoSize = true };
			this.lblResolvedPath = new Label { Name = "lblResolvedPath", AutoSize = true, ForeColor = System.Drawing.SystemColors.GrayText };
			this.cbRecreateFolderStructure = new CheckBox { Name = "cbRecreateFolderStructure", Text = "Recreate the folder structure of the documents", AutoSize = true };

			FlowLayoutPanel folderRow = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(16, 0, 0, 0) };
			folderRow.Controls.AddRange(new Control[] { this.tbTargetFolder, this.btnBrowse });
			FlowLayoutPanel layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
			layout.Controls.AddRange(new Control[] { this.rbRelativePath, this.rbAbsolutePath, folderRow, this.lblResolvedPath, this.cbRecreateFolderStructure });
			this.Controls.Add(layout);

			this.tbTargetFolder.TextChanged += (s, e) => this.updateResolvedPath();
			this.btnBrowse.Click += this.btnBrowse_Click;
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// Shows the stored values. The export mode picks the default folder (the one the settings start with),
		/// which an emptied relative folder falls back to.
		/// </summary>
		public void Initialize(ExportModes exportMode, bool relativePath, string targetFolderPath, bool recreateFolderStructure, PlaceholderResolver placeholderResolver)
		{
			this.placeholderResolver = placeholderResolver;
			string modeName = exportMode == ExportModes.XLIFF ? "MQXLIFF" : exportMode.ToString();
			this.defaultFolder = RentaZoResourceManager.Instance.GetString(string.Format("AutomatedExportTargetFolderSettingsControl.{0}.DefaultFolder", modeName)) ?? string.Empty;
			this.rbRelativePath.Checked = relativePath;
			this.rbAbsolutePath.Checked = !relativePath;
			this.tbTargetFolder.Text = targetFolderPath ?? string.Empty;
			this.cbRecreateFolderStructure.Checked = recreateFolderStructure;
			this.updateResolvedPath();
		}

		/// <summary>
		/// True when the folder is inside the project folder.
		/// </summary>
		public bool RelativePath
		{
			get { return this.rbRelativePath.Checked; }
		}

		public string TargetFolderPath
		{
			get
			{
				string folder = this.tbTargetFolder.Text.Trim();
				return folder.Length == 0 && this.RelativePath ? this.defaultFolder : folder;
			}
		}

		public bool RecreateFolderStructure
		{
			get { return this.cbRecreateFolderStructure.Checked; }
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (this.rbAbsolutePath.Checked && !string.IsNullOrEmpty(this.tbTargetFolder.Text))
				{
					dialog.SelectedPath = this.tbTargetFolder.Text;
				}
				if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
				{
					// A folder picked on disk is an absolute one.
					this.rbAbsolutePath.Checked = true;
					this.tbTargetFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void updateResolvedPath()
		{
			this.lblResolvedPath.Text = this.placeholderResolver == null ? string.Empty : this.placeholderResolver.GetReplacedString(this.tbTargetFolder.Text);
		}
	}
}
