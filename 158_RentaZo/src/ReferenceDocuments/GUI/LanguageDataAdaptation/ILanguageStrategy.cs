/*
 * Supplies the valid language list and tells whether a language code is target-only.
 */
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.GUI.LanguageDataAdaptation
{
    internal interface ILanguageStrategy
    {
        List<string> GetValidLanguages();

        bool IsTargetOnly(string languageCode);
    }
}
