/*
 * Lets the user pick, for each source language, which target languages the customer portal offers,
 * using a MultiLangSelectorControl bound to config.LanguageConfig. Choosing a source loads its
 * possible and currently offered targets into the selector. Changing targets writes them back and
 * notifies the parent through ConfigChanged. A change that leaves no targets is rejected by
 * restoring the stored selection and showing an error message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;
using RentaZo.Controls;

namespace RentaZo.Networking.Client.CustomerPortal
{
	public partial class CustomerPortalLanguagePairsTab : CustomerPortalTabBase
	{
		public CustomerPortalLanguagePairsTab()
		{
			InitializeComponent();

			// Skips localization while the control is hosted in the designer.
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Holds the source language whose targets the selector last loaded; change events that
		/// keep the same source are ignored.
		/// </summary>
		string lastSelectedSourceLang = null;

		protected override void setConfig()
		{
			RefreshConfig();
		}

		public void RefreshConfig()
		{
			multiLangSelectorControl.Initialize(config.LanguageConfig.SupportedSourceLanguages, new List<string>(), new List<string>(), !Defines.IsMyComputerUrl(config.ServerURL));
			// Reset so the next source selection reloads its targets, even if it matches the one
			// picked before the refresh.
			lastSelectedSourceLang = null;
		}

		private void multiLangSelectorControl_SelectedSourceLanguageChanged(object sender, EventArgs e)
		{
			if (lastSelectedSourceLang == multiLangSelectorControl.SelectedSourceLanguage)
			{
				//--the source language is the same. we don't need to handle it.
				return;
			}

			// With no source selected, both lists are cleared; otherwise the available targets are
			// all supported targets except the source.
			multiLangSelectorControl.AvailTrgLangCodes = multiLangSelectorControl.SelectedSourceLanguage == null
				? new List<string>()
				: config.LanguageConfig.GetAllPossibleSupportedTargetLanguagesForSource(multiLangSelectorControl.SelectedSourceLanguage);
			multiLangSelectorControl.SelectedTargetLanguages = multiLangSelectorControl.SelectedSourceLanguage == null
				? new List<string>()
				: config.LanguageConfig.GetSupportedTargetLanguagesForSourceLanguage(multiLangSelectorControl.SelectedSourceLanguage);
			lastSelectedSourceLang = multiLangSelectorControl.SelectedSourceLanguage;
		}

		private void multiLangSelectorControl_SelectedTargetLanguagesChanged(object sender, EventArgs e)
		{
			// Every source must keep at least one target, so an empty selection is reverted to the
			// stored one instead of being saved.
			if (multiLangSelectorControl.SelectedTargetLanguages.Count == 0)
			{
				multiLangSelectorControl.SelectedTargetLanguages = config.LanguageConfig.GetSupportedTargetLanguagesForSourceLanguage(multiLangSelectorControl.SelectedSourceLanguage);
				showNoTargetForSourceErrorMessage();
				return;
			}
			config.LanguageConfig.SetSupportedTargetLanguagesForSourceLanguage(multiLangSelectorControl.SelectedSourceLanguage, multiLangSelectorControl.SelectedTargetLanguages);

			parent.ConfigChanged();
		}

		private void showNoTargetForSourceErrorMessage()
		{
			var errMessageTitle = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.CustomerPortal.Errors.Caption");
			var errMessageText = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.CustomerPortal.Errors.OneTargetForSource.Text");
			MessageBox.Show(ParentForm, errMessageText, errMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowNoTargetForSourceError(string sourceLanguage)
		{
			multiLangSelectorControl.SelectedSourceLanguage = sourceLanguage;
			showNoTargetForSourceErrorMessage();
		}
	}
}
