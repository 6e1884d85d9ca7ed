using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Sessions
{
    /// <summary>
    /// Walks a Browse filter tree to decide whether one <see cref="Entry"/>
    /// satisfies it.
    ///
    /// The scope is <b>correlated</b>: once a language quantifier or a
    /// language assigner descends into a language, the term quantifiers,
    /// term assigners and term-level fields nested below it are drawn
    /// from that language and its terms only.
    ///
    /// An empty language or term set, a missing language scope and an
    /// absent assigned node all fall back to the criterion's NoValue
    /// policy. Entry-level fields (domain, subject, client, project,
    /// modifier, creator, note) are read independently of the language
    /// scope.
    /// </summary>
    internal static class FilterEvaluator
    {
        public static bool Matches(FilterCriterion criterion, Entry entry)
        {
            // Evaluation starts at entry scope, with no language and no specific term. Term-level
            // leaves at this scope see every term of every language.
            var ctx = new Context(entry, lang: null, termIndex: -1);
            return Eval(criterion, in ctx);
        }

        // ------------------------------------------------------------------
        // Context — the evaluation scope. `Lang` non-null means we are
        // *inside* a language element. `TermIndex` is the term being walked
        // by a term-quantifier (or the assigned term), or -1 for "no
        // specific term".
        // ------------------------------------------------------------------

        private readonly struct Context
        {
            public readonly Entry Entry;
            public readonly LangItem? Lang;
            public readonly int TermIndex;

            public Context(Entry entry, LangItem? lang, int termIndex)
            {
                Entry = entry;
                Lang = lang;
                TermIndex = termIndex;
            }

            /// <summary>
            /// Entering a language resets TermIndex to -1. A term index chosen in an earlier
            /// language therefore never carries over and selects a term of the new language.
            /// </summary>
            public Context WithLang(LangItem lang) => new Context(Entry, lang, -1);
            public Context WithTerm(int termIndex) => new Context(Entry, Lang, termIndex);
        }

        // ------------------------------------------------------------------
        // Eval — tree dispatch.
        // ------------------------------------------------------------------

        private static bool Eval(FilterCriterion c, in Context ctx)
        {
            switch (c)
            {
                case FilterCriterion.Constant k:
                    return k.Value;

                case FilterCriterion.Compound cc:
                    return EvalCompound(cc, in ctx);

                // An unmarked entry does not need moderation.
                case FilterCriterion.ModerationStatus ms:
                    // Any PendingState other than None counts as needing moderation. The filter
                    // matches when that agrees with the requested flag.
                    return (ctx.Entry.PendingState != PendingState.None) == ms.NeedsModeration;

                case FilterCriterion.FieldIn fi:
                    return EvalFieldIn(fi, in ctx);

                case FilterCriterion.TextMatch tmph:
                    return EvalTextMatch(tmph, in ctx);

                // Language / term quantifiers.
                case FilterCriterion.LanguageQuantifier lq:
                    return EvalLanguageQuantifier(lq, in ctx);
                case FilterCriterion.TermQuantifier tq:
                    return EvalTermQuantifier(tq, in ctx);

                // Language / term assigners — descend *into* the named
                // element via a scope shift. NoValue applies when the
                // named element is absent.
                case FilterCriterion.LanguageAssigner la:
                    return EvalLanguageAssigner(la, in ctx);
                case FilterCriterion.TermAssigner ta:
                    return EvalTermAssigner(ta, in ctx);

                // Shapes the switch does not list evaluate to true, so they never exclude an
                // entry. Under Not or Nor they exclude instead.
                default:
                    // A criterion shape this evaluator doesn't model.
                    // Treat conservatively as pass.
                    return true;
            }
        }

        // ------------------------------------------------------------------
        // Compound — Boolean operators over the sub-criteria.
        // ------------------------------------------------------------------

        private static bool EvalCompound(FilterCriterion.Compound cc, in Context ctx)
        {
            ImmutableArray<FilterCriterion> subs = cc.Subs;

            // Not looks at the first sub only; an empty Not is true.
            if (cc.Op == FilterBoolOp.Not)
                return subs.IsDefaultOrEmpty || !Eval(subs[0], in ctx);

            // Every sub-criterion is evaluated before the operator is applied, because Xor and Equ
            // need the full true count. On an empty list, And, Nor and Equ are true, while Or,
            // Nand and Xor are false.
            int trueCount = 0;
            int n = subs.IsDefaultOrEmpty ? 0 : subs.Length;
            for (int i = 0; i < n; i++)
                if (Eval(subs[i], in ctx)) trueCount++;

            switch (cc.Op)
            {
                case FilterBoolOp.And:  return trueCount == n;
                case FilterBoolOp.Or:   return trueCount > 0;
                case FilterBoolOp.Nand: return trueCount != n;
                case FilterBoolOp.Nor:  return trueCount == 0;
                // Xor means an odd number of true subs, not exactly one. For example, 3 true out
                // of 3 gives true.
                case FilterBoolOp.Xor:  return (trueCount & 1) == 1;
                // Equ is the complement of Xor: an even true count, including zero. For example, 2
                // true out of 3 gives true.
                case FilterBoolOp.Equ:  return (trueCount & 1) == 0;
                // Operators not listed here pass, just as unknown criterion shapes do.
                default:                return true;
            }
        }

        // ------------------------------------------------------------------
        // Language / term quantifiers — any / every semantics, per
        // language / per term. An empty language or term set yields the
        // criterion's NoValue policy.
        // ------------------------------------------------------------------

        private static bool EvalLanguageQuantifier(
            FilterCriterion.LanguageQuantifier lq, in Context ctx)
        {
            ImmutableArray<LangItem> langs = ctx.Entry.Languages;
            // A default or empty language array gives the NoValue policy, not the quantifier's
            // vacuous result.
            if (langs.IsDefaultOrEmpty)
                return NoValue(lq.NoValue);
            // Lambdas cannot capture an `in` parameter, so the scope is copied into a local first.
            // The closures below read that copy, and each iteration builds its own derived Context
            // from it.
            Context local = ctx;
            return Quantify(lq.Quantifier, langs.Length, i =>
            {
                Context each = local.WithLang(langs[i]);
                return Eval(lq.Inner, in each);
            });
        }

        private static bool EvalTermQuantifier(
            FilterCriterion.TermQuantifier tq, in Context ctx)
        {
            // No current language at all (we're at entry level) — the
            // term-quantifier has no terms to walk.
            if (ctx.Lang == null) return NoValue(tq.NoValue);

            // Lang is non-null here because of the check above.
            ImmutableArray<Term> terms = ctx.Lang.Terms;
            if (terms.IsDefaultOrEmpty)
                return NoValue(tq.NoValue);

            Context local = ctx;
            return Quantify(tq.Quantifier, terms.Length, i =>
            {
                Context each = local.WithTerm(i);
                return Eval(tq.Inner, in each);
            });
        }

        private static bool EvalLanguageAssigner(
            FilterCriterion.LanguageAssigner la, in Context ctx)
        {
            // Descend into the named language; NoValue when it is absent.
            LangItem? target = ctx.Entry.FindLang(la.Language);
            // FindLang returning null means the entry has no such language. The inner criterion is
            // then never evaluated.
            if (target == null) return NoValue(la.NoValue);
            // The assigned language replaces any language already in scope, and TermIndex is
            // reset.
            Context inner = ctx.WithLang(target);
            return Eval(la.Inner, in inner);
        }

        private static bool EvalTermAssigner(
            FilterCriterion.TermAssigner ta, in Context ctx)
        {
            // Inside a language scope: descend into the lang's terms[ta.TermIndex],
            // so a filter for term 1 does not also match term 0.
            if (ctx.Lang == null) return NoValue(ta.NoValue);
            ImmutableArray<Term> terms = ctx.Lang.Terms;
            if (terms.IsDefaultOrEmpty) return NoValue(ta.NoValue);
            // A negative TermIndex is read as the first term. An index past the end gives the
            // NoValue policy, not a fallback to some other term. For example, with 2 terms, index
            // 1 selects the second term and index 5 gives NoValue.
            int idx = ta.TermIndex < 0 ? 0 : ta.TermIndex;
            if (idx >= terms.Length) return NoValue(ta.NoValue);
            Context inner = ctx.WithTerm(idx);
            return Eval(ta.Inner, in inner);
        }

        // ------------------------------------------------------------------

        private static bool Quantify(FilterQuantifier q, int count, Func<int, bool> evalAt)
        {
            // Universal stops at the first false. Any other quantifier value is treated as
            // existential and stops at the first true. With count 0, these loops would give true
            // and false respectively. Callers avoid that case by applying NoValue before calling.
            if (q == FilterQuantifier.Universal)
            {
                for (int i = 0; i < count; i++)
                    if (!evalAt(i)) return false;
                return true;
            }
            for (int i = 0; i < count; i++)
                if (evalAt(i)) return true;
            return false;
        }

        // ------------------------------------------------------------------
        // NoValue.
        // ------------------------------------------------------------------

        private static bool NoValue(FilterNoValue policy) => policy == FilterNoValue.True;

        // ------------------------------------------------------------------
        // Leaves.
        // ------------------------------------------------------------------

        private static bool EvalFieldIn(FilterCriterion.FieldIn f, in Context ctx)
        {
            StringComparison comparison = f.CaseInsensitive
                ? StringComparison.OrdinalIgnoreCase
                : StringComparison.Ordinal;

            // Yields every value the field names in the current scope,
            // possibly multiple (e.g. residuals seen across every term
            // of the current language). `any` semantics across the list
            // and across the Values set.
            foreach (string? value in ExtractFieldValues(f.Field, ctx))
            {
                // Null field values are skipped, so a null never matches any wanted value, even
                // under case-insensitive comparison.
                if (value == null) continue;
                foreach (string want in f.Values)
                    if (string.Equals(value, want, comparison))
                        return true;
            }
            // A field with no values in scope, or with only null values, does not match.
            return false;
        }

        // ------------------------------------------------------------------
        // ExtractFieldValues — yields one string per "place the field can
        // be found in" in the current scope. For an entry-level field the
        // single entry value; for a language-level field one value per
        // language in scope; for a term-level field one value per term in
        // scope.
        // ------------------------------------------------------------------

        private static IEnumerable<string?> ExtractFieldValues(BrowseField field, Context ctx)
        {
            switch (field)
            {
                case BrowseField.Domain:
                    yield return ctx.Entry.Domain;
                    break;
                case BrowseField.Subject:
                    yield return ctx.Entry.Subject;
                    break;
                case BrowseField.ClientId:
                    yield return ctx.Entry.ClientId;
                    break;
                case BrowseField.ProjectId:
                    yield return ctx.Entry.ProjectId;
                    break;
                case BrowseField.Modifier:
                    yield return ctx.Entry.Modifier;
                    break;
                case BrowseField.Creator:
                    yield return ctx.Entry.Creator;
                    break;
                case BrowseField.Note:
                    yield return ctx.Entry.Note;
                    break;
                case BrowseField.Definition:
                    // Language-level field. Inside a language scope this
                    // is one value; entry-scope, multiple.
                    if (ctx.Lang != null) yield return ctx.Lang.Definition;
                    else if (!ctx.Entry.Languages.IsDefaultOrEmpty)
                        foreach (LangItem lang in ctx.Entry.Languages)
                            yield return lang.Definition;
                    break;

                // Term-level residuals.
                default:
                    // Every field not listed above is treated as term-level. Its value comes from
                    // TermFieldValue, which returns null for fields it does not know. Those nulls
                    // are skipped by the callers.
                    foreach (Term t in EnumerateScopedTerms(ctx))
                        yield return TermFieldValue(field, t);
                    break;
            }
        }

        // Terms in scope: inside a language scope the term at TermIndex if
        // it is set and valid, otherwise every term of that language; at
        // entry scope every term of every language.
        private static IEnumerable<Term> EnumerateScopedTerms(Context ctx)
        {
            if (ctx.Lang != null)
            {
                ImmutableArray<Term> terms = ctx.Lang.Terms;
                if (!terms.IsDefaultOrEmpty)
                {
                    // An unset or out-of-range TermIndex widens to every term of the language
                    // instead of yielding nothing. This differs from the term assigner, which
                    // gives NoValue for an index out of range.
                    if (ctx.TermIndex >= 0 && ctx.TermIndex < terms.Length)
                    {
                        yield return terms[ctx.TermIndex];
                    }
                    else
                    {
                        foreach (Term t in terms)
                            yield return t;
                    }
                }
            }
            else if (!ctx.Entry.Languages.IsDefaultOrEmpty)
            {
                foreach (LangItem lang in ctx.Entry.Languages)
                {
                    // Languages with a default or empty term array contribute nothing and are
                    // skipped.
                    if (lang.Terms.IsDefaultOrEmpty) continue;
                    foreach (Term t in lang.Terms)
                        yield return t;
                }
            }
        }

        private static string? TermFieldValue(BrowseField field, Term term)
        {
            switch (field)
            {
                case BrowseField.TermText:           return term.Text;
                case BrowseField.Example:            return term.Example;
                case BrowseField.GrammarGender:      return term.Grammar.Gender;
                case BrowseField.GrammarNumber:      return term.Grammar.Number;
                case BrowseField.GrammarPartOfSpeech: return term.Grammar.PartOfSpeech;
                // A null here is skipped by both FieldIn and TextMatch, so an unknown field never
                // matches.
                default:                             return null;
            }
        }

        // ------------------------------------------------------------------
        // TextMatch — <textMatch> leaf. Extracts the field values with
        // ExtractTextValues and runs TextLikeMatcher per non-empty value.
        // ------------------------------------------------------------------

        private static bool EvalTextMatch(FilterCriterion.TextMatch tm, in Context ctx)
        {
            foreach ((string Col, string Tag) pair in ExtractTextValues(tm.Field, ctx))
            {
                string? col = pair.Col;
                string tag = pair.Tag;
                // Empty strings are skipped as well as nulls, so the matcher never sees an empty
                // value.
                if (col == null || col.Length == 0) continue;
                if (TextLikeMatcher.Matches(
                        tm.Pattern, col, tag, tm.AllowPrefix, tm.AllowSuffix))
                    return true;
            }
            return false;
        }

        // ExtractTextValues yields (field value, language tag) pairs.
        // The tag is the language of the element the value was read from;
        // entry-level fields use the current language, or the entry's
        // first language. Null values are yielded and skipped by the caller.
        private static IEnumerable<(string? Col, string Tag)> ExtractTextValues(
            BrowseField field, Context ctx)
        {
            switch (field)
            {
                case BrowseField.Domain:
                    yield return (ctx.Entry.Domain, ResolveLanguageTag(ctx));
                    break;
                case BrowseField.Subject:
                    yield return (ctx.Entry.Subject, ResolveLanguageTag(ctx));
                    break;
                case BrowseField.ClientId:
                    yield return (ctx.Entry.ClientId, ResolveLanguageTag(ctx));
                    break;
                case BrowseField.ProjectId:
                    yield return (ctx.Entry.ProjectId, ResolveLanguageTag(ctx));
                    break;
                case BrowseField.Modifier:
                    yield return (ctx.Entry.Modifier, ResolveLanguageTag(ctx));
                    break;
                case BrowseField.Creator:
                    yield return (ctx.Entry.Creator, ResolveLanguageTag(ctx));
                    break;
                case BrowseField.Note:
                    yield return (ctx.Entry.Note, ResolveLanguageTag(ctx));
                    break;

                case BrowseField.Definition:
                    if (ctx.Lang != null)
                    {
                        // Language-level values carry their own language's tag rather than the
                        // resolved scope tag.
                        yield return (ctx.Lang.Definition, ctx.Lang.Lang);
                    }
                    else if (!ctx.Entry.Languages.IsDefaultOrEmpty)
                    {
                        foreach (LangItem lang in ctx.Entry.Languages)
                            yield return (lang.Definition, lang.Lang);
                    }
                    break;

                default:
                    // Term-level residuals.
                    if (ctx.Lang != null)
                    {
                        ImmutableArray<Term> terms = ctx.Lang.Terms;
                        if (!terms.IsDefaultOrEmpty)
                        {
                            // Same term selection as EnumerateScopedTerms, but each value is
                            // paired with its language's tag.
                            if (ctx.TermIndex >= 0 && ctx.TermIndex < terms.Length)
                            {
                                yield return (TermFieldValue(field, terms[ctx.TermIndex]),
                                              ctx.Lang.Lang);
                            }
                            else
                            {
                                foreach (Term t in terms)
                                    yield return (TermFieldValue(field, t), ctx.Lang.Lang);
                            }
                        }
                    }
                    else if (!ctx.Entry.Languages.IsDefaultOrEmpty)
                    {
                        foreach (LangItem lang in ctx.Entry.Languages)
                        {
                            if (lang.Terms.IsDefaultOrEmpty) continue;
                            foreach (Term t in lang.Terms)
                                yield return (TermFieldValue(field, t), lang.Lang);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Entry-level fields take the tag of the language in scope. Failing that, they take the
        /// entry's first language. With no languages at all, the tag is string.Empty.
        /// </summary>
        private static string ResolveLanguageTag(Context ctx) =>
            ctx.Lang?.Lang
            ?? (ctx.Entry.Languages.IsDefaultOrEmpty ? string.Empty : ctx.Entry.Languages[0].Lang);
    }
}
