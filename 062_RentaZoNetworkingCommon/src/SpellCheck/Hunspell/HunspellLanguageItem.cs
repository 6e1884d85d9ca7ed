using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.SpellCheck.Hunspell
{
    [Serializable]
    public class HunspellLanguageItem
    {
        public string LangCode { get; set; }
        public List<HunspellDictionaryItem> Dictionaries { get; set; }
    }
}
