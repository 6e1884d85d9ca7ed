/*
 * Base WinForms control for project views that keeps a target-language combo box and its label in
 * step with the document's target language codes. Item 0 of the combo is always a localized "all
 * languages" string, and the later items are Language objects. Adding or removing a target
 * language first turns away transit, SDL package and local-copy projects, then asks the user,
 * changes the document, and selects a language again afterwards. Subclasses must override the
 * combo and label properties and AddLanguages, because the base versions throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.Languages;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common;
using RentaZo.Project.Logic;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Project
{
	[DesignerCategory("UserControl")]
	[NonLocalized]
	public class ProjectControlBase : DocumentControl
	{
		public ProjectControlBase()
		{
			// Returning early in the designer skips the resource manager call, so ALL_LANGUAGES
			// stays null at design time.
			if (DesignHelper.IsDesigning()) return;

			// This string fills combo index 0, the entry that stands for no single language.
			ALL_LANGUAGES = RentaZoResourceManager.Instance.GetTrickyString("Project.DropDown.AllLanguages");
		}

		public ProjectDocumentBase Document
		{
			// A direct cast, so it throws InvalidCastException if the underlying document is some
			// other type.
			get { return (ProjectDocumentBase)document; }
		}

		protected readonly string ALL_LANGUAGES;

		/// <summary>
		/// The base getter throws, so every selector method below fails unless a subclass overrides
		/// this and LabelTargetLang.
		/// </summary>
		protected virtual ComboBox ComboCurrentTargetLang
		{
			get { throw new InvalidOperationException(); }
		}

		protected virtual Label LabelTargetLang
		{
			get { throw new InvalidOperationException(); }
		}

		/// <summary>
		/// Sets the current language in the combo box to the specified language.
		/// </summary>
		public void SelectLangInLanguageSelector(string langCode)
		{
			// An empty combo means the selector has not been filled yet, so there is nothing to
			// select.
			if (ComboCurrentTargetLang.Items.Count == 0) return;

			// A null code maps to the all-languages entry.
			if (langCode == null)
			{
				ComboCurrentTargetLang.SelectedIndex = 0;
				return;
			}

			int i;
			// The search starts at 1 because item 0 is a string and the Language cast would fail
			// on it. With items [All, de, fr], "fr" breaks at i=2, while "es" leaves i at 3.
			for (i = 1; i < ComboCurrentTargetLang.Items.Count; i++)
			{
				if (langCode == ((Language)ComboCurrentTargetLang.Items[i]).LangCode)
				{
					ComboCurrentTargetLang.SelectedIndex = i;
					break;
				}
			}
			// i equals Count only when the loop ran out without a break, so an unknown code falls
			// back to index 0.
			if (i == ComboCurrentTargetLang.Items.Count)
				ComboCurrentTargetLang.SelectedIndex = 0;
		}

		/// <summary>
		/// Fills the Document's target language code list in to the combo box.
		/// </summary>
		public virtual void UpdateCurrentLanguageSelector()
		{
			ComboCurrentTargetLang.Items.Clear();
			ComboCurrentTargetLang.Items.Add(ALL_LANGUAGES);

			// The combo is still filled when it is hidden, so selection calls keep working with
			// one target language.
			if (Document.TargetLangCodes.Count <= 1)
			{
				ComboCurrentTargetLang.Visible = false;
				LabelTargetLang.Visible = false;
			}
			else
			{
				ComboCurrentTargetLang.Visible = true;
				LabelTargetLang.Visible = true;
			}

			// Languages are sorted by display name, so combo positions do not follow the order of
			// TargetLangCodes.
			ComboCurrentTargetLang.Items.AddRange(
				Document.TargetLangCodes
					.Select(l => new Language(l))
					.OrderBy(l => l.DisplayName)
					.ToArray());
		}

		internal virtual void OnProjectLanguagesChanged()
		{
		}

		#region Add/remove target languages

		public virtual bool AddNewTargetLanguage(bool viewsSupported)
		{
			if (Document.IsTransitProject() || Document.IsSDLPackageProject())
			{
				string text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CannotAddorRemoveToTransitProject");
				MessageBox.Show(ParentForm, text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			if (this.Document is ProjectDocument && (this.Document as ProjectDocument).IsLocalCopyProject)
			{
				string text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CannotAddorRemoveToLocalCopyProject");
				MessageBox.Show(ParentForm, text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			ProjectDocumentBase doc = this.Document;

			using (AddLanguageFormEx form = new AddLanguageFormEx(viewsSupported))
			{
				form.InitLanguageList(doc.SourceLangCode, doc.TargetLangCodes);

				DialogResult res = form.ShowDialog();

				if (res == DialogResult.Cancel)
					return false;

				// Checking the chosen languages.
				List<string> languages = form.SelectedLanguages;

				if (languages.Count == 0)
					return false; // Nothing to add.

				foreach (string newLang in languages)
				{
					// Any selected language that matches the source cancels the whole selection
					// without a message.
					if (doc.SourceLangCode == newLang)
						return false;  // Should not occur.

					// A single duplicate rejects every chosen language before the document is
					// touched.
					foreach (string langCode in doc.TargetLangCodes)
						if (newLang == langCode)
						{
							MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Project.TargetLangAlreadyExists"), AppDefines.AppName);
							return false;
						}
				}

				// Check terminology before the document is modified.
				ProjectTBCheckResult tbCheckResult = ProjectTBLanguageChecker.CheckProjectTBs(Document.GetProjectTBInfos(), languages);

				if (tbCheckResult == null)
					return false; // The user escaped or stopped operation.

				// The project termbases are expanded before AddLanguages changes the project's
				// languages.
				Document.ExpandLanguagesInAllProjectTBs(tbCheckResult);

				// The current code is saved first so the same language, or the all-languages entry
				// if it is null, can be reselected after the addition.
				var currentTargetLangCode = this.Document.CurrentTargetLangCode;
				AddLanguages(tbCheckResult, languages, form.CopyDocsFromSourceLang, form.SourceLangCode, form.CopyViewsFromSourceLang, form.CopyTargetSideFromSourceLang);
				SelectLangInLanguageSelector(currentTargetLangCode);
			}
			return true;
		}

		public virtual void AddLanguages(ProjectTBCheckResult tbCheckResult, List<string> languages, bool copyDocsFromSourceLang, string sourceLangCode, bool copyViewsFromSourceLang, bool copyTargetSideFromSourceLang)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes the given target language from the Document. If it is the Current Target Language
		/// in the combo box, selects the first language in the combo instead.
		/// </summary>
		public virtual bool RemoveTargetLang(string langCode)
		{
			// This caption is used for the later dialogs, while the transit message uses the
			// application name.
			string caption = RentaZoResourceManager.Instance.GetString("Project.POV.GeneralCtrl.RemoveLang.Caption");

			if (Document.IsTransitProject() || Document.IsSDLPackageProject())
			{
                string text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CannotAddorRemoveToTransitProject");
                MessageBox.Show(ParentForm, text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
			}

			if (this.Document is ProjectDocument && (this.Document as ProjectDocument).IsLocalCopyProject)
			{
				string text = RentaZoResourceManager.Instance.GetString("Project.AddLanguage.CannotAddorRemoveToLocalCopyProject");
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

            ProjectDocumentBase doc = this.Document;
            // At least one target language must remain in the project.
            if (doc.TargetLangCodes.Count <= 1)
            {
                string text = RentaZoResourceManager.Instance.GetString("Project.POV.GeneralCtrl.RemoveLang.Error");
                MessageBox.Show(ParentForm, text, caption,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            string text2 = RentaZoResourceManager.Instance.GetString("Project.POV.GeneralCtrl.RemoveLang.Message");
            DialogResult res = MessageBox.Show(ParentForm, text2, caption,
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res != DialogResult.Yes)
            {
                return false;
            }

            // The code is saved before removal. If the removed language was the current one, no
            // item matches it and index 0 is chosen. For example, removing fr from de, fr and es
            // while fr is current selects all languages.
            string currentTargetLangCode = this.Document.CurrentTargetLangCode;
            Document.RemoveLanguage(langCode);
            // When only one target remains the combo is hidden, so that remaining language is
            // selected directly. For example, removing fr from de and fr selects de.
            if (doc.TargetLangCodes.Count > 1)
            { SelectLangInLanguageSelector(currentTargetLangCode); }
            else if (doc.TargetLangCodes.Count == 1)
            { SelectLangInLanguageSelector(doc.TargetLangCodes[0]); }

            return true;
        }

		#endregion

		/// <summary>
		/// The nine view commands are cleared together so that a caller can check only the active
		/// category afterwards.
		/// </summary>
		protected void uncheckAllViewMenuItems()
		{
			safeSetCheckedCommandBinding(AppCommands.TranslationDocuments, false);
			safeSetCheckedCommandBinding(AppCommands.Views, false);
			safeSetCheckedCommandBinding(AppCommands.ReferenceDocuments, false);
			safeSetCheckedCommandBinding(AppCommands.TranslationMemories, false);
			safeSetCheckedCommandBinding(AppCommands.Termbases, false);
			safeSetCheckedCommandBinding(AppCommands.ProjectSettings, false);
			safeSetCheckedCommandBinding(AppCommands.People, false);
			safeSetCheckedCommandBinding(AppCommands.Muses, false);
			safeSetCheckedCommandBinding(AppCommands.ProjectOverview, false);
		}

		protected virtual CommandBindingTable getResourceCommandBindingTable(MainCatSelectorCategories? category = null)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The steps run in order: clear the view checks, update the ribbon page, refresh the
		/// command states, and finally disable every common resource command.
		/// </summary>
		protected void updateCategoryRelatedCommandUI()
		{
			uncheckAllViewMenuItems();
			AppModel.Instance.CommandManager.CurrentWindowCommandManager.UpdateSelectedRibbonPage();
			AppModel.Instance.CommandManager.UpdateCommandUIStates();
			foreach (string item in HeavyResourceCommands.CommonResourceCommands)
				safeSetEnabledCommandBinding(item, false);
		}
	}
}
