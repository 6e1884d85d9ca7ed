/*
 * Answers the same language queries from the legacy tables: it copies
 * LanguageData.LegacySourceLanguages into a new list and checks target-only codes with
 * IsLegacyOnlyTarget.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.ReferenceDocuments.GUI.LanguageDataAdaptation
{
    class LegacyLanguageStrategy: ILanguageStrategy
    {
        public List<string> GetValidLanguages()
        {
            return LanguageData.LegacySourceLanguages.ToList();
        }

        public bool IsTargetOnly( string languageCode )
        {
            return LanguageData.IsLegacyOnlyTarget( languageCode );
        }
    }
}
