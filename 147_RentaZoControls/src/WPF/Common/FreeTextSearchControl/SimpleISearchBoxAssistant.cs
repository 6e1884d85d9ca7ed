/*
 * Basic ISearchBoxAssistant that colors each word by the type of the first keyword its text
 * matches, without the property-then-separator checks. Its suggestions ignore the typed words and
 * expression and always return every search-box property keyword.
 */
using RentaZo.Common.FreeTextSearchLogic.Parse;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public class SimpleISearchBoxAssistant : ISearchBoxAssistant
    {
        #region Public methods

        public void HighlightWords(List<WordInfo> words, Scope rootScope)
        {
            // Starting at -2 keeps the ":" check below from matching index 0. Starting at -1 would
            // give -1 + 1 = 0, so a leading ":" would be colored as if it followed a property.
            int lastPropertyWordIndex = -2;
            for (int wIdx = 0; wIdx < words.Count; wIdx++)
            {
                // Only the first match counts, so a text that matches several keyword types gets
                // the color of whichever one GetAllMatchingKeywords returns first.
                Keyword keyword = rootScope.GetAllMatchingKeywords(words[wIdx].Text).FirstOrDefault();
                if (keyword != null)
                {
                    switch (keyword.KeywordType)
                    {
                        case KeywordTypes.LogicalOperator:
                            words[wIdx].HighlightColor = Color.FromRgb(0, 0, 255);
                            break;
                        case KeywordTypes.FilterOperator:
                            words[wIdx].HighlightColor = Colors.DarkKhaki;
                            break;
                        case KeywordTypes.Property:
                            lastPropertyWordIndex = wIdx;
                            words[wIdx].HighlightColor = Color.FromRgb(247, 150, 70);
                            break;
                        default:
                            words[wIdx].HighlightColor = Colors.DarkOrchid;
                            break;
                    }
                }
                else
                {
                    words[wIdx].HighlightColor = Color.FromRgb(0, 0, 0);
                    if (words[wIdx].IsQuoted)
                    {
                        words[wIdx].HighlightColor = Color.FromRgb(163, 21, 21);
                    }
                    else
                    {
                        // The colon is compared literally rather than against
                        // Scope.PropertySeparator. It gets the property color only when it comes
                        // right after a property word.
                        if (words[wIdx].Text == ":" && wIdx == lastPropertyWordIndex + 1)
                        {
                            words[wIdx].HighlightColor = Color.FromRgb(247, 150, 70);
                        }
                    }
                }
            }
        }

        public List<Suggestion> GetSuggestions(List<Word> words, Scope rootScope, string strExpression)
        {
            // The list is neither filtered by the typed text nor sorted.
            return rootScope.GetKeywords(KeywordTypes.Property, KeywordContext.SearchBox).Select((Keyword a) => a.ToSuggestion(SuggestionTypes.Property)).ToList();
        }

        #endregion Public methods
    }
}
