using RentaZo.Common.FreeTextSearchLogic.Parse;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    /// <summary>
    /// Assistant that treats a word as a property only when the scope's property separator follows
    /// it, and builds suggestions from the position relative to the last such property.
    /// </summary>
    public class MandatoryColonISearchBoxAssistant : ISearchBoxAssistant
    {


        /// <summary>
        /// The state before any typed keyword: no KeywordTypes code (they start at 100).
        /// </summary>
        private const ushort NoKeywordType = 0;

        private ISuggestionProvider suggestionProvider;

        public MandatoryColonISearchBoxAssistant(ISuggestionProvider suggestionProvider)
        {
            this.suggestionProvider = suggestionProvider;
        }

        #region Public methods

        public void HighlightWords(List<WordInfo> words, Scope rootScope)
        {
            // Holds the index of the separator, not the property word, so the operator check
            // expects the word right after the separator.
            int lastPropertyWordIndex = -1;
            ushort lastTypedWordKeywordType = NoKeywordType;
            for (int wIdx = 0; wIdx < words.Count; wIdx++)
            {
                List<Keyword> keywords = rootScope.GetAllMatchingKeywords(words[wIdx].Text);

                //isOperator
                if (keywords.Any(k => k.KeywordType == KeywordTypes.LogicalOperator))
                {
                    words[wIdx].HighlightColor = Color.FromRgb(0, 0, 255);
                    lastTypedWordKeywordType = KeywordTypes.LogicalOperator;
                }
                //isProperty and wordIdx is not last word and the next word is the separator
                else if (keywords.Any(k => k.KeywordType == KeywordTypes.Property) && words.Count > wIdx + 1 && words[wIdx + 1].Text == rootScope.PropertySeparator)
                {
                    // Skips over the separator so both the property and its separator are coloured
                    // together and the separator is not classified again.
                    wIdx++;
                    lastPropertyWordIndex = wIdx;
                    words[wIdx].HighlightColor = words[wIdx - 1].HighlightColor = Color.FromRgb(247, 150, 70);
                    lastTypedWordKeywordType = KeywordTypes.Property;

                }
                //isPropertyOperator
                else if (keywords.Any(k => k.KeywordType == KeywordTypes.FilterOperator) && lastPropertyWordIndex + 1 == wIdx && lastPropertyWordIndex > 0)
                {
                    words[wIdx].HighlightColor = Colors.DarkKhaki;
                    lastTypedWordKeywordType = KeywordTypes.FilterOperator;
                }
                //isPossibleData 
                else if (keywords.Any(k => isDataKeywordType(k.KeywordType)) && lastPropertyWordIndex >= 0 && (isDataKeywordType(lastTypedWordKeywordType) || lastTypedWordKeywordType == KeywordTypes.FilterOperator || lastTypedWordKeywordType == KeywordTypes.Property))
                {
                    words[wIdx].HighlightColor = Colors.DarkOrchid;
                    lastTypedWordKeywordType = KeywordTypes.DataExpr;
                }
                else
                {
                    lastTypedWordKeywordType = NoKeywordType;
                    words[wIdx].HighlightColor = words[wIdx].IsQuoted ? Color.FromRgb(163, 21, 21) : Colors.Black;
                }
            }
        }

        /// <summary>
        /// Suggestion state is derived only from the tail: last word, whether the text ends in
        /// whitespace, and the distance to the last property-plus-separator.
        /// </summary>
        public List<Suggestion> GetSuggestions(List<Word> words, Scope rootScope, string strExpression)
        {
            List<Suggestion> retSuggestions = new List<Suggestion>();

            //If there is an odd number of quotes in the expression, no suggestions are made
            int quotesCnt = strExpression.Count(c => c == '\"');
            // An open quote means the user is typing a literal, so nothing is offered.
            if (quotesCnt % 2 == 1)
            {
                return new List<Suggestion>();
            }

            //if there are no words return all property keywords
            if (words.Count == 0)
            {
                return rootScope.GetKeywords(KeywordTypes.Property, KeywordContext.SearchBox).Alphabetize().Select((Keyword a) => a.ToSuggestion(SuggestionTypes.Property)).ToList();
            }
            //if there was no whitespace returns suggestions based on last word
            if (words.Count == 1 && !char.IsWhiteSpace(strExpression.Last()))
            {
                return rootScope.GetKeywords(KeywordTypes.Property, KeywordContext.SearchBox).GetSuggestionsStartingWith(words[0].Text, SuggestionTypes.Property).ToList();
            }

            #region Process
            //get last word
            Word lastWord = words.LastOrDefault();

            //get the first last property (must be followed by separator)
            PropertyKeyword lastProperty = null;
            int wordsFromLastProperty = -1;//default value (-1), there was no last property specified
            // Scans from the end, so the property nearest the cursor wins; among several matches
            // the lowest SuggestionRank is used.
            for (int wStart = words.Count - 1; wStart >= 0; wStart--)
            {
                IEnumerable<PropertyKeyword> potentialProperties = rootScope.GetPropertyKeywords(KeywordContext.SearchBox, words[wStart].Text);
                //potentialProperty not included, check following keyword is separator
                if (potentialProperties.Any() && words.Count > wStart + 1 && words[wStart + 1].Text == rootScope.PropertySeparator)
                {
                    lastProperty = potentialProperties.OrderBy(p => p.SuggestionRank).First();

                    // Counts words after the separator, e.g. 5 words with the property at 1 and
                    // the separator at 2 gives 4 - 3 = 1.
                    wordsFromLastProperty = (words.Count - 1) - (wStart + 1);
                    break;
                }
            }


            #endregion Process

            #region Create suggestions

            //if last char is whitespace
            if (char.IsWhiteSpace(strExpression.Last()))
            {
                //We need this step because a property key word might not need to be followed by an operator keyword.
                //E.g.: Hits
                if (wordsFromLastProperty <= 1 && wordsFromLastProperty >= 0 && !lastProperty.Scope.GetKeywords(KeywordTypes.FilterOperator, KeywordContext.SearchBox).Any())
                {
                    // With no operators in scope the operator slot is skipped, e.g. 0 becomes 1
                    // and values are offered directly after the separator.
                    wordsFromLastProperty++;
                }

                //if after last property return all filter-operator keywords
                if (wordsFromLastProperty == 0)
                {
                    retSuggestions = lastProperty.Scope.GetKeywords(KeywordTypes.FilterOperator, KeywordContext.SearchBox).Select((Keyword a) => a.ToSuggestion(SuggestionTypes.FilterOperator)).ToList();
                }
                //if the last property is next to last word return all data property keywords
                else if (wordsFromLastProperty == 1)
                {
                    retSuggestions = lastProperty.Scope.GetKeywords(KeywordContext.SearchBox).Where(k => (k.KeywordType == KeywordTypes.DataExpr || k.KeywordType == KeywordTypes.FilterExpr || k.KeywordType == KeywordTypes.SpecialText)).Select((Keyword a) => a.ToSuggestion(SuggestionTypes.Value)).ToList();
                    if (lastProperty.SuggestionProviderMode != SuggestionProviderModes.None && suggestionProvider != null)
                    {
                        IEnumerable<Suggestion> sps = suggestionProvider.GetSuggestions(lastProperty.ID);
                        if (sps != null)
                        {
                            if (lastProperty.SuggestionProviderMode == SuggestionProviderModes.Append)
                            {
                                retSuggestions.AddRange(sps);
                            }
                            else if (lastProperty.SuggestionProviderMode == SuggestionProviderModes.Overwrite)
                            {
                                retSuggestions = sps.ToList();
                            }
                        }
                    }
                }
                else
                {
                    bool lastWordIsAnd = rootScope.GetAllMatchingKeywords(lastWord.Text).Any(k => k.KeywordType == KeywordTypes.LogicalOperator);
                    IEnumerable<Keyword> propertyKeywords = rootScope.GetKeywords(KeywordTypes.Property, KeywordContext.SearchBox);
                    // Logical operators are offered only after a completed filter, never at the
                    // start and never straight after another logical operator.
                    if (!lastWordIsAnd && wordsFromLastProperty != -1)
                    {
                        propertyKeywords = propertyKeywords.ToList().Concat(rootScope.GetKeywords(KeywordTypes.LogicalOperator, KeywordContext.SearchBox));
                    }
                    retSuggestions = propertyKeywords.Alphabetize().Select((Keyword a) => (a.KeywordType == KeywordTypes.Property) ? a.ToSuggestion(SuggestionTypes.Property) : a.ToSuggestion(SuggestionTypes.LogicalOperator)).ToList();
                }
            }
            //if last char is not a whitespace
            else
            {
                //if the last word is quoted, we don't make suggestions for it
                if (lastWord.IsQuoted)
                {
                    return new List<Suggestion>();
                }

                //We need this step because a property key word might not need to be followed by an operator keyword.
                //E.g.: Hits
                if (wordsFromLastProperty <= 2 && wordsFromLastProperty >= 0 && !lastProperty.Scope.GetKeywords(KeywordTypes.FilterOperator, KeywordContext.SearchBox).Any())
                {
                    wordsFromLastProperty++;
                }

                //if after last there is one text after check them if they match start
                if (wordsFromLastProperty == 1)
                {
                    retSuggestions = lastProperty.Scope.GetKeywords(KeywordTypes.FilterOperator, KeywordContext.SearchBox).GetSuggestionsStartingWith(lastWord.Text, SuggestionTypes.FilterOperator).ToList();
                }
                //if there are two+ data after last property returns filter-data if it matches start of lastword
                else if (wordsFromLastProperty == 2)
                {
                    retSuggestions = lastProperty.Scope.GetKeywords(KeywordContext.SearchBox).Where(k => (k.KeywordType == KeywordTypes.DataExpr || k.KeywordType == KeywordTypes.FilterExpr || k.KeywordType == KeywordTypes.SpecialText)).GetSuggestionsStartingWith(lastWord.Text, SuggestionTypes.Value).ToList();
                    if (lastProperty.SuggestionProviderMode != SuggestionProviderModes.None && suggestionProvider != null)
                    {
                        IEnumerable<Suggestion> sps = suggestionProvider.GetSuggestions(lastProperty.ID);
                        if (sps != null)
                        {
                            if (lastProperty.SuggestionProviderMode == SuggestionProviderModes.Append)
                            {
                                // Provider values are prefix-filtered by the typed text just like
                                // the built-in ones.
                                retSuggestions.AddRange(sps.FilterSuggestionsStartingWith(lastWord.Text));
                            }
                            else if (lastProperty.SuggestionProviderMode == SuggestionProviderModes.Overwrite)
                            {
                                retSuggestions = sps.FilterSuggestionsStartingWith(lastWord.Text).ToList();
                            }
                        }
                    }
                }
                else
                {
                    //The last word before the potential filterto-check field is a logicaloperator so the logicalOperator keywords will not be suggested
                    bool lastWordIsAnd = words.Count >= 2 && rootScope.GetAllMatchingKeywords(words[words.Count - 2].Text).Any(k => k.KeywordType == KeywordTypes.LogicalOperator);
                    //We have to return all filterTypeKeywords
                    IEnumerable<Keyword> propertyKeywords = rootScope.GetKeywords(KeywordTypes.Property, KeywordContext.SearchBox).FilterKeywordsStartingWith2(lastWord.Text);
                    //We have to return the matching filter logicalOperator keywords too
                    if (!lastWordIsAnd)
                    {
                        // The already filtered property list is filtered again along with the
                        // operators; the second filter does not change the properties.
                        propertyKeywords = propertyKeywords.ToList().Concat(rootScope.GetKeywords(KeywordTypes.LogicalOperator, KeywordContext.SearchBox))
                            .FilterKeywordsStartingWith2(lastWord.Text);
                    }
                    //we need all propertyKeyword and filtered logicalOperator keywords
                    retSuggestions = propertyKeywords.Alphabetize().Select((Keyword a) => (a.KeywordType == KeywordTypes.Property) ? a.ToSuggestion(SuggestionTypes.Property) : a.ToSuggestion(SuggestionTypes.LogicalOperator)).ToList();
                }
            }
            #endregion Create suggestions

            return retSuggestions;
        }
        #endregion Public methods

        #region Private methods
        private bool isDataKeywordType(ushort s)
        {
            return s == KeywordTypes.DataExpr || s == KeywordTypes.SpecialText || KeywordTypes.FilterExpr == s || s == KeywordTypes.Qualifier;
        }
        #endregion Private methods


    }
}
