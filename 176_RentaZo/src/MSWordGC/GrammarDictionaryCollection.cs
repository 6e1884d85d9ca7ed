/*
 * Keeps one process-wide map from culture name to Word language ID, limited to the languages for
 * which Word reports an active grammar dictionary. Initialize builds it from the given Word
 * application on its first call only; later calls, with any application, leave it unchanged, and
 * Instance stays null until then. GetLanguageID resolves a language code against that map.
 */
using RentaZo.DocConverters.MSWord;
using RentaZo.DocConverters.WordInteropWrappers;
using System.Collections.Generic;
using System.Linq;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.MSWordGC
{
    class GrammarDictionaryCollection
    {
        Dictionary<string, Word.WdLanguageID> availableLanguages;

        static GrammarDictionaryCollection instance;
        internal static GrammarDictionaryCollection Instance => instance;

        private GrammarDictionaryCollection(Word.Application word)
        {
            setAvailableLanguages(word);
        }

        internal static void Initialize(Word.Application word)
        {
            if (instance == null)
                instance = new GrammarDictionaryCollection(word);
        }


        private void setAvailableLanguages(Word.Application word)
        {
            availableLanguages = new Dictionary<string, Word.WdLanguageID>();

            foreach (Word.Language lang in word.Languages)
            {
                if (lang.ActiveGrammarDictionary == null)
                    continue;

                var cultureName = LanguageInfo.ToCultureName((RentaZo.DocConverterFramework.Sdk.WdLanguageIDWrapper)lang.ID.ToWrapper());
                // Empty culture names are skipped, and when two Word languages give the same name
                // the first one keeps the entry.
                if (!string.IsNullOrEmpty(cultureName) && !availableLanguages.ContainsKey(cultureName))
                {
                    availableLanguages.Add(cultureName, lang.ID);
                }
            }
        }



        internal Word.WdLanguageID GetLanguageID(string langCode)
        {
            if (availableLanguages.ContainsKey(langCode))
                return availableLanguages[langCode];

            // Falls back in two steps: first a key that begins with the code, so "en" can resolve
            // to an "en-US" entry, then a key the code begins with, so "en-US" can resolve to an
            // "en" entry; each takes the first match in key order.
            var cultureNames = availableLanguages.Keys.ToArray();
            string cultureName = null;

            //Check weather there is available grammar support for the cultures with the same language but different region code
            cultureName = cultureNames.FirstOrDefault(p => p.StartsWith(langCode));
            if (!string.IsNullOrEmpty(cultureName))
                return availableLanguages[cultureName];

            cultureName = cultureNames.FirstOrDefault(p => langCode.StartsWith(p));
            if (!string.IsNullOrEmpty(cultureName))
                return availableLanguages[cultureName];

            // This value means no grammar support, and callers compare against it.
            return Word.WdLanguageID.wdLanguageNone;
        }
    }
}
