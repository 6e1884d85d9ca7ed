using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using LanguageControl = RentaZo.Controls.LanguageControl;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// The new project wizard's first page (in no part; written from NewProjectForm's calls): the project's name, folder,
	/// languages and meta-information. Every change goes straight into the project document, where the wizard reads it.
	/// </summary>
	public class NpGeneralInfoControl : UserControl
	{
		private ProjectDocument projectDoc;
		private bool loading;
		private string baseFolder;
		private bool connectShown = true;

		public event EventHandler OptionsChanged;

		public NpGeneralInfoControl(ProjectDocument projectDoc)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			baseFolder = UserApplicationData.Instance.ProjectsPath;
			languageControlSource.Initialize(Language.SourceLanguages, true, null, false);
			languageControlTarget.Initialize(Language.TargetLanguages, true, null, false);
			ProjectDocument = projectDoc;
		}

		/// <summary>Shows the project's values; the fields write back to it.</summary>
		public ProjectDocument ProjectDocument
		{
			set
			{
				projectDoc = value;
				loading = true;
				var core = value.ProjectInfo.CoreInfo;
				txtProjectName.Text = value.Name ?? string.Empty;
				txtProjectDirectory.Text = value.ProjectDirectory ?? (value.Name == null ? string.Empty : Path.Combine(baseFolder, value.Name));
				languageControlSource.SelectedLanguage = string.IsNullOrEmpty(core.SourceLangCode) ? null : new Language(core.SourceLangCode);
				languageControlTarget.SelectedLanguage = core.TargetLangCodes == null || core.TargetLangCodes.Count == 0 ? null : new Language(core.TargetLangCodes[0]);
				txtDescription.Text = core.Description ?? string.Empty;
				txtProjectId.Text = core.ProjectID ?? string.Empty;
				txtClient.Text = core.ClientID ?? string.Empty;
				txtDomain.Text = core.Domain ?? string.Empty;
				txtSubject.Text = core.Subject ?? string.Empty;
				cbRecordVersionHistory.Checked = core.RecordDocumentVersionHistory;
				loading = false;
				onChanged(this, EventArgs.Empty);
			}
		}

		public bool ConnectToContentSource => connectShown && cbConnectToContentSource.Checked;

		public bool IsConnectToContentSourceShown
		{
			get { return connectShown; }
			set { cbConnectToContentSource.Visible = connectShown = value; }
		}

		public bool IsTargetLanguageChangeable
		{
			set { languageControlTarget.Enabled = value; }
		}

		public bool IsTargetLanguageSelectable
		{
			set { languageControlTarget.Enabled = value; }
		}

		public string SelectedTargetLanguage
		{
			set { languageControlTarget.SelectedLanguage = value == null ? null : new Language(value); }
		}

		/// <summary>
		/// Name, folder and both languages given, the languages differ, the name is a valid folder name and the folder does
		/// not exist yet. Throws PathTooLongException when the folder path is too long (the wizard handles it).
		/// </summary>
		public bool ConfigurationOK
		{
			get
			{
				string name = txtProjectName.Text.Trim();
				if (name.Length == 0 || name.HasInvalidCharsOrReservedNames() || txtProjectDirectory.Text.Trim().Length == 0)
					return false;
				Language source = languageControlSource.SelectedLanguage, target = languageControlTarget.SelectedLanguage;
				if (source == null || target == null || source.Equals(target))
					return false;
				if (!txtProjectDirectory.Enabled)
					return true;    // fixed once the project is set up: its folder exists by then
				return !Directory.Exists(Path.GetFullPath(txtProjectDirectory.Text.Trim()));
			}
		}

		public void TrimProjectName()
		{
			txtProjectName.Text = txtProjectName.Text.Trim();
		}

		/// <summary>After the project is set up (global settings inherited), its name, folder and languages are fixed.</summary>
		public void FixInitialData()
		{
			txtProjectName.Enabled = txtProjectDirectory.Enabled = btnBrowse.Enabled = false;
			FixSelectedLanguages();
			cbConnectToContentSource.Enabled = false;
		}

		public void FixSelectedLanguages()
		{
			languageControlSource.Enabled = languageControlTarget.Enabled = false;
		}

		public void HideConnectToContentSource()
		{
			IsConnectToContentSourceShown = false;
		}

		/// <summary>A Transit package gives the languages and the name: the page shows them; no content source.</summary>
		public void InitializeTransitImport()
		{
			HideConnectToContentSource();
			ProjectDocument = projectDoc;
		}

		/// <summary>A package gives the source language and the target choices: the target is one of them.</summary>
		public void InitializePackageImport(IEnumerable<string> targetLangCodes)
		{
			HideConnectToContentSource();
			SetSelectableLanguages(targetLangCodes);
			languageControlSource.Enabled = false;
			ProjectDocument = projectDoc;
			if (languageControlTarget.SelectedLanguage == null)
				SelectedTargetLanguage = targetLangCodes.FirstOrDefault();
		}

		public void SetSelectableLanguages(IEnumerable<string> targetLangCodes)
		{
			languageControlTarget.Initialize(targetLangCodes.Where(c => c != null).Select(c => new Language(c)), true, languageControlTarget.SelectedLanguage, false);
		}

		private void onChanged(object sender, EventArgs e)
		{
			if (loading || projectDoc == null)
				return;
			var core = projectDoc.ProjectInfo.CoreInfo;
			if (sender == txtProjectName && txtProjectDirectory.Enabled)
				txtProjectDirectory.Text = txtProjectName.Text.Trim().Length == 0 ? string.Empty : Path.Combine(baseFolder, txtProjectName.Text.Trim());
			projectDoc.Name = txtProjectName.Text.Trim().Length == 0 ? null : txtProjectName.Text.Trim();
			projectDoc.ProjectDirectory = txtProjectDirectory.Text.Trim().Length == 0 ? null : txtProjectDirectory.Text.Trim();
			core.SourceLangCode = languageControlSource.SelectedLanguage?.LangCode;
			if (languageControlTarget.SelectedLanguage != null)
			{
				core.TargetLangCodes = new List<string> { languageControlTarget.SelectedLanguage.LangCode };
				projectDoc.CurrentTargetLang = languageControlTarget.SelectedLanguage;
			}
			core.Description = txtDescription.Text;
			core.ProjectID = txtProjectId.Text;
			core.ClientID = txtClient.Text;
			core.Domain = txtDomain.Text;
			core.Subject = txtSubject.Text;
			core.RecordDocumentVersionHistory = cbRecordVersionHistory.Checked;
			OptionsChanged?.Invoke(this, EventArgs.Empty);
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (var dlg = new FolderBrowserDialog { SelectedPath = baseFolder })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					baseFolder = dlg.SelectedPath;
					txtProjectDirectory.Text = Path.Combine(baseFolder, txtProjectName.Text.Trim());
				}
			}
		}

		private TextBox txtProjectName, txtProjectDirectory, txtDescription, txtProjectId, txtClient, txtDomain, txtSubject;
		private LanguageControl languageControlSource, languageControlTarget;
		private CheckBox cbRecordVersionHistory, cbConnectToContentSource;
		private Button btnBrowse;

		private void InitializeComponent()
		{
			SuspendLayout();
			int y = 8;
			txtProjectName = addText("lblProjectName", "Na&me", ref y, 544);
			txtProjectName.Name = "txtProjectName";
			txtProjectDirectory = addText("lblProjectDirectory", "&Location", ref y, 460);
			txtProjectDirectory.Name = "txtProjectDirectory";
			txtProjectDirectory.ReadOnly = true;    // the folder follows the name, under the projects folder or the one browsed to
			btnBrowse = new Button { Name = "btnBrowse", Text = "&Browse...", Location = new Point(594, txtProjectDirectory.Top - 1), Size = new Size(80, 23) };
			btnBrowse.Click += btnBrowse_Click;
			Controls.Add(btnBrowse);
			languageControlSource = addLanguage("lblSourceLanguage", "&Source language", ref y);
			languageControlTarget = addLanguage("lblTargetLanguage", "&Target language", ref y);
			txtProjectId = addText("lblProjectId", "&Project", ref y, 204);
			txtClient = addText("lblClient", "&Client", ref y, 204);
			txtDomain = addText("lblDomain", "&Domain", ref y, 204);
			txtSubject = addText("lblSubject", "S&ubject", ref y, 204);
			txtDescription = addText("lblDescription", "Desc&ription", ref y, 544);
			txtDescription.Multiline = true;
			txtDescription.Height = 44;
			y += 28;
			cbRecordVersionHistory = new CheckBox { Name = "cbRecordVersionHistory", Text = "Record version history for translation documents", AutoSize = true, Location = new Point(130, y) };
			cbConnectToContentSource = new CheckBox { Name = "cbConnectToContentSource", Text = "Connect to a content source", AutoSize = true, Location = new Point(130, y + 22) };
			cbRecordVersionHistory.CheckedChanged += onChanged;
			cbConnectToContentSource.CheckedChanged += onChanged;
			Controls.Add(cbRecordVersionHistory);
			Controls.Add(cbConnectToContentSource);
			Name = "NpGeneralInfoControl";
			Size = new Size(680, 352);
			ResumeLayout(false);
		}

		private TextBox addText(string labelName, string label, ref int y, int width)
		{
			Controls.Add(new Label { Name = labelName, Text = label, Location = new Point(2, y), Size = new Size(128, 20), TextAlign = ContentAlignment.MiddleLeft });
			var box = new TextBox { Location = new Point(130, y), Size = new Size(width, 20) };
			box.TextChanged += onChanged;
			Controls.Add(box);
			y += 26;
			return box;
		}

		private LanguageControl addLanguage(string labelName, string label, ref int y)
		{
			Controls.Add(new Label { Name = labelName, Text = label, Location = new Point(2, y), Size = new Size(128, 20), TextAlign = ContentAlignment.MiddleLeft });
			var control = new LanguageControl { Name = labelName.Replace("lbl", "languageControl"), Location = new Point(130, y), Size = new Size(204, 21) };
			control.SelectedLanguageChanged += (s, l) => onChanged(control, EventArgs.Empty);
			Controls.Add(control);
			y += 26;
			return control;
		}
	}
}
