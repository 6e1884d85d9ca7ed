/*
 * Serializable containers that group character replacements by language code; the top-level list
 * starts empty, so a new instance holds no languages.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
    [Serializable()]
    public class SmartQuoteLanguageData
    {
        public String LangCode;

        public List<CharReplacement> Replacements;
    }

    [Serializable()]
    public class SmartQuoteData
    {
        public List<SmartQuoteLanguageData> AllData = new List<SmartQuoteLanguageData>();
    }
}
