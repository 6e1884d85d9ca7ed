using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Utils;

using Language = RentaZo.Languages.Language;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using SafeSaveLoadFileStream = Bridarix.Utils.SafeSaveLoadFileStream;
namespace RentaZo.Translation.Legacy
{
#if HUNSPELLSETTINGSITEM_REPEATS // built as RentaZo.Translation.HunspellSettingsItem from src/HunspellSettingsItem.cs (the same class), which this controller uses
    public class HunspellSettingsItem
    {
        //used for every dictionary from the same language, regardless of its country-code
        //the dictionaries are in the format: lang_country, for ex.: en_GB
        public string NonISOCode;
        public List<string> Dictionaries;

        public HunspellSettingsItem()
        { 
        }

        /// <summary>
        /// Creates the item for a language with one checked dictionary already in the list.
        /// </summary>
        public HunspellSettingsItem(string nonIsoCode, string dict)
        {
            this.NonISOCode = nonIsoCode;
            //the first element in the array is the dictionary without the extension
            Dictionaries = new List<string>();
            Dictionaries.Add(dict);
        }

        public bool ContainsDictionary(string dict)
        {
            return Dictionaries.Contains(dict);
        }
        public void AddDictionary(string dict)
        {
            Dictionaries.Add(dict);
        }

        /// <summary>
        /// Removing a dictionary that is not in the list does nothing.
        /// </summary>
        public void RemoveDictionray(string dict)
        {
            Dictionaries.Remove(dict);
        }
     }
#endif

    /// <summary>
    /// This class implements functionality used to handle spellchecking options
    /// </summary>
    public class HunspellSettingsController
    {
        [XmlIgnore]
        public bool IgnoreAllUpperCase = true;

        [XmlIgnore]
        public bool IgnoreWordsWithNumbers = true;

        private bool settingsChanged = false;
        private static HunspellSettingsController instance = null;
        private string settingsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo\Spelling\Hunspell\" + "HunspellSettings.xml";
        private string dictionaryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\RentaZo\Spelling\Hunspell\";

        private List<HunspellSettingsItem> settings;
        
        #region Logic
        /// <summary>
        /// This constructor can be instanciated only inside the class, and it's called when
        /// the Instance property is called the first time
        /// </summary>
        private HunspellSettingsController()
        {
            // The first call writes an empty settings file so later loads find one.
            if(SafeSaveLoadFileStream.FileExists(settingsPath))
                settings = (List<HunspellSettingsItem>)SerializationHelper.DeserializeXML(typeof(List<HunspellSettingsItem>), settingsPath);
            else
            {
                settings = new List<HunspellSettingsItem>();
                SerializationHelper.SerializeXML(settings, settingsPath);
            }
      }

        public static HunspellSettingsController Instance
        {
            get
            {
                // Lazy creation without locking; the first caller reads or creates the settings
                // file.
                if (instance == null)
                {
                    instance = new HunspellSettingsController();
                }
                return instance;
            }
        }

        public bool SettingsChanged
        {
            get { return settingsChanged; }
            set { settingsChanged = value; }
        }

        /// <summary>
        /// This method returns a dictionary ([string, bool]) with all the available
        /// dictionaries and their corresponding check state, given a specific language
        /// The key is the dictionary name like: en_GB.dic [English - Great Britain]
        /// </summary>
        /// <param name="lang">The language used to launch the spellchecker</param>
        /// <returns>a dictionary with all the available dictionaries and their check state</returns>
        public Dictionary<string, bool> GetAvailableDictionaries(Language lang)
        {
            // Returns null when the dictionary folder is missing, but an empty dictionary when the
            // language has no Hunspell prefix.
            if (!System.IO.Directory.Exists(dictionaryPath))
                return null;

            string nonIsoCode = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(lang.LangCode);
            Dictionary<string, bool> availableDictionaries = new Dictionary<string, bool>();
            List<string> foundDic = new List<string>();
            List<string> foundAff = new List<string>();
            string hunspellPrefix = LanguageCodeMapper.GetHunspellFromIsoCode3Letter(lang.LangCode);

            string[] dictionaries = System.IO.Directory.GetFiles(dictionaryPath);

            if (hunspellPrefix == null)
            {
                return availableDictionaries;
            }

            for (int i = 0; i < dictionaries.Length; i++)
            {
                // Keeps only the file name, for example en_GB.dic from a full path.
                dictionaries[i] = dictionaries[i].Substring(dictionaries[i].LastIndexOf('\\') + 1);
                if (dictionaries[i].StartsWith(hunspellPrefix))
                {
                    if (dictionaries[i].EndsWith(".dic"))
                    {
                        foundDic.Add(dictionaries[i]);
                    }
                    else if (dictionaries[i].EndsWith(".aff"))
                    {
                        foundAff.Add(dictionaries[i]);
                    }
                }
            }

            // Second pass also picks up files sharing only the two-letter language prefix, such as
            // other country variants of the same language.
            foreach (string dict in dictionaries)
            {
                // Throws for file names shorter than two characters or for a prefix shorter than
                // two characters.
                if (dict.Substring(0, 2) == hunspellPrefix.Substring(0, 2))
                {
                    if (dict.EndsWith(".dic") && !foundDic.Contains(dict))
                    {
                        foundDic.Add(dict);
                    }
                    else if (dict.EndsWith(".aff") && !foundAff.Contains(dict))
                    {
                        foundAff.Add(dict);
                    }
                }
            }
            //first we need to get all the dict or all the aff files ("en_GB.dic" => "en_GB.aff")
            if (foundDic.Count > foundAff.Count)
            {
                foreach (string str in foundAff)
                {
                    //if it's a language dictionary and it contains a dictionary
                    if (foundDic.Contains(str.Replace(".aff", ".dic")))
                    {
                        string dict = str.Substring(0, str.Length - 4);

                        int substringLength = 5;
                        // Names shorter than five characters are used whole, so Substring does not
                        // throw.
                        if (substringLength > dict.Length) substringLength = dict.Length;

                        string lang2u = RentaZoResourceManager.Instance.GetLanguageString(LanguageCodeMapper.GetIsoFromHunspell(dict.Substring(0, substringLength)));
                        // Falls back to the two-letter language when the full lang_country code
                        // has no display name.
                        if (lang2u == null)
                            lang2u = RentaZoResourceManager.Instance.GetLanguageString(LanguageCodeMapper.GetIsoFromHunspell(dict.Substring(0, 2)));
                        string key = str.Substring(0, str.Length - 4) + " [";

                        //take care of the "Swiss German (CH)"-style names
                        key += lang2u.Replace("(", "- ").Replace(")", "");
                        key += "]";
                        // Key format is for example "en_GB [English - UK]"; parentheses in the
                        // language name are turned into a dash form.
                        availableDictionaries.Add(key, this.IsDictionaryChecked(nonIsoCode, dict));
                    }
                }
            }
            else
            {
                foreach (string str in foundDic)
                {
                    if (foundAff.Contains(str.Replace(".dic", ".aff")))
                    {
                        string dict = str.Substring(0, str.Length - 4);

                        int substringLength = 5;
                        if (substringLength > dict.Length) substringLength = dict.Length;

                        string lang2u = RentaZoResourceManager.Instance.GetLanguageString(LanguageCodeMapper.GetIsoFromHunspell(dict.Substring(0, substringLength)));
                        if (lang2u == null)
                            lang2u = RentaZoResourceManager.Instance.GetLanguageString(LanguageCodeMapper.GetIsoFromHunspell(dict.Substring(0, 2)));
                        string key = dict + " [";

                        //take care of the "Swiss German (CH)"-style names
                        key += lang2u.Replace("(", "- ").Replace(")", "");
                        key += "]";
                        availableDictionaries.Add(key, this.IsDictionaryChecked(nonIsoCode, dict));
                    }
                }
            }

            return availableDictionaries;
        }
        /// <summary>
        /// Verifies if the dictionary is checked
        /// </summary>
        /// <param name="nonIsoCode"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        public bool IsDictionaryChecked(string nonIsoCode, string dict)
        {
            foreach (HunspellSettingsItem item in settings)
            {
                if (item.NonISOCode == nonIsoCode)
                {
                    return item.ContainsDictionary(dict);
                }
            }
            return false;
        }
        /// <summary>
        /// This method checks/unchecks the dictionary
        /// </summary>
        /// <param name="nonIsoCode">"en"</param>
        /// <param name="dict">"en_GB"</param>
        /// <param name="state">true - checked, false-unchecked</param>
        public void SetDictionaryCheckState(string nonIsoCode, string dict, bool state)
        {
            // Marked changed even when the state did not actually change.
            this.settingsChanged = true;
            foreach(HunspellSettingsItem item in settings)
            {
                if (item.NonISOCode == nonIsoCode)
                {
                    if (state)
                    {
                        // A dictionary that is already listed is not added again.
                        if (!item.ContainsDictionary(dict))
                            item.AddDictionary(dict);
                    }
                    else
                    {
                        item.RemoveDictionray(dict);
                    }
                    return;
                }
            }
            // this means that the dictionary is added for the first time for the current
            // language
            if (state)
            { 
                settings.Add(new HunspellSettingsItem(nonIsoCode, dict));
            }
        }

        /// <summary>
        /// This method saves the settings in an XML file
        /// </summary>
        public void SaveChanges()
        {
            SerializationHelper.SerializeXML(settings, settingsPath);
            // Settings stay in memory until this writes them; unsaved changes are lost at exit.
            settingsChanged = false;
        }
        public List<string> GetCheckedDictionaries(string nonIsoCode)
        {
            foreach (HunspellSettingsItem item in settings)
            {
                if (item.NonISOCode == nonIsoCode)
                {
                    // Returns the live list, so changes by the caller alter the stored settings;
                    // null when the language has no item.
                    return item.Dictionaries;
                }
            }
            return null;
        }

        public string GetDictionaryReadmeFilePath(string dict)
        {
            //there is a space between the name of the dictionary and '[';
            //every dictionary has a readme file
            return dictionaryPath + "readme_" + dict.Substring(0, dict.IndexOf("[") - 1) + ".txt";
        }
        #endregion
    }
}
