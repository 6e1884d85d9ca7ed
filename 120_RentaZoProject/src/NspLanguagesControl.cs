using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Wizard;
using DesignHelper = RentaZo.Common.DesignHelper;
using Language = RentaZo.Languages.Language;
using LanguageControl = RentaZo.Controls.LanguageControl;

namespace RentaZo.Project
{
	/// <summary>
	/// Languages page of the new server project wizard (CreateServerProjectForm): one source language
	/// and any number of target languages. The wizard reaches this page only when the project is not
	/// connected to a content source (the content-source page gives the languages then).
	/// </summary>
	public class NspLanguagesControl : WizardPageControl
	{
		private List<string> allowedSourceLangCodes;
		private List<string> allowedTargetLangCodes;

		private IContainer components;
		private Label lblSourceLanguage;
		private LanguageControl languageControlSource;
		private Label lblTargetLanguages;
		private CheckedListBox clbTargetLanguages;

		public NspLanguagesControl(string serverAddress)
		{
			this.InitializeComponent();
			// In the designer, skip localization and the language lists.
			if (DesignHelper.IsDesigning())
			{
				return;
			}
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.fillLanguageLists();
		}

		/// <summary>
		/// The source languages the page offers; null offers every source language. Setting it
		/// refills the list and keeps the chosen language if it is still offered.
		/// </summary>
		public List<string> AllowedSourceLangCodes
		{
			get { return this.allowedSourceLangCodes; }
			set
			{
				this.allowedSourceLangCodes = value;
				this.fillLanguageLists();
			}
		}

		/// <summary>
		/// The target languages the page offers; null offers every target language. Setting it
		/// refills the list and keeps the ticked languages that are still offered.
		/// </summary>
		public List<string> AllowedTargetLangCodes
		{
			get { return this.allowedTargetLangCodes; }
			set
			{
				this.allowedTargetLangCodes = value;
				this.fillLanguageLists();
			}
		}

		/// <summary>
		/// The chosen source language's code, or null when none is chosen.
		/// </summary>
		public string SourceLangCode
		{
			get { return this.languageControlSource.SelectedLanguage?.LangCode; }
		}

		/// <summary>
		/// The ticked target languages' codes in list order (a new list on every read).
		/// </summary>
		public List<string> TargetLangCodes
		{
			get { return this.clbTargetLanguages.CheckedItems.Cast<Language>().Select(l => l.LangCode).ToList(); }
		}

		public override string DescriptionLine1
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.LI1"); }
		}

		public override string DescriptionLine2
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.LI2"); }
		}

		public override string Title
		{
			get { return RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.Languages"); }
		}

		public override bool IsVisible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}

		public override void CleanupPage()
		{
		}

		public override void FocusPage()
		{
			this.languageControlSource.Focus();
		}

		public override void InitializePage()
		{
		}

		/// <summary>
		/// A source language and at least one target language other than the source are needed.
		/// The user is told what is missing.
		/// </summary>
		public override bool ValidatePage()
		{
			string message = null;
			string source = this.SourceLangCode;
			List<string> targets = this.TargetLangCodes;

			if (source == null)
				message = RentaZoResourceManager.Instance.GetString("CreateSP.Languages.NoSourceLanguage");
			else if (targets.Count == 0)
				message = RentaZoResourceManager.Instance.GetString("CreateSP.Languages.NoTargetLanguage");
			else if (targets.Any(t => t == source))
				message = RentaZoResourceManager.Instance.GetString("CreateSP.Languages.SourceAmongTargets");

			if (message == null)
				return true;

			MessageBox.Show(this.ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		private void fillLanguageLists()
		{
			Language selectedSource = this.languageControlSource.SelectedLanguage;
			IEnumerable<Language> sources = this.allowedSourceLangCodes == null
				? Language.SourceLanguages
				: this.allowedSourceLangCodes.Where(c => c != null).Select(c => new Language(c));
			if (selectedSource != null && !sources.Any(l => l.LangCode == selectedSource.LangCode))
				selectedSource = null;
			this.languageControlSource.Initialize(sources, true, selectedSource, false);

			HashSet<string> checkedTargets = new HashSet<string>(this.TargetLangCodes);
			IEnumerable<Language> targets = this.allowedTargetLangCodes == null
				? Language.TargetLanguages
				: this.allowedTargetLangCodes.Where(c => c != null).Select(c => new Language(c));

			this.clbTargetLanguages.BeginUpdate();
			this.clbTargetLanguages.Items.Clear();
			foreach (Language language in targets.OrderBy(l => l.DisplayName))
				this.clbTargetLanguages.Items.Add(language, checkedTargets.Contains(language.LangCode));
			this.clbTargetLanguages.EndUpdate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblSourceLanguage = new Label();
			this.languageControlSource = new LanguageControl();
			this.lblTargetLanguages = new Label();
			this.clbTargetLanguages = new CheckedListBox();
			this.SuspendLayout();
			this.lblSourceLanguage.Location = new Point(8, 11);
			this.lblSourceLanguage.Name = "lblSourceLanguage";
			this.lblSourceLanguage.Size = new Size(120, 16);
			this.lblSourceLanguage.TabIndex = 0;
			this.lblSourceLanguage.Text = "&Source language";
			this.languageControlSource.Location = new Point(136, 8);
			this.languageControlSource.Name = "languageControlSource";
			this.languageControlSource.Size = new Size(240, 21);
			this.languageControlSource.TabIndex = 1;
			this.lblTargetLanguages.Location = new Point(8, 43);
			this.lblTargetLanguages.Name = "lblTargetLanguages";
			this.lblTargetLanguages.Size = new Size(120, 16);
			this.lblTargetLanguages.TabIndex = 2;
			this.lblTargetLanguages.Text = "&Target languages";
			this.clbTargetLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.clbTargetLanguages.CheckOnClick = true;
			this.clbTargetLanguages.DisplayMember = "DisplayName";
			this.clbTargetLanguages.IntegralHeight = false;
			this.clbTargetLanguages.Location = new Point(136, 40);
			this.clbTargetLanguages.Name = "clbTargetLanguages";
			this.clbTargetLanguages.Size = new Size(240, 240);
			this.clbTargetLanguages.TabIndex = 3;
			this.Controls.Add(this.lblSourceLanguage);
			this.Controls.Add(this.languageControlSource);
			this.Controls.Add(this.lblTargetLanguages);
			this.Controls.Add(this.clbTargetLanguages);
			this.Name = "NspLanguagesControl";
			this.Size = new Size(672, 296);
			this.ResumeLayout(false);
		}
	}
}
