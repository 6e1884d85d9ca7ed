using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.TranslationEnvironment.SpellCheck.Hunspell;

using Bridarix.Utils;

namespace RentaZo.Translation
{
    /// <summary>
    /// Singleton that stores the checked Hunspell dictionaries per non-ISO language code, saved as
    /// XML in the dictionary folder under common application data.
    /// </summary>
    public class HunspellSettingsController : SpellSettingsControllerBase
    {
        public static readonly string DictionaryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo", "Spelling", "Hunspell");
        private static readonly string settingsPath = Path.Combine(DictionaryPath, "HunspellSettings.xml");
        private readonly List<HunspellSettingsItem> settings;
        private static HunspellSettingsController instance;

        #region singleton

        private HunspellSettingsController()
        {
            if (SafeSaveLoadFileStream.FileExists(settingsPath))
            {
                // The file is read once, on first access to Instance; later changes to the file
                // are not picked up.
                this.settings = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<List<HunspellSettingsItem>>(settingsPath, true);
            }
            else
            {
                this.settings = new List<HunspellSettingsItem>();
            }
        }

        public static HunspellSettingsController Instance
        {
            get
            {
                // Created lazily on first access.
                if (instance == null)
                    instance = new HunspellSettingsController();
                return instance;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the path of the dictionary's (*.aff and *.dic files) readme file.
        /// </summary>
        /// <param name="dict">The dictionary (*.dic) file's name with localized name of the dictionary (in brackets).</param>
        /// <returns>Path of the readme file.</returns>
        public string GetDictionaryReadmeFilePath(string dict) => Path.Combine(DictionaryPath, $"readme_{dict.Substring(0, dict.IndexOf("[") - 1)}.txt");

        /// <summary>
        /// Gets a value indicating whether a dictionary is checked.
        /// </summary>
        /// <param name="nonIsoCode">The non ISO code.</param>
        /// <param name="dict">The dictionary file.</param>
        /// <returns>True if the dictionary is checked.</returns>
        public override bool IsDictionaryChecked(string nonIsoCode, string dict)
        {
            // True if any entry with this code lists the dictionary.
            return this.settings.Any(i => i.NonISOCode == nonIsoCode && i.ContainsDictionary(dict));
        }

        /// <summary>
        /// Saves the changed settings to settings file.
        /// </summary>
        public override void SaveChanges()
        {
            SerializationHelper.SerializeXML(this.settings, settingsPath);
            // The flag is cleared only after the write, so it stays set if serialization throws.
            this.SettingsChanged = false;
        }

        /// <summary>
        /// Returns a dictionary where keys are the dictionary strings and values are a bool value: true if the dictionary is available, or false if not.
        /// </summary>
        /// <param name="language">The language to get the dictionaries for.</param>
        /// <param name="nonIsoCode">The non ISO code.</param>
        /// <returns>The dictionaries.</returns>
        public override Dictionary<string, bool> GetAvailableDictionaries(Language language, string nonIsoCode)
        {
            return HunspellDictionaryHelper.GetAvailableDictionaries(DictionaryPath, language, nonIsoCode, this.IsDictionaryChecked);
        }

        /// <summary>
        /// Gets the checked dictionaries of a non iso code.
        /// </summary>
        /// <param name="nonIsoCode">The non iso code.</param>
        /// <returns>List of checked dictionaries.</returns>
        public List<string> GetCheckedDictionaries(string nonIsoCode)
        {
            // Reads only the first entry with this code. Returns null, not an empty list, when the
            // code has no entry, and callers handle both cases.
            foreach (var item in this.settings)
            {
                if (item.NonISOCode == nonIsoCode)
                {
                    // ToList hands out a copy, so callers cannot change the stored settings.
                    return item.Dictionaries.ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the check state of a dictionary.
        /// </summary>
        /// <param name="nonIsoCode">The non ISO code.</param>
        /// <param name="dict">The dictionary.</param>
        /// <param name="state">The new state.</param>
        public override void SetDictionaryCheckState(string nonIsoCode, string dict, bool state)
        {
            // Set even when nothing changes, e.g. unchecking for a code that has no entry.
            this.SettingsChanged = true;
            foreach (var item in this.settings)
            {
                if (item.NonISOCode == nonIsoCode)
                {
                    if (state)
                    {
                        if (!item.ContainsDictionary(dict))
                        {
                            item.AddDictionary(dict);
                        }
                    }
                    else
                    {
                        item.RemoveDictionray(dict);
                    }

                    // Only the first entry with this code is changed.
                    return;
                }
            }

            // A new entry is added only when checking, so this method never creates a second entry
            // for a code. Unchecking for an unknown code adds nothing.
            if (state)
            {
                this.settings.Add(new HunspellSettingsItem(nonIsoCode, dict));
            }
        }

        #endregion
    }
}
