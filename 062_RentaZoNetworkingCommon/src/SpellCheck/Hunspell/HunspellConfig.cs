using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.SpellCheck.Hunspell
{
    /// <summary>The server's Hunspell dictionaries per language, and every dictionary it has with its active flag.</summary>
    [Serializable]
    public class HunspellConfig
    {
        public List<HunspellLanguageItem> HunspellLanguages;
        public List<HunspellDictionaryInfo> DictionaryInfoList;
    }
}
