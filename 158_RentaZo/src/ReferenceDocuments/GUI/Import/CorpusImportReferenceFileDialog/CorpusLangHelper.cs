/*
 * Turns a language list into display-name collections for language pickers. "Main" languages are
 * those whose MajorLang equals their LangCode.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Languages;

namespace RentaZo.ReferenceDocuments.GUI.Import.CorpusImportReferenceFileDialog
{
    internal class CorpusLangHelper
    {
        /// <summary>
        /// Returns an unordered set of main-language display names, with duplicate names collapsed.
        /// </summary>
        internal static HashSet<string> InitializeLanguageList(List<Language> languages)
        {
            IEnumerable<Language> mainLanguagesOnly = languages.Where(l => l.MajorLang == l.LangCode);

            return new HashSet<string>(mainLanguagesOnly.Select(l => l.DisplayName));
        }

        internal static IReadOnlyCollection<string> InitializeLanguageList(List<Language> languages, bool mainOnly)
        {
            IEnumerable<Language> first;
            if (mainOnly)
            {
                first = languages.Where(l => l.MajorLang == l.LangCode);
            }
            else
            {
               first = languages;
            }

            // Returns names sorted by display name with duplicates kept; mainOnly false keeps
            // every language.
            return first.OrderBy(l => l.DisplayName).Select(l => l.DisplayName).ToList();
        }
    }
}
