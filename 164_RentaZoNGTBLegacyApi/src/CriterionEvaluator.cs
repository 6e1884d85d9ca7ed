using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi;

/// <summary>
/// Evaluates the legacy filters (<see cref="TBFilter"/> and the custom filter criteria) against a
/// legacy entry, for the checks the V2 browse and lookup queries cannot apply themselves.
/// </summary>
internal static class CriterionEvaluator
{
    public static bool MatchesFilter(TBEntry entry, TBFilter filter)
    {
        if (filter is null) return true;
        // A custom criterion makes the other fields ignored.
        if (filter.CustomCriterion != null) return MatchesCriterion(entry, filter.CustomCriterion);

        if (!InList(filter.Authors, entry.Creator) && !InList(filter.Authors, entry.Modifier)) return false;
        if (!InList(filter.Domain, entry.Domain) || !InList(filter.Subject, entry.Subject)) return false;
        if (!InList(filter.ClientID, entry.ClientID) || !InList(filter.ProjectID, entry.ProjectID)) return false;
        if (entry.LastModified < filter.ModifiedAfter || entry.LastModified > filter.ModifiedBefore) return false;
        if (filter.NeedsModeration && !entry.NeedsModeration) return false;
        if (filter.ForbiddenTerm && !Items(entry).Any(i => i.Terms.Any(t => t.IsForbidden))) return false;

        // The outer array is AND-ed, each inner array OR-ed.
        if (filter.TextCriteria != null)
        {
            foreach (TBTextCriterion[] any in filter.TextCriteria)
            {
                if (any != null && any.Length > 0 && !any.Any(c => MatchesText(entry, c))) return false;
            }
        }

        if (!string.IsNullOrEmpty(filter.NoteFilter))
        {
            // Semicolon-separated words, OR-ed; an asterisk stands for any text.
            string note = entry.Note ?? string.Empty;
            return filter.NoteFilter.Split(';').Select(w => w.Trim()).Where(w => w.Length > 0)
                .Any(w => LikeMatch(note, w.Trim('*'), w.StartsWith("*"), w.EndsWith("*")));
        }
        switch (filter.NoteFilterMode)
        {
            case TBNoteFilterMode.WithNotes:
            case TBNoteFilterMode.OnlyWithGivenNote:
                return !string.IsNullOrEmpty(entry.Note);
            case TBNoteFilterMode.WithoutNotes:
                return string.IsNullOrEmpty(entry.Note);
            default:
                return true;
        }
    }

    public static bool MatchesCriterion(TBEntry entry, TBFilterCriterion<TBFilterContext.Entry> criterion) =>
        Eval(criterion, new Scope(entry, null, null));

    private sealed class Scope
    {
        public readonly TBEntry Entry;
        public readonly TBItem Language;
        public readonly TBTerm Term;

        public Scope(TBEntry entry, TBItem language, TBTerm term)
        {
            Entry = entry;
            Language = language;
            Term = term;
        }
    }

    private static bool Eval<C>(TBFilterCriterion<C> criterion, Scope scope) where C : TBFilterContext, new()
    {
        switch (criterion)
        {
            case null:
                return true;
            case TBFilterAtomicCriterion<C> atomic:
                return EvalAtomic(atomic, scope);
            case TBFilterCompoundCriterion<C> compound:
                return Combine(compound.LogicalConnective, (compound.Operands ?? new List<TBFilterCriterion<C>>()).Select(o => Eval(o, scope)).ToList());
            case TBFilterModeration moderation:
                return scope.Entry.NeedsModeration == moderation.NeedsModeration;
            case TBFilterLanguageQuantifier lq:
                return Quantify(Items(scope.Entry).Select(i => Eval(lq.InnerCriterion, new Scope(scope.Entry, i, null))).ToList(), lq.MultipleValuesPolicy, lq.NoValuePolicy);
            case TBFilterLanguageAssigner la:
            {
                TBItem item = Items(scope.Entry).FirstOrDefault(i => string.Equals(i.Language, la.AssignedLanguage, StringComparison.OrdinalIgnoreCase));
                if (item == null) return la.NoValuePolicy == TBNoValuePolicy.EvaluateTrue;
                return Eval(la.InnerCriterion, new Scope(scope.Entry, item, null));
            }
            case TBFilterTermQuantifier tq:
                return Quantify((scope.Language?.Terms ?? new List<TBTerm>()).Select(t => Eval(tq.InnerCriterion, new Scope(scope.Entry, scope.Language, t))).ToList(), tq.MultipleValuesPolicy, tq.NoValuePolicy);
            case TBFilterTermAssigner ta:
            {
                List<TBTerm> terms = scope.Language?.Terms;
                if (terms == null || ta.AssignedTerm < 0 || ta.AssignedTerm >= terms.Count) return ta.NoValuePolicy == TBNoValuePolicy.EvaluateTrue;
                return Eval(ta.InnerCriterion, new Scope(scope.Entry, scope.Language, terms[ta.AssignedTerm]));
            }
            default:
                throw new NotSupportedException("Unknown filter criterion: " + criterion.GetType().Name);
        }
    }

    private static bool EvalAtomic<C>(TBFilterAtomicCriterion<C> atomic, Scope scope) where C : TBFilterContext, new()
    {
        List<object> values = Values(atomic.Subject, TBFilterContext.AsMetaScope<C>(), scope);
        return Quantify(values.Select(v => Test(atomic.Condition, v)).ToList(), atomic.MultipleValuesPolicy, atomic.NoValuePolicy);
    }

    private static bool Quantify(List<bool> results, TBMultipleValuesPolicy multiple, TBNoValuePolicy none)
    {
        if (results.Count == 0) return none == TBNoValuePolicy.EvaluateTrue;
        return multiple == TBMultipleValuesPolicy.UniversalQuantifier ? results.All(r => r) : results.Any(r => r);
    }

    private static bool Combine(TBLogicalOperator op, List<bool> r)
    {
        switch (op)
        {
            case TBLogicalOperator.And: return r.All(x => x);
            case TBLogicalOperator.Nand: return !r.All(x => x);
            case TBLogicalOperator.Or: return r.Any(x => x);
            case TBLogicalOperator.Nor: return !r.Any(x => x);
            case TBLogicalOperator.Xor: return r.Count(x => x) % 2 == 1;
            case TBLogicalOperator.Equ: return r.All(x => x) || !r.Any(x => x);
            default: throw new NotSupportedException("Unknown logical operator: " + op);
        }
    }

    // The subject's values in the current scope: a field, a built-in meta or the custom metas of that name.
    private static List<object> Values<C>(TBFilterSubject<C> subject, TBMetaScope level, Scope s) where C : TBFilterContext, new()
    {
        var values = new List<object>();
        string name = subject is TBFilterFieldSubject<C> field ? field.FieldName : (subject as TBFilterMetaSubject<C>)?.MetaName;
        if (name == null) return values;
        object builtIn = BuiltIn(name, level, s, out bool known);
        if (known)
        {
            if (builtIn != null && !(builtIn is string str && str.Length == 0)) values.Add(builtIn);
            return values;
        }
        TBMetaData metas = level == TBMetaScope.Entry ? s.Entry?.CustomMetas : level == TBMetaScope.Language ? s.Language?.CustomMetas : s.Term?.CustomMetas;
        foreach (TBMetaInfo meta in metas?.MetaInfos ?? new List<TBMetaInfo>())
        {
            if (string.Equals(meta.Name, name, StringComparison.OrdinalIgnoreCase) && meta.Value?.ValueAsObject != null)
                values.Add(meta.Value.ValueAsObject);
        }
        return values;
    }

    private static object BuiltIn(string name, TBMetaScope level, Scope s, out bool known)
    {
        known = true;
        switch (level)
        {
            case TBMetaScope.Entry:
                switch (name)
                {
                    case "Creator": return s.Entry.Creator;
                    case "CreateTime": return s.Entry.Created;
                    case "Modifier": return s.Entry.Modifier;
                    case "LastModified": return s.Entry.LastModified;
                    case "Domain": return s.Entry.Domain;
                    case "Subject": return s.Entry.Subject;
                    case "Client": return s.Entry.ClientID;
                    case "Project": return s.Entry.ProjectID;
                    case "Note": return s.Entry.Note;
                    case "ImageCaption": return s.Entry.ImageCaption;
                }
                break;
            case TBMetaScope.Language:
                if (name == "Definition") return s.Language?.Definition;
                break;
            case TBMetaScope.Term:
                switch (name)
                {
                    case "Text": return s.Term?.Text;
                    case "CaseSense": return s.Term?.CaseSense;
                    case "Example": return s.Term?.Example;
                    case "GrammarGender": return s.Term?.GrammarGender;
                    case "GrammarNumber": return s.Term?.GrammarNumber;
                    case "GrammarPartOfSpeech": return s.Term?.GrammarPartOfSpeech;
                    case "Forbidden": return s.Term?.IsForbidden;
                    case "PartialTreshold": return s.Term?.PartialMatch;
                    case "PrefixBoundaries": return s.Term?.PrefixBoundaries;
                }
                break;
        }
        known = false;
        return null;
    }

    private static bool Test(TBFilterCondition condition, object value)
    {
        switch (condition)
        {
            case TBFilterConstantCondition constant:
                return constant.Result;
            case TBFilterSimpleCondition simple:
            {
                int? c = Compare(value, simple.Value?.ValueAsObject);
                switch (simple.RelationalOperator)
                {
                    case TBRelationalOperator.Equals: return c == 0;
                    case TBRelationalOperator.NotEquals: return c != 0;
                    case TBRelationalOperator.LessThan: return c < 0;
                    case TBRelationalOperator.LessThanEquals: return c <= 0;
                    case TBRelationalOperator.GreaterThan: return c > 0;
                    case TBRelationalOperator.GreaterThanEquals: return c >= 0;
                    default: return false;
                }
            }
            case TBFilterBetweenCondition between:
                return Compare(value, between.LowerTreshold?.ValueAsObject) >= 0 && Compare(value, between.UpperTreshold?.ValueAsObject) <= 0;
            case TBFilterAnyOfCondition anyOf:
                return (anyOf.Values ?? new List<TBPolymorphicValue>()).Any(v => Compare(value, v?.ValueAsObject) == 0);
            case TBFilterLikeCondition like:
                return LikeMatch(Convert.ToString(value) ?? string.Empty, like.Pattern ?? string.Empty, like.AllowPrefixMatching, like.AllowSuffixMatching);
            default:
                throw new NotSupportedException("Unknown filter condition: " + condition?.GetType().Name);
        }
    }

    // Null when the two cannot be ordered. Text compares without case; vectors compare element-wise for equality only.
    private static int? Compare(object a, object b)
    {
        if (a == null || b == null) return a == b ? 0 : (int?)null;
        if (a is string sa) return string.Compare(sa, Convert.ToString(b), StringComparison.OrdinalIgnoreCase);
        if (a is int[] va) return b is int[] vb && va.SequenceEqual(vb) ? 0 : (int?)null;
        if (a is IComparable ca && a.GetType() == b.GetType()) return ca.CompareTo(b);
        if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
        return a.Equals(b) ? 0 : (int?)null;
    }

    private static bool IsNumber(object o) => o is int || o is long || o is double || o is float || o is decimal;

    // The value matches the pattern exactly, or, when allowed, with more text before it (prefix) or after it (suffix).
    private static bool LikeMatch(string value, string pattern, bool allowPrefix, bool allowSuffix)
    {
        StringComparison cmp = StringComparison.OrdinalIgnoreCase;
        if (allowPrefix && allowSuffix) return value.IndexOf(pattern, cmp) >= 0;
        if (allowPrefix) return value.EndsWith(pattern, cmp);
        if (allowSuffix) return value.StartsWith(pattern, cmp);
        return string.Equals(value, pattern, cmp);
    }

    private static bool MatchesText(TBEntry entry, TBTextCriterion criterion)
    {
        string text = criterion.Text ?? string.Empty;
        return Items(entry)
            .Where(i => string.IsNullOrEmpty(criterion.Language) || string.Equals(i.Language, criterion.Language, StringComparison.OrdinalIgnoreCase))
            .Any(i => i.Terms.Any(t => criterion.ExactMatch
                ? string.Equals(t.Text, text, StringComparison.OrdinalIgnoreCase)
                : (t.Text ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
    }

    private static bool InList(string[] allowed, string value) =>
        allowed == null || allowed.Length == 0 || allowed.Any(a => string.Equals(a, value ?? string.Empty, StringComparison.OrdinalIgnoreCase));

    private static IEnumerable<TBItem> Items(TBEntry entry)
    {
        if (entry?.Languages == null) yield break;
        foreach (TBItem item in entry.Languages) yield return item;
    }
}
