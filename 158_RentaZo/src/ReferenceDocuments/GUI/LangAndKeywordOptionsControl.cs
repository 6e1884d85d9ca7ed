// Written from its callers (120 ImportFolderStructureForm, 158 OpenFileDialogRefDocExtender); no part of
// the first commit holds it. Its namespace is 158's (RentaZo.ReferenceDocuments.GUI): it belongs in
// 158_RentaZo/src/ReferenceDocuments/GUI/.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The language, keyword and description options of documents added to a reference corpus:
	/// a source and a target language list, keywords (separated by commas or semicolons) and a description.
	/// </summary>
	public class LangAndKeywordOptionsControl : UserControl
	{
		private Label lblSourceLang;
		private ComboBox cmbSourceLang;
		private Label lblTargetLang;
		private ComboBox cmbTargetLang;
		private Label lblKeywords;
		private TextBox txtKeywords;
		private Label lblDescription;
		private TextBox txtDescription;

		/// <summary>Raised when the user picks another source or target language.</summary>
		public event EventHandler SelectedLanguageChanged;

		public LangAndKeywordOptionsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the two language lists; the selection is kept where the language is still offered.
		/// </summary>
		public void InitLanguageControls(List<Language> sourceLanguages, List<Language> targetLanguages)
		{
			fillLanguages(cmbSourceLang, sourceLanguages);
			fillLanguages(cmbTargetLang, targetLanguages);
		}

		/// <summary>Shows or hides the source and the target language controls.</summary>
		public void ShowHideTargetLangControls(bool showSourceLangControls, bool showTargetLangControls)
		{
			lblSourceLang.Visible = cmbSourceLang.Visible = showSourceLangControls;
			ShowTargetLangControls = showTargetLangControls;
		}

		public bool ShowTargetLangControls
		{
			get { return cmbTargetLang.Visible; }
			set { lblTargetLang.Visible = cmbTargetLang.Visible = value; }
		}

		public void SetLanguageControlsEnabledState(bool enabled)
		{
			lblSourceLang.Enabled = cmbSourceLang.Enabled = enabled;
			lblTargetLang.Enabled = cmbTargetLang.Enabled = enabled;
		}

		/// <summary>The selected source language; null when none is selected.</summary>
		public Language SelectedSourceLanguage
		{
			get { return cmbSourceLang.SelectedItem as Language; }
			set { selectLanguage(cmbSourceLang, value); }
		}

		/// <summary>The selected target language; null when none is selected.</summary>
		public Language SelectedTargetLanguage
		{
			get { return cmbTargetLang.SelectedItem as Language; }
			set { selectLanguage(cmbTargetLang, value); }
		}

		/// <summary>The keywords typed, split at commas and semicolons, trimmed, empty ones dropped.</summary>
		public List<string> KeyWords
		{
			get
			{
				return txtKeywords.Text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(k => k.Trim())
					.Where(k => k.Length != 0)
					.ToList();
			}
		}

		public string Description
		{
			get { return txtDescription.Text; }
		}

		private static void fillLanguages(ComboBox combo, List<Language> languages)
		{
			Language selected = combo.SelectedItem as Language;
			combo.BeginUpdate();
			combo.Items.Clear();
			if (languages != null)
			{
				foreach (Language l in languages)
				{
					combo.Items.Add(l);
				}
			}
			combo.EndUpdate();
			selectLanguage(combo, selected);
		}

		/// <summary>
		/// Selects the listed language with the same code; a language not listed yet is added, null clears the selection.
		/// </summary>
		private static void selectLanguage(ComboBox combo, Language language)
		{
			if (language == null)
			{
				combo.SelectedIndex = -1;
				return;
			}
			Language listed = combo.Items.OfType<Language>().FirstOrDefault(l => l.LangCode == language.LangCode);
			if (listed == null)
			{
				combo.Items.Add(language);
				listed = language;
			}
			combo.SelectedItem = listed;
		}

		private void onLanguageChanged(object sender, EventArgs e)
		{
			SelectedLanguageChanged?.Invoke(this, EventArgs.Empty);
		}

		private void InitializeComponent()
		{
			this.lblSourceLang = new Label();
			this.cmbSourceLang = new ComboBox();
			this.lblTargetLang = new Label();
			this.cmbTargetLang = new ComboBox();
			this.lblKeywords = new Label();
			this.txtKeywords = new TextBox();
			this.lblDescription = new Label();
			this.txtDescription = new TextBox();
			this.SuspendLayout();
			//
			// lblSourceLang
			//
			this.lblSourceLang.AutoSize = true;
			this.lblSourceLang.Location = new Point(0, 6);
			this.lblSourceLang.Name = "lblSourceLang";
			this.lblSourceLang.Text = "Source language:";
			//
			// cmbSourceLang
			//
			this.cmbSourceLang.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbSourceLang.Location = new Point(110, 3);
			this.cmbSourceLang.Name = "cmbSourceLang";
			this.cmbSourceLang.Size = new Size(220, 21);
			this.cmbSourceLang.Sorted = true;
			this.cmbSourceLang.TabIndex = 0;
			this.cmbSourceLang.SelectedIndexChanged += new EventHandler(this.onLanguageChanged);
			//
			// lblTargetLang
			//
			this.lblTargetLang.AutoSize = true;
			this.lblTargetLang.Location = new Point(0, 33);
			this.lblTargetLang.Name = "lblTargetLang";
			this.lblTargetLang.Text = "Target language:";
			//
			// cmbTargetLang
			//
			this.cmbTargetLang.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbTargetLang.Location = new Point(110, 30);
			this.cmbTargetLang.Name = "cmbTargetLang";
			this.cmbTargetLang.Size = new Size(220, 21);
			this.cmbTargetLang.Sorted = true;
			this.cmbTargetLang.TabIndex = 1;
			this.cmbTargetLang.SelectedIndexChanged += new EventHandler(this.onLanguageChanged);
			//
			// lblKeywords
			//
			this.lblKeywords.AutoSize = true;
			this.lblKeywords.Location = new Point(0, 60);
			this.lblKeywords.Name = "lblKeywords";
			this.lblKeywords.Text = "Keywords:";
			//
			// txtKeywords
			//
			this.txtKeywords.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtKeywords.Location = new Point(110, 57);
			this.txtKeywords.Name = "txtKeywords";
			this.txtKeywords.Size = new Size(330, 20);
			this.txtKeywords.TabIndex = 2;
			//
			// lblDescription
			//
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new Point(0, 86);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Text = "Description:";
			//
			// txtDescription
			//
			this.txtDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtDescription.Location = new Point(110, 83);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new Size(330, 20);
			this.txtDescription.TabIndex = 3;
			//
			// LangAndKeywordOptionsControl
			//
			this.Controls.Add(this.lblSourceLang);
			this.Controls.Add(this.cmbSourceLang);
			this.Controls.Add(this.lblTargetLang);
			this.Controls.Add(this.cmbTargetLang);
			this.Controls.Add(this.lblKeywords);
			this.Controls.Add(this.txtKeywords);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.txtDescription);
			this.Name = "LangAndKeywordOptionsControl";
			this.Size = new Size(448, 110);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
