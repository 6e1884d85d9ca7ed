/*
 * Keeps per-language spelling preferences and stores them as XML under the common application data
 * folder. SpellSettingsController is a lazily created singleton that maps a language code to the
 * SpellChecker used for full checks and the one used as you type. Looking up an unknown code adds
 * a Hunspell entry and sets SettingsChanged, and SaveSettings writes the list and clears the flag.
 * WordSettingsController stores which Word proofing dictionaries are checked per language. It
 * prunes names that WordProofingLanguageChecker does not report as installed, and it builds the
 * labelled, check-stated dictionary list shown for one language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using System.IO;
using System.Collections;
using System.Globalization;
using RentaZo.Common;

using Bridarix.Utils;
using RentaZo.Translation.SpellingGrammar.Spelling;

namespace RentaZo.Translation
{
    public class SpellSettingsItem
    {
        private string nonISOCode;
        private SpellChecker spellChecker;
        private SpellChecker spellCheckerAsYouType;

        public string NonISOCode
        {
            get { return nonISOCode; }
            set { nonISOCode = value; }
        }

        public SpellChecker SpellChecker
        {
            get { return spellChecker; }
            set { spellChecker = value; }
        }

        public SpellChecker SpellCheckerAsYouType
        {
            get { return spellCheckerAsYouType; }
            set { spellCheckerAsYouType = value; }
        }

        public SpellSettingsItem(string nonISOCode, SpellChecker spellChecker, SpellChecker spellCheckerAsYouType)
        {
            this.nonISOCode = nonISOCode;
            this.spellChecker = spellChecker;
            this.spellCheckerAsYouType = spellCheckerAsYouType;
        }

        public SpellSettingsItem()
        {
        }
    }

    public  class SpellSettingsController
    {
        private static SpellSettingsController instance;
        private bool settingsChanged;
        /// <summary>
        /// The constructor reads this file and SaveSettings overwrites it. The path is joined with
        /// literal backslashes.
        /// </summary>
        private string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\Spelling\\SpellSettings.xml";

        private List<SpellSettingsItem> settings;

        /// <summary>
        /// When the file is absent the list starts empty, and nothing is written until SaveSettings
        /// is called.
        /// </summary>
        private SpellSettingsController()
        {
            if (SafeSaveLoadFileStream.FileExists(path))
            {
                settings = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<List<SpellSettingsItem>>(path, true);
            }
            else
            {
                settings = new List<SpellSettingsItem>();
            }
        }

        /// <summary>
        /// Created on first access, and the settings file is read at that moment.
        /// </summary>
        public static SpellSettingsController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SpellSettingsController();
                }

                return instance;
            }
        }

        /// <summary>
        /// Set by the getters when they add a default entry and by the setters when a value
        /// differs. Only SaveSettings clears it, so callers read it to decide whether to save.
        /// </summary>
        public bool SettingsChanged
        {
            get { return settingsChanged; }
            set { settingsChanged = value; }
        }

        /// <summary>
        /// Codes are compared after invariant lower-casing, so "DE-de" finds an entry stored as
        /// "de-DE". A null code throws at ToLower.
        /// </summary>
        public SpellChecker GetSpellChecker(string nonISOCode)
        {
            foreach (SpellSettingsItem item in settings)
            {
                if (item.NonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture) == nonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    return item.SpellChecker;
                }
            }

            // The unknown code gets Hunspell for both modes. Storing it lets a later
            // SetSpellChecker or SetAsYouTypeSpellChecker find the entry.
            settings.Add(new SpellSettingsItem(nonISOCode, SpellChecker.Hunspell, SpellChecker.Hunspell));
            settingsChanged = true;
            return SpellChecker.Hunspell;
        }

        /// <summary>
        /// Returns the as-you-type checker by the same matching as GetSpellChecker. Both getters
        /// create the same shared entry, so after either one runs, the other finds it.
        /// </summary>
        public SpellChecker GetAsYoutTypeSpellChecker(string nonISOCode)
        {
            foreach (SpellSettingsItem item in settings)
            {
                if (item.NonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture) == nonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    return item.SpellCheckerAsYouType;
                }
            }

            settings.Add(new SpellSettingsItem(nonISOCode, SpellChecker.Hunspell, SpellChecker.Hunspell));
            settingsChanged = true;
            return SpellChecker.Hunspell;
        }

        /// <summary>
        /// Updates only an existing entry, and an unknown code is silently ignored. Call a getter
        /// first so that a new language has an entry. The break means only the first matching entry
        /// changes.
        /// </summary>
        public void SetSpellChecker(string nonISOCode, SpellChecker spellChecker)
        {
            foreach (SpellSettingsItem item in settings)
            {
                if (item.NonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture) == nonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    // The flag is raised only on a real change, although the value is assigned
                    // either way.
                    if (item.SpellChecker != spellChecker)
                    {
                        settingsChanged = true;
                    }

                    item.SpellChecker = spellChecker;
                    break;
                }
            }
        }

        public void SetAsYouTypeSpellChecker(string nonISOCode, SpellChecker asYouTypeSpellChecker)
        {
            foreach (SpellSettingsItem item in settings)
            {
                if (item.NonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture) == nonISOCode.ToLower(System.Globalization.CultureInfo.InvariantCulture))
                {
                    if (item.SpellCheckerAsYouType != asYouTypeSpellChecker)
                    {
                        settingsChanged = true;
                    }

                    item.SpellCheckerAsYouType = asYouTypeSpellChecker;
                    break;
                }
            }
        }

        /// <summary>
        /// Writes the whole list whether or not anything changed, then clears the flag.
        /// </summary>
        public void SaveSettings()
        {
            SerializationHelper.SerializeXML(settings, path);
            settingsChanged = false;
        }
    }

    public abstract class SpellSettingsControllerBase
    {
        /// <summary>
        /// Dirty flag for the dictionary selection. WordSettingsController sets it on every
        /// check-state change and clears it in SaveChanges.
        /// </summary>
        public bool SettingsChanged { get; set; }

        protected SpellSettingsControllerBase()
        { }

        public abstract Dictionary<string, bool> GetAvailableDictionaries(RentaZo.Languages.Language language, string nonIsoCode);
        public abstract bool IsDictionaryChecked(string nonIsoCode, string dict);
        public abstract void SaveChanges();
        public abstract void SetDictionaryCheckState(string nonIsoCode, string dict, bool state);
    }

    public class WordSettingsController : SpellSettingsControllerBase
    {
        private List<HunspellSettingsItem> settings;
        private static WordSettingsController instance;
        static readonly string settingsPath  = Path.Combine(
            new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "RentaZo",
                "Spelling",
                "Word",
                "WordSettings.xml"
            });

        /// <summary>
        /// Loading prunes and rewrites the file only when the checker instance and its installed
        /// list both exist. Otherwise the stored entries are kept unchanged, and with no file the
        /// list starts empty.
        /// </summary>
        private WordSettingsController()
        {
            if (SafeSaveLoadFileStream.FileExists(settingsPath))
            {
                settings = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<List<HunspellSettingsItem>>(settingsPath, true);
                if (WordProofingLanguageChecker.Instance != null && WordProofingLanguageChecker.Instance.LanguagesWithProofingInstalled != null)
                {
                    updateStoredSettings();//remove not installed dictionaries or dictionaries with wrong iso codes
                    // Pruning happens on every load with an available checker and is written straight
                    // back, so the file on disk never keeps pruned entries.
                    SaveChanges();
                }
            }
            else
            {
                settings = new List<HunspellSettingsItem>();
            }
        }

        private void updateStoredSettings()
        {
            List<HunspellSettingsItem> newSettings = new List<HunspellSettingsItem>();
            foreach (HunspellSettingsItem si in settings)
            {
                // Passing through a HashSet collapses duplicate names inside one entry. The pruned
                // list is assigned even to entries that are then dropped.
                si.Dictionaries = this.removeNotInstalledDictionariesAndWrongLangCodes(new HashSet<string>(si.Dictionaries)).ToList();
                // Entries left with no dictionary are dropped; entries with at least one
                // dictionary survive.
                if (si.Dictionaries.Count >= 1)
                    newSettings.Add(si);
            }
            settings = newSettings;
        }


        /// <summary>
        /// Keeps a stored name when either of two checks finds it among the installed keys. First,
        /// the part after the first underscore is upper-cased and joined with a hyphen: "en_gb"
        /// becomes "en-GB" and is looked up directly. Second, each installed key is changed from
        /// hyphens to underscores, lower-cased, and compared with the lower-cased name: key
        /// "sr-Latn-RS" gives "sr_latn_rs". Multi-part names need the second check, because
        /// "sr_latn_rs" becomes "sr-LATN_RS" in the first. Kept names are returned unchanged.
        /// </summary>
        private HashSet<string> removeNotInstalledDictionariesAndWrongLangCodes(HashSet<string> dicts)
        {
            HashSet<string> newHunspellSettings = new HashSet<string>();
            foreach (string str in dicts)
            {
                string replaced_str = str;
                if (replaced_str.Contains("_"))
                    replaced_str = replaced_str.Substring(0, replaced_str.IndexOf("_")) + "-" + replaced_str.Substring(replaced_str.IndexOf("_") + 1).ToUpper();

                // Only Instance is checked for null here. The constructor has already checked
                // LanguagesWithProofingInstalled before pruning starts.
                if (WordProofingLanguageChecker.Instance != null && (WordProofingLanguageChecker.Instance.LanguagesWithProofingInstalled.ContainsKey
                    (replaced_str) || WordProofingLanguageChecker.Instance.LanguagesWithProofingInstalled.Keys.Any(k => k.Replace("-", "_").ToLowerInvariant() == str.ToLowerInvariant())))
                {
                    newHunspellSettings.Add(str);
                }
            }
            return newHunspellSettings;
        }

        /// <summary>
        /// The first access loads the file and may prune it and write it back.
        /// </summary>
        public static WordSettingsController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WordSettingsController();
                }
                return instance;
            }
        }

        /// <summary>
        /// Matches the code exactly and case-sensitively, unlike SpellSettingsController. It
        /// returns a copy of the first matching entry's list, or null when no entry matches.
        /// </summary>
        public List<string> GetCheckedDictionaries(string nonIsoCode)
        {
            foreach (HunspellSettingsItem item in this.settings)
            {
                 if (item.NonISOCode == nonIsoCode)
                {
                    return item.Dictionaries.ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no checker or it reports an API error, and an empty
        /// dictionary when it reports no installed languages. Otherwise each key is "name
        /// [LocalName]" and its value is the check state.
        /// </summary>
        public override Dictionary<string, bool> GetAvailableDictionaries(Language language, string nonIsoCode)
        {

            if (null == WordProofingLanguageChecker.Instance || WordProofingLanguageChecker.Instance.APIError)
            {
                return null;
            }

            IDictionary<string, WordProofingLanguageChecker.WordProofingLanguages> installedLanguages = WordProofingLanguageChecker.Instance.LanguagesWithProofingInstalled;
            if (installedLanguages == null)
            {
                return new Dictionary<string, bool>();
            }

            // langCodeUpper upper-cases everything from the first hyphen on: "en-gb" becomes
            // "en-GB", and "sr-latn-rs" becomes "sr-LATN-RS". langCodeLower is the part before the
            // first hyphen, so "en-gb" gives "en".
            string langCodeUpper = nonIsoCode.Contains("-") ? nonIsoCode.Substring(0, nonIsoCode.IndexOf("-")) + nonIsoCode.Substring(nonIsoCode.IndexOf("-")).ToUpperInvariant() : nonIsoCode;
            string langCodeLower = nonIsoCode.Contains("-") ? nonIsoCode.Substring(0, nonIsoCode.IndexOf("-")) : nonIsoCode;

            // The prefix of "x-es-XL" would be "x", so the base is forced to "es" and installed
            // languages whose parent is "es" are matched.
            if (nonIsoCode == "x-es-XL")
                langCodeLower = "es";

            List<string> langCultureNames = new List<string>();

            // An exact key match adds just that one culture. Failing that, the listed special
            // codes map to specific installed keys and, for "sr" and "sh", to those keys' child
            // cultures.
            if (installedLanguages.ContainsKey(langCodeUpper))
            {
                langCultureNames.Add(installedLanguages[langCodeUpper].CultureName);
            }
            else if (nonIsoCode == "no")
            {
                if ( installedLanguages.ContainsKey("nn-NO") )
                {
                    langCultureNames.Add(installedLanguages["nn-NO"].CultureName);
                }
                if ( installedLanguages.ContainsKey("nb-NO") )
                {
                    langCultureNames.Add(installedLanguages["nb-NO"].CultureName);
                }
            }
            else if (nonIsoCode == "sr")
            {
                if (installedLanguages.ContainsKey("sr-Cyrl"))
                {
                    langCultureNames.Add(installedLanguages["sr-Cyrl"].CultureName);
                }

                foreach (var lang in installedLanguages.Values)
                {
                    if (lang.Parent == "sr-Cyrl")
                    {
                        langCultureNames.Add(lang.CultureName);
                    }
                }                
            }
            else if (nonIsoCode == "sh")
            {
                if (installedLanguages.ContainsKey("sr-Latn"))
                {
                    langCultureNames.Add(installedLanguages["sr-Latn"].CultureName);
                }

                foreach (var lang in installedLanguages.Values)
                {
                    if (lang.Parent == "sr-Latn")
                    {
                        langCultureNames.Add(lang.CultureName);
                    }
                }                
            }
            else if (nonIsoCode == "cg-Latn")
            {
                if (installedLanguages.ContainsKey("sr-Latn-ME"))
                {
                    langCultureNames.Add(installedLanguages["sr-Latn-ME"].CultureName);
                }
            }
            else if (nonIsoCode == "cg-Cyrl")
            {
                if (installedLanguages.ContainsKey("sr-Cyrl-ME"))
                {
                    langCultureNames.Add(installedLanguages["sr-Cyrl-ME"].CultureName);
                }
            }
            else
            {
                // Collects every installed language whose Parent equals the full code or its base.
                // For "en", cultures such as en-GB and en-US are collected when their Parent is
                // "en".
                foreach (var lang in installedLanguages.Values)
                {
                    if (lang.Parent == nonIsoCode || lang.Parent == langCodeLower)
                    {
                        langCultureNames.Add(lang.CultureName);
                    }
                }                
            }

            Dictionary<string, bool> returnValue = new Dictionary<string, bool>();
            // The candidates' bool says whether postProcessLanguages preselected that entry. An
            // entry shows as checked when it is stored or preselected.
            Dictionary<string, bool> candidates = this.postProcessLanguages(langCultureNames, nonIsoCode);
            foreach (KeyValuePair<string, bool> entry in candidates)
            {
                // Stored names use the culture name lower-cased with underscores, so "en-GB"
                // becomes "en_gb". IsDictionaryChecked is asked about this same form.
                string dict = entry.Key.Replace("-", "_").ToLowerInvariant();
                bool isChecked = this.IsDictionaryChecked(nonIsoCode, dict);
                // The null-conditional turns a null entry into an empty bracket label, but a key
                // missing from installedLanguages still makes the indexer throw.
                returnValue.Add(dict + " [" + installedLanguages[entry.Key]?.LocalName + "]", isChecked || entry.Value);
            }
            return returnValue;
        }

        /// <summary>
        /// Decides which candidates start preselected, and removes the bare base code from the
        /// caller's list. Example: "de-de" with ["de","de-DE","de-AT"] drops "de", finds "de-DE",
        /// and returns {"de-DE": true}. With "de" the same list drops "de" and does not find "de"
        /// again, so de-DE and de-AT both come back false.
        /// </summary>
        private Dictionary<string, bool> postProcessLanguages(List<string> languages, string selectedLangNonIso)
        {
            Dictionary<string, bool> returnValue = new Dictionary<string, bool>();

            if(0 == languages.Count)
            { 
                return returnValue;
            }

            string langCodeLower = selectedLangNonIso.Contains("-") ? selectedLangNonIso.Substring(0, selectedLangNonIso.IndexOf("-")) : selectedLangNonIso;
            //remove language codes without any region
            if (languages.Count > 1)
            {
                // The base code is removed only when other entries remain, so a lone "de" is kept
                // and preselected.
                languages.Remove(langCodeLower);
            }

            if (selectedLangNonIso == "nn" || selectedLangNonIso == "nb")
            {
                if (languages.Count == 1 && languages[0] == (selectedLangNonIso+"-no"))
                {
                    returnValue.Add(languages[0], true);
                    return returnValue;
                }
            }

            string langCodeUpper = selectedLangNonIso.Contains("-") ? selectedLangNonIso.Substring(0, selectedLangNonIso.IndexOf("-")) + selectedLangNonIso.Substring(selectedLangNonIso.IndexOf("-")).ToUpperInvariant() : selectedLangNonIso;
          
            if(languages.Contains(langCodeUpper))
            {
               returnValue.Add(langCodeUpper, true);
               return returnValue;
            }
            // A single remaining candidate is preselected even when it does not match the selected
            // code.
            if (languages.Count == 1)
            {
                returnValue.Add(languages[0], true);
                return returnValue;
            }
            foreach (string languageCode in languages)
            {
                returnValue.Add(languageCode, false);
            }
            return returnValue;
            //Word dictionaries convention: language-Code + "_" + "region/dictionary name". For example: [en_GB British English]
        }

        /// <summary>
        /// The language code must match exactly. The dictionary test is delegated to the entry's
        /// ContainsDictionary.
        /// </summary>
        public override bool IsDictionaryChecked(string nonIsoCode, string dict)
        {
            return this.settings.Any(i => i.NonISOCode == nonIsoCode && i.ContainsDictionary(dict));
        }

        public override void SaveChanges()
        {
            SerializationHelper.SerializeXML(this.settings, settingsPath);
            this.SettingsChanged = false;
        }

        /// <summary>
        /// SettingsChanged becomes true even when nothing ends up changing. Only the first entry
        /// with this code is edited. Unchecking a language that has no entry adds nothing, while
        /// checking it creates a new entry holding this dictionary.
        /// </summary>
        public override void SetDictionaryCheckState(string nonIsoCode, string dict, bool state)
        {
            this.SettingsChanged = true;
            foreach (HunspellSettingsItem i in settings)
            {
                if (i.NonISOCode == nonIsoCode)
                {
                    if(state)
                    {
                        if(! i.ContainsDictionary(dict))
                        {
                            i.AddDictionary(dict);
                        }
                    }
                    else 
                    {
                        i.RemoveDictionray(dict);
                    }
                    return;
                }
            }
            if(state)
                settings.Add(new HunspellSettingsItem(nonIsoCode, dict));

        }
    }
}
