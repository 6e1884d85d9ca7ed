using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// Asks which target languages to add to a project (ProjectControlBase.AddNewTargetLanguage) and
	/// whether the new languages get copies of an existing target language's documents, views and
	/// translations. Written from its caller (in no part of the first commit).
	/// </summary>
	internal class AddLanguageFormEx : Form
	{
		private readonly CheckedListBox lstLanguages = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Sorted = true };
		private readonly CheckBox chkCopyDocs = new CheckBox { Dock = DockStyle.Bottom, AutoSize = true };
		private readonly ComboBox cmbSourceLang = new ComboBox { Dock = DockStyle.Bottom, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false };
		private readonly CheckBox chkCopyViews = new CheckBox { Dock = DockStyle.Bottom, AutoSize = true, Enabled = false };
		private readonly CheckBox chkCopyTargetSide = new CheckBox { Dock = DockStyle.Bottom, AutoSize = true, Enabled = false };
		private readonly bool viewsSupported;

		public AddLanguageFormEx(bool viewsSupported)
		{
			this.viewsSupported = viewsSupported;
			Text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.Title");
			chkCopyDocs.Text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CopyDocuments");
			chkCopyViews.Text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CopyViews");
			chkCopyTargetSide.Text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CopyTargetSide");
			Panel content = new Panel();
			content.Controls.AddRange(new Control[] { lstLanguages, chkCopyDocs, cmbSourceLang, chkCopyViews, chkCopyTargetSide });
			chkCopyDocs.CheckedChanged += (s, e) =>
			{
				cmbSourceLang.Enabled = chkCopyDocs.Checked;
				chkCopyViews.Enabled = chkCopyDocs.Checked && this.viewsSupported;
				chkCopyTargetSide.Enabled = chkCopyDocs.Checked;
			};
			DialogButtons.Add(this, content);
			Width = 400;
			Height = 500;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>Lists every language but the project's source and target languages; the copy source is one of the targets.</summary>
		public void InitLanguageList(string sourceLangCode, List<string> targetLangCodes)
		{
			lstLanguages.Items.AddRange(Language.Languages.Where(l => l.LangCode != sourceLangCode && !targetLangCodes.Contains(l.LangCode)).ToArray());
			cmbSourceLang.Items.AddRange(targetLangCodes.Select(l => new Language(l)).ToArray());
			if (cmbSourceLang.Items.Count > 0)
				cmbSourceLang.SelectedIndex = 0;
			else
				chkCopyDocs.Enabled = false;
		}

		public List<string> SelectedLanguages => lstLanguages.CheckedItems.Cast<Language>().Select(l => l.LangCode).ToList();

		public bool CopyDocsFromSourceLang => chkCopyDocs.Checked && cmbSourceLang.SelectedItem != null;

		/// <summary>The target language whose documents the new languages copy.</summary>
		public string SourceLangCode => (cmbSourceLang.SelectedItem as Language)?.LangCode;

		public bool CopyViewsFromSourceLang => CopyDocsFromSourceLang && chkCopyViews.Checked;

		public bool CopyTargetSideFromSourceLang => CopyDocsFromSourceLang && chkCopyTargetSide.Checked;
	}
}
