/*
 * Builds the ordered entries of a language drop-down from the supported language codes and tracks
 * the selected entry by index. The list always starts with the select-language prompt at index 0.
 * When preferred languages are enabled and return at least one code, the supported preferred
 * languages follow, sorted, and then a separator. The remaining supported languages come last,
 * sorted by display name.
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationMemory.GUI.Import
{
    public class LanguageModel
    {
        public List<LanguageItem> LanguageItems;

        /// <summary>
        /// Index into LanguageItems. Index 0 is the prompt, so a new model starts with no valid
        /// selection.
        /// </summary>
        public int SelectedLangId = 0;

        public bool IsSelectionValid
        {
            get
            {
                return LanguageItems[SelectedLangId].Type == LanguageItemType.Lang;
            }
        }

        public LanguageItem SelectedLangItem
        {
            get { return LanguageItems[SelectedLangId]; }
        }

        public LanguageModel(string[] supportedLanguages)
        {
            LanguageItems = new List<LanguageItem>();

            List<string> allLangCodes = new List<string>();
            foreach (string lang in supportedLanguages)
            {
                allLangCodes.Add(lang);
            }

            LanguageItems.Add(LanguageItem.CreateDefaultText());

            PreferredLanguagesSettings preferredLanguagesSettings = PreferredLanguagesSettings.Instance;
            // Preferred languages apply only when they are enabled and, in RecentLanguage mode,
            // only when there is more than one recent language.
            bool preferredLanguagesEnabled = preferredLanguagesSettings.EnablePreferredLanguages 
                && (preferredLanguagesSettings.Mode != PreferredLanguagesMode.RecentLanguage || preferredLanguagesSettings.RecentLanguages.Count > 1);
            List<string> preferredLangCodes = null;
            if (preferredLanguagesEnabled)
            {
                preferredLangCodes = preferredLanguagesSettings.GetPreferredLanguages();
            }

            if (preferredLanguagesEnabled && preferredLangCodes.Count > 0)
            {
                List<LanguageItem> preferredLangs = new List<LanguageItem>();
                foreach (string langCode in preferredLangCodes)
                {
                    // Remove both checks that the preferred code is supported and keeps it out of
                    // the main list; unsupported codes are skipped. In RecentLanguage mode the
                    // loop stops once NumberOfLangsToShow languages are collected.
                    if (allLangCodes.Remove(langCode))
                    {
                        Language item = new Language(langCode);
                        preferredLangs.Add(LanguageItem.Create(item.LangCode, item.DisplayName));

                        if ( preferredLanguagesSettings.Mode == PreferredLanguagesMode.RecentLanguage
                            && preferredLanguagesSettings.NumberOfLangsToShow == preferredLangs.Count)
                        {
                            break;
                        }
                    }
                }

                preferredLangs.Sort();
                LanguageItems.AddRange(preferredLangs);
                // Added even when no preferred code was supported, in which case it sits directly
                // under the prompt.
                LanguageItems.Add(LanguageItem.CreateSeparator());
            }

            List<LanguageItem> langs = new List<LanguageItem>();
            foreach (string line in allLangCodes)
            {
                Language item = new Language(line);
                langs.Add(LanguageItem.Create(item.LangCode, item.DisplayName));
            }

            langs.Sort();
            LanguageItems.AddRange(langs);
        }

        public void SetSelectedLanguage(string langCode)
        {
            // An unknown or null code gives -1, which Max turns into 0, the prompt, so
            // IsSelectionValid becomes false.
            int langIndex = LanguageItems.FindIndex(item => item.Type == LanguageItemType.Lang && item.ShortName == langCode);
            SelectedLangId = System.Math.Max(langIndex, 0);
        }
    }
}
