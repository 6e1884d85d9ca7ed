using System.Collections.Immutable;

namespace RentaZo.NGTB.Model {
    /// <summary>
    /// A criterion used to filter entries when browsing.
    /// 
    /// <para>
    /// Criteria can be combined with <c>All</c>, <c>Any</c> and
    /// <c>Negate</c>.
    /// </para>
    /// </summary>
    public abstract record FilterCriterion {
        /// <summary>
        /// The private constructor means only the nested records can derive from FilterCriterion,
        /// so the set of criterion kinds is closed and a switch over them can cover every case.
        /// </summary>
        private FilterCriterion() {
        }

        /// <summary>
        /// Always true (when <c>Value</c> is true) or false (when
        /// it's false).
        /// </summary>
        public sealed record Constant(bool Value) : FilterCriterion;

        /// <summary>
        /// Combines Subs with Op. All, Any and Negate are the shorthand for building one; Negate
        /// always puts exactly one criterion in Subs.
        /// </summary>
        public sealed record Compound(FilterBoolOp Op, ImmutableArray<FilterCriterion> Subs)
                : FilterCriterion;

        /// <summary>
        /// Only match translation units needing moderation, or the
        /// others.
        /// </summary>
        public sealed record ModerationStatus(bool NeedsModeration) : FilterCriterion;

        /// <summary>
        /// Filter based on a simple field like the document name, tag,
        /// etc.
        /// 
        /// Given a set of allowed field values, return all TUs whose field value
        /// is one of the given ones. E.g.:
        /// - Return TUs in documents name "foo.xlsx", "bar".
        /// - Return TUs with the tag color=yellow.
        /// 
        /// There is no way to combine multiple fields in a single
        /// <c>FieldIn</c>, you'll need to combine them with
        /// <c>Compound</c>.
        /// </summary>
        /// <param name="CaseInsensitive">If true, uses case independent comparison
        /// for matching values.</param>
        public sealed record FieldIn(BrowseField Field, ImmutableArray<string> Values,
                bool CaseInsensitive = true) : FilterCriterion;

        /// <summary>
        /// Filter based on a text match in the source and/or target text.
        /// 
        /// This only takes a single pattern, but criteria can be combined
        /// with boolean operations, so you can look for TUs with matches
        /// in <i>only</i> the source, or for TUs not containing "foo|bar", etc.
        /// </summary>
        public sealed record TextMatch(
            BrowseField Field,
            string Pattern,
            bool AllowPrefix = true,
            bool AllowSuffix = true)
                : FilterCriterion;

        /// <summary>
        /// Filter for language quantifiers.
        /// </summary>
        public sealed record LanguageQuantifier(
            FilterQuantifier Quantifier,
            FilterNoValue NoValue,
            FilterCriterion Inner) : FilterCriterion;
        
        /// <summary>
        /// Like LanguageQuantifier, but quantifies Inner over terms; NoValue is passed along with
        /// the quantifier.
        /// </summary>
        public sealed record TermQuantifier(
            FilterQuantifier Quantifier,
            FilterNoValue NoValue,
            FilterCriterion Inner) : FilterCriterion;
        
        /// <summary>
        /// Fixes a single language for Inner instead of quantifying over languages. Language may be
        /// null.
        /// </summary>
        public sealed record LanguageAssigner(
            string? Language,
            FilterNoValue NoValue,
            FilterCriterion Inner) : FilterCriterion;
        
        /// <summary>
        /// Fixes a single term, chosen by TermIndex, for Inner instead of quantifying over terms.
        /// </summary>
        public sealed record TermAssigner(
            int TermIndex,
            FilterNoValue NoValue,
            FilterCriterion Inner) : FilterCriterion;
        
        
        /// <summary>
        /// With no arguments this builds an And over an empty Subs.
        /// </summary>
        public static FilterCriterion All(params FilterCriterion[] subs)
            => new Compound(FilterBoolOp.And, ImmutableArray.Create(subs));
        /// <summary>
        /// With no arguments this builds an Or over an empty Subs.
        /// </summary>
        public static FilterCriterion Any(params FilterCriterion[] subs)
            => new Compound(FilterBoolOp.Or, ImmutableArray.Create(subs));
        public static FilterCriterion Negate(FilterCriterion inner)
            => new Compound(FilterBoolOp.Not, ImmutableArray.Create(inner));
    }
}
