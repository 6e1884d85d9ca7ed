/*
 * Extension helpers that sort keywords, turn them into search suggestions and narrow them by a
 * typed prefix. Keyword prefix tests go through the keyword's own translation-matching methods.
 * Suggestion filtering compares Text case-insensitively under the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using System.Windows.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Common.FreeTextSearchLogic;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;




namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    static class SearchGuiHelperExtensionMethods
    {

        public static IEnumerable<Keyword> Alphabetize(this IEnumerable<Keyword> keywords)
        {
            // The ordering is deferred and stable, so keywords with equal DefaultTranslation keep
            // their input order.
            return keywords.OrderBy(w => w.DefaultTranslation);
        }

        public static IEnumerable<Suggestion> GetSuggestionsStartingWith(this IEnumerable<Keyword> keywords, string text, SuggestionTypes type)
        {
            // Each matching keyword yields one suggestion whose text is its first matching
            // translation, which can differ from DefaultTranslation. The query is deferred, so
            // matching runs again on every enumeration.
            return keywords
               .Where(k => k.AnyTranslationStartsWith(text, true))
               .Select(t => t.ToSuggestion(t.GetTranslationsStartingWith(text, true).First(), type));
        }


        public static IEnumerable<Suggestion> FilterSuggestionsStartingWith(this IEnumerable<Suggestion> suggestions, string text)
        {
            // An empty text keeps every suggestion, because every string starts with "".
            return suggestions.Where(k => k.Text.StartsWith(text, StringComparison.CurrentCultureIgnoreCase));
        }

        public static List<Keyword> FilterKeywordsStartingWith2(this IEnumerable<Keyword> keywords, string text)
        {
            // ToList runs the filter at once and returns a snapshot, unlike the deferred methods
            // above.
            return keywords.Where(k => k.AnyTranslationStartsWith(text, true)).ToList();
        }

        /// <summary>
        /// This overload uses DefaultTranslation as the suggestion text.
        /// </summary>
        public static Suggestion ToSuggestion(this Keyword keyword, SuggestionTypes type)
        {
            return new Suggestion(type, keyword.DefaultTranslation, keyword.SuggestionRank, keyword.SuggestionDisplayStyleIsItalic);
        }

        public static Suggestion ToSuggestion(this Keyword keyword, string suggestionText, SuggestionTypes type)
        {
            return new Suggestion(type, suggestionText, keyword.SuggestionRank, keyword.SuggestionDisplayStyleIsItalic);
        }
    }
}
