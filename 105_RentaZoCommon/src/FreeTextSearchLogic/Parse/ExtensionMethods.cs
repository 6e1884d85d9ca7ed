/*
 * LINQ helpers over Keyword sequences. They reduce keywords to sorted, de-duplicated strings, or
 * filter them by a case-insensitive prefix across their translations.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    internal static class ExtensionMethods
    {
       
        public static IEnumerable<string> ToStringAndAlphabetize( this IEnumerable<Keyword> keywords)
        {
            return keywords.Select<Keyword, string> (w => w.DefaultTranslation).Distinct().OrderBy( s => s );
        }
        
        /// <summary>
        /// Sorting happens before Distinct, so the result follows DefaultTranslation order, and
        /// duplicates are judged by Keyword's own equality.
        /// </summary>
        public static IEnumerable<Keyword> Alphabetize( this IEnumerable<Keyword> keywords) {
            return keywords.OrderBy(w => w.DefaultTranslation).Distinct();
        }

        /// <summary>
        /// Flattens the strings GetTranslationsStartingWith returns for each matching keyword, then
        /// drops repeated strings and sorts what is left.
        /// </summary>
        public static IEnumerable<string> FilterKeywordsStartingWith( this IEnumerable<Keyword> keywords, string text) {
            return
                keywords
                .Where(k => k.AnyTranslationStartsWith(text, ignoreCase: true))
                .SelectMany(t => t.GetTranslationsStartingWith(text, ignoreCase: true))
                .Distinct()
                .OrderBy(s => s);
        }

        /// <summary>
        /// Unlike the overload above, this returns the matching keywords themselves as a list,
        /// unsorted and with duplicates kept.
        /// </summary>
        public static List<Keyword> FilterKeywordsStartingWith2( this IEnumerable<Keyword> keywords, string text)
        {
            return
                keywords
                    .Where(k => k.AnyTranslationStartsWith(text, ignoreCase: true))
                    .ToList<Keyword>();
        }
       
    }
}
