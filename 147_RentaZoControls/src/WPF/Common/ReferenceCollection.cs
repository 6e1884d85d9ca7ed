/*
 * Keeps the ordered list of references attached to one property: operators, keyword expressions,
 * qualifiers and properties. It answers lookups by search word or by context. Each method filters
 * LanguageElementReferences by reference class and casts the matches, returning a deferred LINQ
 * query. Results therefore reflect the list at the moment they are enumerated. Text lookups call
 * IsMyTranslation on each reference's Keyword, so CreateKeywords, or CreateKeyword on each
 * reference, has to run before them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class ReferenceCollection
    {
        /// <summary>
        /// Returns references of every kind whose keyword accepts the word.
        /// </summary>
        public IEnumerable<IReference> GetMatchingReferences(string word)
        {
            return LanguageElementReferences.Where(d => d.Keyword.IsMyTranslation(word));
        }

        public IEnumerable<Qualifier> GetQualifiers(string text)
        {
            var res = LanguageElementReferences.Where(o => o is QualifierReference && o.Keyword.IsMyTranslation(text)).Select(k => (k as QualifierReference).Qualifier);
            return res;
        }

        public IEnumerable<Operator> GetOperators(string text)
        {
            var res = LanguageElementReferences.Where(o => o is OperatorReference && o.Keyword.IsMyTranslation(text)).Select(k => (k as OperatorReference).Operator);
            return res;
        }

        public IEnumerable<Operator> GetOperators()
        {
            var res = LanguageElementReferences.Where(o => o is OperatorReference).Select(k => (k as OperatorReference).Operator);
            return res;
        }

        public IEnumerable<OperatorReference> GetOperatorReferences()
        {
            var res = LanguageElementReferences.Where(o => o is OperatorReference).Select(k => (k as OperatorReference));
            return res;
        }

        public IEnumerable<PropertyDefiniton> GetProperties(string text)
        {
            var res = LanguageElementReferences.Where(o => o is PropertyReference && o.Keyword.IsMyTranslation(text)).Select(k => (k as PropertyReference).PropertyDefiniton);
            return res;
        }

        public IEnumerable<PropertyDefiniton> GetProperties()
        {
            var res = LanguageElementReferences.Where(o => o is PropertyReference).Select(k => (k as PropertyReference).PropertyDefiniton);
            return res;
        }

        /// <summary>
        /// Builds each reference's Keyword and registers it in the dictionary, in list order.
        /// </summary>
        public void CreateKeywords(KeywordDictionary keywordDictionary)
        {
            foreach (var lref in LanguageElementReferences)
            {
                keywordDictionary.AddKeyword(lref.CreateKeyword());
            }
        }

        /// <summary>
        /// Set by the PropertyDefiniton constructors from their editGridCellType argument.
        /// </summary>
        public EditGridCellTypeEnum EditGridCellType;

        /// <summary>
        /// A reference matches only if it has every flag in the requested context. A
        /// SearchBox|EditGrid reference matches a SearchBox query, but a SearchBox-only reference
        /// fails a SearchBox|EditGrid query.
        /// </summary>
        public IEnumerable<Operator> GetOperators(ReferenceContext context)
        {
            var res = LanguageElementReferences.Where(o => o is OperatorReference && ((o.Context & context) == context)).Select(k => (k as OperatorReference).Operator);
            return res;
        }

        public IEnumerable<OperatorReference> GetOperatorReferences(ReferenceContext context)
        {
            var res = LanguageElementReferences.Where(o => o is OperatorReference && ((o.Context & context) == context)).Select(k => (k as OperatorReference));
            return res;
        }

        public IEnumerable<OperatorExpressionReference> GetOperatorExpressionReferences(ReferenceContext context)
        {
            var res = LanguageElementReferences.Where(o => o is OperatorExpressionReference && ((o.Context & context) == context)).Select(k => (k as OperatorExpressionReference));
            return res;
        }

        public IEnumerable<OperatorExpression> GetOperatorExpressions(string text)
        {
            var res = LanguageElementReferences.Where(o => o is OperatorExpressionReference && o.Keyword.IsMyTranslation(text)).Select(k => (k as OperatorExpressionReference).Expression);
            return res;
        }

        public IEnumerable<FullExpressionReference> GetFullExpressionReferences(ReferenceContext context)
        {
            var res = LanguageElementReferences.Where(o => o is FullExpressionReference && ((o.Context & context) == context)).Select(k => (k as FullExpressionReference));
            return res;
        }

        public IEnumerable<FullExpression> GetFullExpressions(string text)
        {
            var res = LanguageElementReferences.Where(o => o is FullExpressionReference && o.Keyword.IsMyTranslation(text)).Select(k => (k as FullExpressionReference).Expression);
            return res;
        }

        /// <summary>
        /// Returns both keyword-expression kinds together, still as IReference.
        /// </summary>
        public IEnumerable<IReference> GetExpressionReferences(ReferenceContext context)
        {
            var res = LanguageElementReferences.Where(o => (o is FullExpressionReference || o is OperatorExpressionReference) && ((o.Context & context) == context));
            return res;
        }

        public IEnumerable<Keyword> GetPropertyKeywords()
        {
            var res = LanguageElementReferences.Where(o => o is PropertyReference).Select(k => k.Keyword);
            return res;
        }

        /// <summary>
        /// List order decides which match FirstOrDefault picks in PropertyDefiniton.Parse.
        /// </summary>
        public List<IReference> LanguageElementReferences = new List<IReference>();
    }
}
