using System.Collections.Generic;

namespace RentaZo.Translation
{
    // The checked dictionaries of one language (XML-serialized by HunspellSettingsController and
    // WordSettingsController). The only copy stands in 177's HunspellSettings.cs, left out beside 022's newer controller.
    public class HunspellSettingsItem
    {
        public string NonISOCode;
        public List<string> Dictionaries;

        public HunspellSettingsItem()
        {
        }

        public HunspellSettingsItem(string nonIsoCode, string dict)
        {
            NonISOCode = nonIsoCode;
            Dictionaries = new List<string> { dict };
        }

        public bool ContainsDictionary(string dict) => Dictionaries.Contains(dict);

        public void AddDictionary(string dict) => Dictionaries.Add(dict);

        public void RemoveDictionray(string dict) => Dictionaries.Remove(dict);
    }
}
