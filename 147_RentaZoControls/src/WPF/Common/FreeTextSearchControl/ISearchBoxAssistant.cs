/*
 * Helps a search box by highlighting parsed words and proposing suggestions from the words, the
 * root scope and the raw expression.
 */
using System.Collections.Generic;
using RentaZo.Common.FreeTextSearchLogic.Parse;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public interface ISearchBoxAssistant
    {
        void HighlightWords(List<WordInfo> words, Scope rootScope);
        List<Suggestion> GetSuggestions(List<Word> words, Scope rootScope, string strExpression);
    }
}
