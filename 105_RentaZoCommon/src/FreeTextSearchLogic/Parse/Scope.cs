using RentaZo.Common.FreeTextSearchLogic.Language;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    /// <summary>
    /// Represents a set of keywords that shares the same logical meaning.
    /// </summary>
    public class Scope
    {
        /// <summary>
        /// Set only by the repository constructor; every lookup by element id, AddKeyword by id and
        /// GetPossibleTypes need it.
        /// </summary>
        private readonly ElementRepository repo;

        /// <summary>
        /// Ordered list read by all the query methods; duplicates are allowed.
        /// </summary>
        private readonly List<Keyword> scopeKeywords = new List<Keyword>();
        private readonly HashSet<string> addedElementIds = new HashSet<string>();

        /// <summary>
        /// Maps each merged keyword to its GlobalID, matched by Keyword equality, so equal keywords
        /// from different scopes share one id.
        /// </summary>
        private readonly Dictionary<Keyword, int> keywordSet = new Dictionary<Keyword, int>();

        private string propertySeparator = ":";
        private string listSeparator = ",";

        public bool Localized;
        public bool IncludedInGlossary;

        /// <summary>
        /// Gets or sets the separator string used when parsing property values.
        /// </summary>
        public string PropertySeparator
        {
            get { return propertySeparator; }
            set { propertySeparator = value; }
        }

        /// <summary>
        /// Gets or sets the separator string used when interpreting a list as operand in filter expressions.
        /// </summary>
        public string ListSeparator
        {
            get { return listSeparator; }
            set { listSeparator = value; }
        }

        /// <summary>
        /// Initializes a new instance of the Scope class with default settings.
        /// </summary>
        public Scope() { }

        public Scope(ElementRepository repo)
        {
            this.repo = repo;
        }

        /// <summary>
        /// Returns with all the qualifiers contained in the current scope which matches the specified text.
        /// </summary>
        /// <param name="text">Search text.</param>
        /// <returns>An enumerable list of the matching qualifiers.</returns>
        public IEnumerable<Qualifier> GetQualifiers(string text)
        {
            // Phantom keywords are skipped; the cast assumes every qualifier keyword references a
            // Qualifier and throws InvalidCastException otherwise.
            return scopeKeywords.Where(o =>
                o.KeywordType == (ushort)KeywordType.Qualifier
                && o.Phantom == false
                && o.IsMyTranslation(text))
            .Select(k => (Qualifier)k.ReferencedLanguageElement);
        }

        /// <summary>
        /// Returns with all the filter operators contained in the current scope which matches the specified text.
        /// </summary>
        /// <param name="text">Search text.</param>
        /// <returns>An enumerable list of the matching filter operators.</returns>
        public IEnumerable<FilterOperator> GetFilterOperators(string text)
        {
            return scopeKeywords.Where(o => (o.KeywordType == (ushort)KeywordType.OperatorKeyword)
                                       && (o.Phantom == false)
                                       && (o.IsMyTranslation(text)))
                                .Select(k => (FilterOperator)k.ReferencedLanguageElement);
        }

        /// <summary>
        /// Returns with a list of the property keywords contained in the current scope which matches 
        /// the specified text and context.
        /// </summary>
        /// <param name="context">Context type.</param>
        /// <param name="text">Search text.</param>
        /// <returns>An enumerable list of the matching property keywords.</returns>
        public IEnumerable<PropertyKeyword> GetPropertyKeywords(KeywordContext context, string text)
        {
            // Null or empty text skips translation matching and returns every property keyword
            // sharing any flag with context; phantom keywords are included here.
            if (string.IsNullOrEmpty(text))
            {
                return
                    scopeKeywords.Where(o => o.KeywordType == (ushort)KeywordType.PropertyKeyword && (o.Context & context) != 0)
                                 .Select(k => (PropertyKeyword)k);
            }

            return
                scopeKeywords.Where(
                    o => o.KeywordType == (ushort)KeywordType.PropertyKeyword && (o.Context & context) != 0 && o.IsMyTranslation(text))
                             .Select(k => (PropertyKeyword)k);
        }

        /// <summary>
        /// Returns with a list of the operator keywords (operators explicitly used in a query) contained 
        /// in the current scope which matches the specified text and context.
        /// </summary>
        /// <param name="context">Context type.</param>
        /// <param name="text">Search text.</param>
        /// <returns>An enumerable list of the matching operator keywords.</returns>
        public IEnumerable<OperatorKeyword> GetOperatorKeywords(KeywordContext context, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 
                    scopeKeywords.Where(o => o.KeywordType == (ushort)KeywordType.OperatorKeyword && (o.Context & context) != 0)
                                 .Select(k => (OperatorKeyword)k);
            }

            return
                scopeKeywords.Where(
                    o => o.KeywordType == (ushort)KeywordType.OperatorKeyword && (o.Context & context) != 0 && o.IsMyTranslation(text))
                             .Select(k => (OperatorKeyword)k);
        }

        /// <summary>
        /// Returns with all the dynamic tm properties contained in the current scope.
        /// </summary>
        /// <returns>An enumerable list of the dynamic tm properties.</returns>
        public IEnumerable<Property> GetProperties()
        {
            return
                scopeKeywords.Where(o => (o.KeywordType == (ushort)KeywordType.PropertyKeyword) && (o.Phantom == false))
                             .OrderBy(p => p.ReferencedLanguageElement.Priority)
                             .Select(k => k.ReferencedLanguageElement as Property);
        }

        /// <summary>
        /// Requires every flag of context to be set, unlike the any-flag test of
        /// GetPropertyKeywords.
        /// </summary>
        public IEnumerable<Keyword> GetOperatorExpressionKeywords(KeywordContext context)
        {
            return scopeKeywords.Where(o => o.KeywordType == (ushort)KeywordType.OperatorExpressionBuilder &&
                                            ((o.Context & context) == context));
        }


        /// <summary>
        /// Returns with all the filter expressions contained in the current scope which matches 
        /// the specified text.
        /// </summary>
        /// <param name="text">Search text.</param>
        /// <returns>An enumerable list of the filter expressions.</returns>
        public IEnumerable<FilterExpressionBuilder> GetFilterExpressions(string text)
        {
            // The "as" cast yields null entries, rather than throwing, for keywords whose element
            // is not a FilterExpressionBuilder.
            return
                scopeKeywords.Where(o => (o.KeywordType == (ushort)KeywordType.OperatorExpressionBuilder)
                                         && (o.Phantom == false)
                                         && (o.IsMyTranslation(text)))
                             .Select(k => k.ReferencedLanguageElement as FilterExpressionBuilder);
        }

        /// <summary>
        /// Returns with all the data expressions contained in the current scope which matches 
        /// the specified text.
        /// </summary>
        /// <param name="text">Search text.</param>
        /// <returns>An enumerable list of the data expressions.</returns>
        public IEnumerable<DataExpressionBuilder> GetDataExpressions(string text)
        {
            return
                scopeKeywords.Where(o => (o.KeywordType == (ushort)KeywordType.DataExpressionBuilder)
                                         && (o.Phantom == false)
                                         && (o.IsMyTranslation(text)))
                             .Select(k => k.ReferencedLanguageElement as DataExpressionBuilder);
        }

        /// <summary>
        /// The default context only matches keywords carrying both SearchBox and EditGrid.
        /// </summary>
        public IEnumerable<Keyword> GetDataExpressionsKeywords(KeywordContext context = 
                        KeywordContext.SearchBox | KeywordContext.EditGrid )
        {
            return scopeKeywords.Where(o => (o.KeywordType == (ushort)KeywordType.DataExpressionBuilder) &&
                                            (o.Context & context) == context );
        }
        /// <summary>
        /// Returns with a list of all the keywords in the current scope whom the specified text matches.
        /// </summary>
        /// <param name="word">Search text.</param>
        /// <returns>A list of the matching keyword objects.</returns>
        public List<Keyword> GetMatchingKeywords(string word)
        {
            // Priority is copied from the referenced element in AddKeyword; OrderBy is stable, so
            // equal priorities keep insertion order.
            return scopeKeywords.Where(k => k.IsMyTranslation(word) && !k.Phantom)
                                .OrderBy(kk => kk.Priority)
                                .ToList();
        }
        /// <summary>
        /// Returns with a list of all the keywords in the current scope whom the specified text matches.
        /// </summary>
        /// <param name="word">Search text.</param>
        /// <returns>A list of the matching keyword objects.</returns>
        public List<Keyword> GetAllMatchingKeywords(string word)
        {
            // Same as GetMatchingKeywords except that phantom keywords are included.
            return scopeKeywords.Where(k => k.IsMyTranslation(word))
                                .OrderBy(kk => kk.Priority)
                                .ToList();
        }

        public IEnumerable<Keyword> GetKeywords(ushort keywordType, KeywordContext context)
        {
            return scopeKeywords.Where(k => k.KeywordType == keywordType && (k.Context & context) == context);
        }

        public IEnumerable<Keyword> GetKeywords(KeywordContext context = 
            KeywordContext.SearchBox | KeywordContext.EditGrid)
        {
            return scopeKeywords.Where(k => (k.Context & context) == context);
        }

        public FilterOperator GetOperator(string langElemId)
        {
            return repo.GetElement<FilterOperator>(langElemId);
        }

        public LogicalOperator GetLogicalOperator(string langElemId)
        {
            return repo.GetElement<LogicalOperator>(langElemId);
        }

        public T GetElement<T>(string languageElementId) where T : class
        {
            return repo.GetElement<T>(languageElementId);
        }

        /// <summary>
        /// Phantom entries are built without a repository lookup, with Id falling back to ResKey;
        /// the others are resolved by LangelementId.
        /// </summary>
        public void AddKeywords(List<KeywordCreationParams> keywordParams)
        {
            foreach (KeywordCreationParams p in keywordParams)
            {
                if (p.Phantom)
                {
                    Keyword k;
                    if (p.KeywordType == (ushort)KeywordType.OperatorKeyword)
                    {
                        k = new OperatorKeyword(p.ResKey, p.Id ?? p.ResKey, p.Context, p.KeywordType, 0);
                    }
                    else
                    {
                        k = new Keyword(p.ResKey, p.Id ?? p.ResKey, p.Context, p.KeywordType, 0);
                    }
                    AddKeyword(k);
                    k.SuggestionRank = p.SuggestionRank;
                    k.SuggestionDisplayStyleIsItalic = p.SuggestionDisplayStyleIsItalic;
                }
                else
                {
                    Keyword k = AddKeyword(p.LangelementId, p.ResKey, p.Context);
                    k.SuggestionRank = p.SuggestionRank;
                    k.SuggestionDisplayStyleIsItalic = p.SuggestionDisplayStyleIsItalic;
                }
            }
        }
        /// <summary>
        /// Each id serves as both the element id and the resource key.
        /// </summary>
        public void AddKeywords(List<string> elementIds, KeywordContext context= KeywordContext.SearchBox | KeywordContext.EditGrid)
        {
            IEnumerable<KeywordCreationParams> kws = elementIds.Select(id => new KeywordCreationParams(id, id, KeywordContext.SearchBox | KeywordContext.EditGrid, false));
            foreach (KeywordCreationParams kp in kws)
            {
                AddKeyword(kp.LangelementId, kp.ResKey, context);
            }
        }

        public Keyword AddKeyword(string elementId, string resKey, KeywordContext context= KeywordContext.SearchBox | KeywordContext.EditGrid)
        {
            LanguageElement le = repo.GetElement(elementId);
            Keyword keyword = null;

            // The operator tests use "is", so subclasses match; the other branches compare exact
            // types, so a subclass of Qualifier or of an expression builder throws
            // NotSupportedException.
            if (le is FilterOperator)
            {
                keyword = new OperatorKeyword(resKey, le, (ushort)KeywordType.OperatorKeyword, context);
            }
            else
            {
                ushort kwType;
                if (le is LogicalOperator)
                {
                    kwType = (ushort) KeywordType.LogicalOperator;
                }
                else if (le.GetType() == typeof(Qualifier))
                {
                    kwType = (ushort)KeywordType.Qualifier;
                }
                else if (le.GetType() == typeof(FilterExpressionBuilder))
                {
                    kwType = (ushort) KeywordType.OperatorExpressionBuilder;
                }
                else if (le.GetType() == typeof(DataExpressionBuilder))
                {
                    kwType = (ushort) KeywordType.DataExpressionBuilder;
                }
                else if (le.GetType() == typeof(SpecialText))
                {
                    kwType = (ushort)KeywordType.SpecialText;
                }
                else
                {
                    throw new NotSupportedException("Not supported element type");
                }
                keyword = new Keyword(resKey, le, kwType, context);
            }

            AddKeyword(keyword);
            // Recorded only after the keyword is added, so an unsupported element leaves no id
            // behind.
            addedElementIds.Add(elementId);
            return keyword;
        }

        public PropertyKeyword AddPropertyKeyword(Property prop, ushort editGridCellType = 100, KeywordContext context= KeywordContext.SearchBox | KeywordContext.EditGrid)
        {
            PropertyKeyword k = new PropertyKeyword(prop, editGridCellType, context);
            k.Scope = prop.Scope;
            AddKeyword(k);

            return k;
        }
        public OperatorKeyword AddOperatorKeyword(string elementId, string resKey, KeywordContext context= KeywordContext.SearchBox | KeywordContext.EditGrid)
        {
            LanguageElement le = repo.GetElement(elementId);
            OperatorKeyword k = null;
            if (le is FilterOperator)
            {
                k = new OperatorKeyword(resKey, le, (ushort)KeywordType.OperatorKeyword, context);
            }
            else
            {
                // Only filter operators can become operator keywords here.
                throw new System.NotSupportedException();
            }

            AddKeyword(k);
            addedElementIds.Add(elementId);
            return k;
        }

        /// <summary>
        /// Priority is copied once at add time, so later changes to the element's priority are not
        /// seen; keywords without an element keep their own Priority.
        /// </summary>
        public void AddKeyword(Keyword keyword)
        {
            if (keyword.ReferencedLanguageElement != null)
            {
                keyword.Priority = keyword.ReferencedLanguageElement.Priority;
            }
            scopeKeywords.Add(keyword);
        }

        public void AddKeywords(IEnumerable<Keyword> keywords)
        {
            foreach (Keyword k in keywords)
            {
                AddKeyword(k);
            }
        }

        public void FillGlossary(Glossary glossary)
        {
            // Registers every keyword's resource key so that GetTranslationsFromGlossary can later
            // look it up.
            scopeKeywords.ToList().ForEach(k => glossary.AddKey(k.ResKey));
            IncludedInGlossary = true;
        }

        public void GetTranslationsFromGlossary(Glossary glossary)
        {
            // Replaces each keyword's translations wholesale with the glossary result.
            scopeKeywords.ToList().ForEach(k => k.Translations = glossary.GeTranslations(k.ResKey));
            Localized = true;
        }

        /// <summary>
        /// pos is passed by ref, so the repository can change the caller's position in words.
        /// </summary>
        public IEnumerable<DataType> GetPossibleTypes(ref int pos, List<Word> words)
        {
            return repo.GetPossibleTypes(ref pos, words, this);
        }

        public bool ContainsKeyword(Keyword keyword)
        {
            return keywordSet.ContainsKey(keyword);
        }

        /// <summary>
        /// GlobalIDs are dense and assigned in first-seen order. For example, merging a scope
        /// holding A,B and then one holding B,C gives A=0, B=1, C=2, and the second B receives 1
        /// again.
        /// </summary>
        public void AddElementsFromScope(Scope scope)
        {
            foreach (Keyword k in scope.scopeKeywords)
            {
                // Taken before the check, since the count grows only when the keyword is actually
                // added.
                int newGlobalID = keywordSet.Count;
                if (!ContainsKeyword(k))
                {
                    keywordSet.Add(k, newGlobalID);
                    k.GlobalID = newGlobalID;
                    // When merging a scope into itself, the keywords are only registered;
                    // appending them would modify the list being enumerated, which throws
                    // InvalidOperationException.
                    if (scope != this)
                        scopeKeywords.Add(k);
                }
                else
                    k.GlobalID = keywordSet[k];
            }
        }

        public IEnumerable<Keyword> GetAllKeywords()
        {
            // Holds only keywords registered through AddElementsFromScope, not those added
            // directly.
            return keywordSet.Keys;
        }

        public int[] GetKeywordIds()
        {
            // GlobalIDs are assigned by AddElementsFromScope; keywords not yet merged return
            // whatever GlobalID they already hold.
            return scopeKeywords.Select(k => k.GlobalID).ToArray();
        }

        public bool HasKeywordType(ushort keywordType)
        {
            return scopeKeywords.Any(k => k.KeywordType == keywordType);
        }

        public void ClearTranslationsOfKeywords()
        {
            foreach (Keyword k in scopeKeywords)
            {
                // Each keyword gets its own new empty list, so keywords never share a translation
                // list.
                k.Translations = new List<Translation>();
            }
        }


    }
}
