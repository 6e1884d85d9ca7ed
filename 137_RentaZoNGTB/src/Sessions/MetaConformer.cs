/*
 * Brings custom metadata into line with a set of definitions grouped by scope, either across an
 * entry, its languages and their terms, or for a global list on its own. Each scope's definitions
 * are keyed by name. Existing value-set metas with a matching definition have their index
 * range-checked, and required definitions with no value of that name are appended as defaults
 * parsed from the definition's default text. Metas with no definition pass through untouched.
 * Conform hands back the original entry when every scope's list comes back as the same array.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Sessions;

internal static class MetaConformer
{
    public static Entry Conform(Entry entry, IReadOnlyList<MetaDefinition> defs)
    {
        // With no definitions at all, nothing is validated or backfilled.
        if (defs is null || defs.Count == 0) return entry;

        var entryDefs = ByScope(defs, MetaScope.Entry);
        var langDefs = ByScope(defs, MetaScope.Language);
        var termDefs = ByScope(defs, MetaScope.Term);

        ImmutableArray<MetaValue> customMetas = ConformScope(entry.CustomMetas, entryDefs);
        // ImmutableArray equality compares the underlying array reference. So this is true only
        // when ConformScope built a new list, or replaced a default array with Empty.
        bool changed = !customMetas.Equals(entry.CustomMetas);

        ImmutableArray<LangItem> languages = entry.Languages;
        // Languages are rebuilt only when language or term definitions exist; otherwise the
        // original array is kept.
        if (!entry.Languages.IsDefaultOrEmpty
            && (langDefs.Count > 0 || termDefs.Count > 0))
        {
            var builder = ImmutableArray.CreateBuilder<LangItem>(entry.Languages.Length);
            foreach (LangItem li in entry.Languages)
            {
                ImmutableArray<Term> terms = li.Terms;

                if (!li.Terms.IsDefaultOrEmpty && termDefs.Count > 0)
                {
                    var tBuilder = ImmutableArray.CreateBuilder<Term>(li.Terms.Length);
                    foreach (Term term in li.Terms)
                    {
                        ImmutableArray<MetaValue> tm = ConformScope(term.CustomMetas, termDefs);
                        if (!tm.Equals(term.CustomMetas)) changed = true;
                        // Every term is copied even when its metas are unchanged, but only a new
                        // meta array marks the entry as changed.
                        tBuilder.Add(term with { CustomMetas = tm });
                    }
                    terms = tBuilder.ToImmutable();
                }

                ImmutableArray<MetaValue> lm = ConformScope(li.CustomMetas, langDefs);
                if (!lm.Equals(li.CustomMetas)) changed = true;
                builder.Add(li with { CustomMetas = lm, Terms = terms });
            }
            languages = builder.ToImmutable();
        }

        // When nothing changed, the rebuilt language items are discarded and the caller gets the
        // same instance back.
        return changed ? entry with { CustomMetas = customMetas, Languages = languages } : entry;
    }

    /// <summary>Conforms a global-scope meta list only. Backfills missing required global metas
    /// with their schema default.</summary>
    public static ImmutableArray<MetaValue> ConformGlobal(
        IReadOnlyList<MetaValue>? metas, IReadOnlyList<MetaDefinition>? defs)
    {
        // A null list becomes empty and null definitions mean none, in which case the copied list
        // is returned as is.
        return ConformScope(metas is null ? ImmutableArray<MetaValue>.Empty : ImmutableArray.CreateRange(metas),
            ByScope(defs ?? Array.Empty<MetaDefinition>(), MetaScope.Global));
    }

    private static Dictionary<string, MetaDefinition> ByScope(IReadOnlyList<MetaDefinition> defs, MetaScope scope)
    {
        var dict = new Dictionary<string, MetaDefinition>(StringComparer.Ordinal);
        // Names are case-sensitive, and a later definition with the same name replaces an earlier
        // one.
        foreach (MetaDefinition d in defs) if (d.Scope == scope) dict[d.Name] = d;
        return dict;
    }

    private static ImmutableArray<MetaValue> ConformScope(ImmutableArray<MetaValue> metas, Dictionary<string, MetaDefinition> scopeDefs)
    {
        // Without definitions for this scope there is nothing to validate or add; a default array
        // is normalised to Empty.
        if (scopeDefs.Count == 0)
            return metas.IsDefault ? ImmutableArray<MetaValue>.Empty : metas;

        var present = new HashSet<string>(StringComparer.Ordinal);
        if (!metas.IsDefaultOrEmpty)
        {
            foreach (MetaValue m in metas)
            {
                present.Add(m.Name);
                // A name appearing twice counts once for presence, but each occurrence is
                // validated.
                if (scopeDefs.TryGetValue(m.Name, out MetaDefinition d)) ValidateValueSetRange(m, d);
            }
        }

        List<MetaValue>? missing = null;
        foreach (KeyValuePair<string, MetaDefinition> kv in scopeDefs)
        {
            MetaDefinition d = kv.Value;
            // Optional definitions are never backfilled, and presence is judged by name alone, not
            // by the value's kind.
            if (!d.Required || present.Contains(d.Name)) continue;
            (missing ??= new List<MetaValue>()).Add(InstantiateDefault(d));
        }
        if (missing is null)
            return metas.IsDefault ? ImmutableArray<MetaValue>.Empty : metas;

        // Defaults go after the existing metas, in dictionary enumeration order.
        List<MetaValue> list = metas.IsDefaultOrEmpty ? new List<MetaValue>() : metas.ToList();
        list.AddRange(missing);
        return list.ToImmutableArray();
    }

    private static void ValidateValueSetRange(MetaValue m, MetaDefinition def)
    {
        // Only checked when both the definition and the value are value-set; a value of another
        // kind under a value-set definition passes.
        if (def.Kind == MetaKind.ValueSet && m is MetaValue.ValueSet vs)
        {
            int count = def.AllowedValues.IsDefaultOrEmpty ? 0 : def.AllowedValues.Length;
            // With three allowed values, indices 0 to 2 pass and 3 throws; with no allowed values
            // every index throws.
            if (vs.SelectedIndex < 0 || vs.SelectedIndex >= count)
                throw new ArgumentException($"Value-set index {vs.SelectedIndex} is out of range for meta '{def.Name}' ({count} allowed values).");
        }
    }

    private static MetaValue InstantiateDefault(MetaDefinition def)
    {
        // A null default is read as empty text, so the numeric kinds fall back to zero.
        string raw = def.DefaultValue ?? string.Empty;
        switch (def.Kind)
        {
            case MetaKind.Integer:
                return new MetaValue.Integer(def.Name, long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out long i) ? i : 0L);
            case MetaKind.Float:
                return new MetaValue.Real(def.Name, double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out double r) ? r : 0d);
            case MetaKind.Bool:
                return new MetaValue.Bool(def.Name, ParseBool(raw));
            case MetaKind.DateTime:
                // RoundtripKind keeps the kind given by a trailing Z or offset; unparsable text
                // yields DateTime.MinValue.
                return new MetaValue.DateTimeUtc(def.Name, DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime dt) ? dt : DateTime.MinValue);
            case MetaKind.IntegerVector:
                return new MetaValue.IntVector(def.Name, ParseIntVector(raw));
            case MetaKind.ValueSet:
            {
                int allowed = def.AllowedValues.IsDefaultOrEmpty ? 0 : def.AllowedValues.Length;
                // The default is first read as an index, then looked up among the allowed values.
                // For example, with allowed values low and high, a default of high gives 1.
                int idx = int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed)
                    ? parsed
                    : (def.AllowedValues.IsDefaultOrEmpty ? -1 : def.AllowedValues.IndexOf(raw));
                // Out-of-range or unmatched defaults become index 0. This happens even when there
                // are no allowed values, so a default of 5 with two allowed values gives 0.
                if (idx < 0 || idx >= allowed) idx = 0;
                return new MetaValue.ValueSet(def.Name, idx);
            }
            default:
                // Text and any kind not listed above become a text meta holding the raw default.
                return new MetaValue.Text(def.Name, raw);
        }
    }

    private static bool ParseBool(string s)
    {
        string t = (s ?? string.Empty).Trim().ToLowerInvariant();
        // After trimming, case is ignored, so "YES " gives true; anything else, including "on" or
        // empty text, gives false.
        return t == "true" || t == "1" || t == "yes" || t == "y";
    }

    private static ImmutableArray<int> ParseIntVector(string s)
    {
        if (string.IsNullOrEmpty(s)) return ImmutableArray<int>.Empty;
        var b = ImmutableArray.CreateBuilder<int>();
        // Semicolons and commas both separate items, and non-numeric parts are dropped, so "1;
        // 2,,x,3" gives 1, 2, 3.
        foreach (string part in s.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                b.Add(v);
        return b.ToImmutable();
    }
}
