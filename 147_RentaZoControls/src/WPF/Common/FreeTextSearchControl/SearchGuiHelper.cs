/*
 * Turns a raw search expression into suggestions and highlighted words by running the lexical
 * analyzer over the text and passing the resulting words, with the root scope, to a
 * MandatoryColonISearchBoxAssistant, which both constructors create. The second constructor builds
 * the root scope and glossary itself from a flat KeywordInfo array. Suggestion lists, whether from
 * the assistant or from a property's data values, pass through removeDuplicatesAndOrder before
 * they are returned. The edit form is created on first use and kept in a field.
 */
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Networking.Common.ServerProject.FreeTextSearchForProjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public class SearchGuiHelper
    {

        #region Fields

        private ILexicalAnalyzer lexicalAnalyzer;
        private ISearchBoxAssistant searchBoxAssistant;
        private Scope rootScope;
        private ISuggestionProvider suggestionProvider;
        private EditSearchExpressionForm editSearchExpressionForm;

        #endregion Fields

        #region Properties

        public ISuggestionProvider SuggestionProvider => suggestionProvider;

        #endregion Properties

        #region Constructor

        public SearchGuiHelper(ILexicalAnalyzer lexicalAnalyzer, Scope rootScope, ISuggestionProvider suggestionProvider = null)
        {
            this.lexicalAnalyzer = lexicalAnalyzer;
            this.rootScope = rootScope;
            this.suggestionProvider = suggestionProvider;

            searchBoxAssistant = new MandatoryColonISearchBoxAssistant(suggestionProvider);
        }

        /// <summary>
        /// Each KeywordInfo is added to the root scope, and every property keyword also gets its
        /// own new scope. That scope holds the keywords whose GlobalID is listed in the property's
        /// ScopeKeywordIds.
        /// </summary>
        public SearchGuiHelper(KeywordInfo[] keywordInfos, ISuggestionProvider suggestionProvider = null)
        {
            #region Convert keywords

            //Create scopes
            rootScope = new Scope();

            foreach (KeywordInfo keywordInfo in keywordInfos)
            {
                Keyword newKeyword = keywordInfo.ToKeyword();
                rootScope.AddKeyword(newKeyword);

                //Insert scoped keywords into the property's own scope
                if (newKeyword is PropertyKeyword)
                {
                    var propKeyword = newKeyword as PropertyKeyword;
                    propKeyword.Scope = new Scope();
                    // The lookup scans the whole array for each property, so listed ids with no
                    // matching KeywordInfo are silently skipped, and any keyword type, another
                    // property included, can land in a property's scope.
                    var scopedKeywords = keywordInfos.Where(k => propKeyword.ScopeKeywordIds.Contains(k.GlobalID));
                    propKeyword.Scope.AddKeywords(scopedKeywords.Select(k => k.ToKeyword()));
                }
            }

            #endregion Convert keywords

            // The glossary gets every keyword from the array, whatever its scope, so the analyzer
            // can recognise operators and values that exist only inside property scopes.
            Glossary lexicalGlossary = new Glossary(keywordInfos.Select(kd => kd.ToKeyword()).ToList());

            lexicalAnalyzer = new LexicalAnalyzer(lexicalGlossary);

            this.suggestionProvider = suggestionProvider;

            searchBoxAssistant = new MandatoryColonISearchBoxAssistant(suggestionProvider);
        }

        #endregion Constructor

        #region Public methods

        public List<Suggestion> GetSuggestions(string strExpression)
        {
            List<Word> currentWords = lexicalAnalyzer.Analyze(strExpression);

            List<Suggestion> suggestions = searchBoxAssistant.GetSuggestions(currentWords, rootScope, strExpression);
            // Suggestions with the same Text are reduced to the first one, then the list is sorted
            // by Rank and then by Text.
            return removeDuplicatesAndOrder(suggestions, true);
        }

        public List<WordInfo> GetWordInfos(string strExpression)
        {
            List<Word> currentWords = lexicalAnalyzer.Analyze(strExpression);

            List<WordInfo> newWords = new List<WordInfo>();
            for (int wordIdx = 0; wordIdx < currentWords.Count; wordIdx++)
            {
                // Only position, text and quoting are copied; HighlightColor is left for the
                // assistant to set on these new objects.
                newWords.Add(new WordInfo(currentWords[wordIdx].Start, currentWords[wordIdx].Length, currentWords[wordIdx].Text, currentWords[wordIdx].IsQuoted));
            }

            searchBoxAssistant.HighlightWords(newWords, rootScope);

            return newWords;
        }

        public void ShowEditForm(ISearchBoxController searchBoxController)
        {
            // The form is bound to the controller passed on the first call; later calls reuse it
            // and ignore their searchBoxController argument.
            if (editSearchExpressionForm == null)
            {
                editSearchExpressionForm = new EditSearchExpressionForm(this, searchBoxController);
            }
            editSearchExpressionForm.ShowDialog();
        }

        public IEnumerable<PropertyKeyword> GetPropertyKeywords(KeywordContext context, string text = null)
        {
            return rootScope.GetPropertyKeywords(context, text);
        }

        public IEnumerable<OperatorKeyword> GetOperatorKeywordOfProperty(KeywordContext context, PropertyKeyword propKeyword)
        {
            return propKeyword.Scope.GetOperatorKeywords(context, null);
        }

        public IEnumerable<Suggestion> GetPossibleDataValuesOfProperty(KeywordContext context, PropertyKeyword propKeyword)
        {
            // These are the same value keyword types the assistant suggests after a property and
            // operator. Append adds provider values after them, and Overwrite replaces them. With
            // mode None, no provider, or a null provider result, only the scope keywords remain.
            List<Suggestion> retValues = propKeyword.Scope.GetKeywords(context).Where(k => k.KeywordType == KeywordTypes.DataExpr || k.KeywordType == KeywordTypes.FilterExpr || k.KeywordType == KeywordTypes.SpecialText).Select(a => a.ToSuggestion(SuggestionTypes.Value)).ToList();
            if (propKeyword.SuggestionProviderMode != SuggestionProviderModes.None && suggestionProvider != null)
            {
                IEnumerable<Suggestion> providedValues = suggestionProvider.GetSuggestions(((Keyword)propKeyword).ID);
                if (providedValues != null)
                {
                    if (propKeyword.SuggestionProviderMode == SuggestionProviderModes.Append)
                    {
                        retValues.AddRange(providedValues);
                    }
                    else if (propKeyword.SuggestionProviderMode == SuggestionProviderModes.Overwrite)
                    {
                        retValues = providedValues.ToList();
                    }
                }
            }
            return removeDuplicatesAndOrder(retValues, true);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Deduplication keys on Text, so the first suggestion with a given text wins whatever its
        /// Rank. For example, A(rank 2), B(rank 1), A(rank 0) keeps A(2) and B(1), which are then
        /// ordered B, A.
        /// </summary>
        private List<Suggestion> removeDuplicatesAndOrder(IEnumerable<Suggestion> original, bool removeDuplicates)
        {
            HashSet<string> alreadyAdded = new HashSet<string>();
            List<Suggestion> retList = new List<Suggestion>();

            foreach (Suggestion suggestion in original)
            {
                if (removeDuplicates)
                {
                    if (!alreadyAdded.Contains(suggestion.Text))
                    {
                        retList.Add(suggestion);
                    }
                }
                // HashSet.Add just returns false for a text already present, so adding on every
                // pass is harmless.
                alreadyAdded.Add(suggestion.Text);
            }

            return retList.OrderBy((Suggestion s) => s.Rank).ThenBy((Suggestion s) => s.Text).ToList();
        }

        #endregion Private methods
    }
}
