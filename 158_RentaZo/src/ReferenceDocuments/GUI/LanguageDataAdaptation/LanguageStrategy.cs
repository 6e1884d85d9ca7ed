/*
 * Answers language queries from the current LanguageData tables: the valid languages are copied
 * into a new list, and the target-only check goes to IsOnlyTarget.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.ReferenceDocuments.GUI.LanguageDataAdaptation
{
    class LanguageStrategy : ILanguageStrategy
    {
        public List<string> GetValidLanguages()
        {
                return LanguageData.Languages.ToList();
        }

        public bool IsTargetOnly( string languageCode )
        {
           return LanguageData.IsOnlyTarget( languageCode );
        }
    }
}
