/*
 * Holds a replaceable language strategy and exposes the valid-language list and a target-only
 * check for a language code.
 */
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.GUI.LanguageDataAdaptation
{
    internal interface ILanguageDataAdapter
    {
        ILanguageStrategy LanguageStrategy { get; set; }

        List<string> GetValidLanguages();

        bool IsTargetOnly(string languageCode);
    }
}
