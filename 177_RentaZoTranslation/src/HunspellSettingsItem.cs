using System.Collections.Generic;

namespace RentaZo.Translation
{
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
}
