/*
 * Merges two independently edited versions of an Entry against their common ancestor, working down
 * from entry-level values through languages (matched by code) and terms (matched by UniqueId) to
 * custom metadata, with Field3 deciding each single value. Before and after the structural merge,
 * OffsetSomeUniqueIds gives fresh ids to items whose ids lie below the server's NextUniqueId but
 * are absent from a reference set. The fresh ids come from one counter that starts at the larger
 * of that NextUniqueId and one past the copy's highest id. A shared ref flag records whether any
 * value was changed differently on both sides. The result holds the merged entry, with
 * NextUniqueId advanced past every id handed out.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace RentaZo.NGTB.Model;

internal static class EntryThreeWayMerge {
    /// <summary>
    /// Pairs the merged entry with whether any value, language or term was changed incompatibly on
    /// both sides; in every such case the copy's version is the one kept.
    /// </summary>
    public readonly struct Result {
        public Entry Merged { get; }
        public bool HadConflict { get; }
        public Result(Entry merged, bool hadConflict) {
            Merged = merged;
            HadConflict = hadConflict;
        }
    }

    /// <summary>
    /// The server's NextUniqueId is the threshold for renumbering: ids at or above it are never
    /// changed, and ids below it are changed only when the set passed in does not contain them.
    /// </summary>
    public static Result Merge(Entry ancestor, Entry server, Entry copy) {
        var origin = server.NextUniqueId;
        var nextId = origin;

        // Starting at the copy's next free id as well keeps fresh ids off any id the copy already
        // uses at or above origin. Example: server NextUniqueId 10 and copy ids up to 12 give
        // nextId 13.
        var copyMin = FindNextFreeUniqueId(copy);
        if (copyMin > nextId) nextId = copyMin;

        // Copy ids below origin that the ancestor lacks were added on the copy's side and can
        // coincide with ids the server assigned on its own, so each gets a fresh id; in the
        // example a copy term with id 7 becomes 13 and nextId moves to 14.
        copy = OffsetSomeUniqueIds(GatherIds(ancestor), copy, origin, ref nextId);

        var hadConflict = false;
        // Renumbering has to come first because terms are matched across sides by UniqueId; entry
        // fields not named in MergeEntry's with-expression are taken from the ancestor.
        var merged = MergeEntry(ancestor, server, copy, ref hadConflict);
        // Ids below origin that the server does not hold, such as an ancestor item the server
        // removed but that survived through the copy, also get fresh ids from the same counter.
        merged = OffsetSomeUniqueIds(GatherIds(server), merged, origin, ref nextId);
        // Storing the counter makes ids assigned later start after every id handed out here.
        merged = merged with { NextUniqueId = nextId };

        return new Result(merged, hadConflict);
    }

    /// <summary>
    /// Folds each edit into an accumulator that starts as canonical, always with canonical as the
    /// ancestor, so every edit is judged against the same base and later edits win conflicts;
    /// conflict flags are dropped, and an empty list returns canonical unchanged.
    /// </summary>
    public static Entry MergeConcurrentEdits(Entry canonical, IReadOnlyList<Entry> edits) {
        var acc = canonical;
        foreach (var edit in edits)
            acc = Merge(canonical, acc, edit).Merged;
        return acc;
    }

    // ---- Entry-level scalar merge ----

    private static Entry MergeEntry(Entry o, Entry s, Entry m, ref bool conflict) =>
        o with {
            Domain = Field3(o.Domain, s.Domain, m.Domain, StrEq, ref conflict),
            Subject = Field3(o.Subject, s.Subject, m.Subject, StrEq, ref conflict),
            ClientId = Field3(o.ClientId, s.ClientId, m.ClientId, StrEq, ref conflict),
            ProjectId = Field3(o.ProjectId, s.ProjectId, m.ProjectId, StrEq, ref conflict),
            Note = Field3(o.Note, s.Note, m.Note, StrEq, ref conflict),
            ImageCaption = Field3(o.ImageCaption, s.ImageCaption, m.ImageCaption, StrEq, ref conflict),
            Image = Field3(o.Image, s.Image, m.Image, NullableEq, ref conflict),
            CustomMetas = MergeMetas(o.CustomMetas, s.CustomMetas, m.CustomMetas, ref conflict),
            Languages = MergeLangs(o.Languages, s.Languages, m.Languages, ref conflict),
        };

    // ---- Lang-level ----

    private static ImmutableArray<LangItem> MergeLangs(
        ImmutableArray<LangItem> o, ImmutableArray<LangItem> s, ImmutableArray<LangItem> m,
        ref bool conflict)
    {
        // Languages are matched by code, ignoring case, and emitted in OrderedCodes order,
        // ancestor first.
        var builder = ImmutableArray.CreateBuilder<LangItem>();
        foreach (var code in OrderedCodes(o, s, m)) {
            var a = FindLang(o, code);
            var b = FindLang(s, code);
            var c = FindLang(m, code);

            // For a language the ancestor had: it is dropped if both sides removed it; if only the
            // server removed it, the copy's version survives with a conflict flag when its
            // definition, metadata or terms differ from the ancestor, and is dropped otherwise.
            if (a is not null) {
                var bGone = b is null;
                var cGone = c is null;
                if (bGone && cGone) continue;
                if (bGone) {
                    if (!LangContentEquals(a, c)) {
                        builder.Add(c!);
                        conflict = true;
                    }
                    continue;
                }
                // If only the copy removed it, it is dropped without a conflict flag, even when
                // the server edited it.
                if (cGone)
                    continue;

                builder.Add(MergeLang(a, b!, c!, ref conflict));
                continue;
            }
            // Both sides added the same code: merging against an empty base means values both
            // sides set alike are kept, a value set on one side only wins, and differing values
            // conflict with the copy's winning; LangItem fields outside the with-expression, such
            // as UniqueId, come from the server's item.
            if (b is not null && c is not null) {
                var empty = b with { Terms = ImmutableArray<Term>.Empty, CustomMetas = ImmutableArray<MetaValue>.Empty, Definition = string.Empty };
                builder.Add(MergeLang(empty, b, c, ref conflict));
                continue;
            }
            // Present on one side only, so that side's addition is kept.
            builder.Add(b ?? c!);
        }
        return builder.ToImmutable();
    }

    /// <summary>
    /// Fields outside the with-expression, such as Lang and UniqueId, come from the base item o, so
    /// the caller decides them.
    /// </summary>
    private static LangItem MergeLang(LangItem o, LangItem s, LangItem m, ref bool conflict) =>
        o with {
            Definition = Field3(o.Definition, s.Definition, m.Definition, StrEq, ref conflict),
            CustomMetas = MergeMetas(o.CustomMetas, s.CustomMetas, m.CustomMetas, ref conflict),
            Terms = MergeTerms(o.Terms, s.Terms, m.Terms, ref conflict),
        };

    // ---- Term-level ----

    private static ImmutableArray<Term> MergeTerms(
        ImmutableArray<Term> o, ImmutableArray<Term> s, ImmutableArray<Term> m,
        ref bool conflict)
    {
        var builder = ImmutableArray.CreateBuilder<Term>();
        // Ancestor ids come first in ancestor order, then ids new on either side in ascending
        // order.
        foreach (var uid in OrderedUids(o, s, m)) {
            // Unassigned ids cannot be matched across sides, so every such term is carried over.
            if (uid == uint.MaxValue) {
                // OrderedUids yields uint.MaxValue at most once, so this runs at most once per
                // list; all unassigned server terms are kept, and an unassigned copy term is kept
                // only when no unassigned ancestor term has the same content.
                AddUnassignedTerms(builder, o, s, m);
                continue;
            }
            var t = FindTerm(o, uid);
            var u = FindTerm(s, uid);
            var v = FindTerm(m, uid);

            // Same deletion rules as for languages: removal on both sides drops the term, a server
            // removal keeps a changed copy term with a conflict flag, and a copy removal drops it
            // without a flag.
            if (t is not null) {
                var uGone = u is null;
                var vGone = v is null;
                if (uGone && vGone) continue;
                if (uGone) {
                    if (!TermContentEquals(t, v!)) {
                        builder.Add(v!);
                        conflict = true;
                    }
                    continue;
                }
                if (vGone)
                    continue;

                builder.Add(MergeTerm(t, u!, v!, ref conflict));
                continue;
            }
            // The same new id on both sides keeps only the copy's term and raises no conflict.
            if (u is not null && v is not null) {
                builder.Add(v);
                continue;
            }
            builder.Add(u ?? v!);
        }
        return builder.ToImmutable();
    }

    /// <summary>
    /// UniqueId and any other field outside the with-expression stay as in the ancestor term.
    /// </summary>
    private static Term MergeTerm(Term o, Term s, Term m, ref bool conflict) =>
        o with {
            Text = Field3(o.Text, s.Text, m.Text, StrEq, ref conflict),
            Forbidden = Field3(o.Forbidden, s.Forbidden, m.Forbidden, BoolEq, ref conflict),
            CaseSense = Field3(o.CaseSense, s.CaseSense, m.CaseSense, EnumEq<CaseSensitivity>, ref conflict),
            PartialMatch = Field3(o.PartialMatch, s.PartialMatch, m.PartialMatch, EnumEq<PartialMatch>, ref conflict),
            Example = Field3(o.Example, s.Example, m.Example, StrEq, ref conflict),
            Grammar = MergeGrammar(o.Grammar, s.Grammar, m.Grammar, ref conflict),
            PrefixBoundaries = Field3(o.PrefixBoundaries, s.PrefixBoundaries, m.PrefixBoundaries, IntVecEq, ref conflict),
            CustomMetas = MergeMetas(o.CustomMetas, s.CustomMetas, m.CustomMetas, ref conflict),
        };

    /// <summary>
    /// Grammar is merged part by part, so a gender change on one side and a number change on the
    /// other both survive.
    /// </summary>
    private static Grammar MergeGrammar(Grammar o, Grammar s, Grammar m, ref bool conflict) =>
        new(
            Field3(o.Gender, s.Gender, m.Gender, StrEq, ref conflict),
            Field3(o.Number, s.Number, m.Number, StrEq, ref conflict),
            Field3(o.PartOfSpeech, s.PartOfSpeech, m.PartOfSpeech, StrEq, ref conflict)
        );

    /// <summary>
    /// Metadata is grouped by Name, in order of first appearance across ancestor, server and copy.
    /// </summary>
    private static ImmutableArray<MetaValue> MergeMetas(
        ImmutableArray<MetaValue> o, ImmutableArray<MetaValue> s, ImmutableArray<MetaValue> m,
        ref bool conflict)
    {
        var lo = ToList(o);
        var ls = ToList(s);
        var lm = ToList(m);
        var result = new List<MetaValue>();
        var names = lo.Concat(ls).Concat(lm).Select(v => v.Name).Distinct().ToList();
        foreach (var name in names) {
            var ov = lo.Where(v => v.Name == name).ToList();
            var sv = ls.Where(v => v.Name == name).ToList();
            var mv = lm.Where(v => v.Name == name).ToList();

            // When no side repeats the name, the values merge as one field, with null meaning
            // absent. Example: o=A, s=null, m=A returns null, so the value is deleted; o=null,
            // s=X, m=Y with X≠Y flags a conflict and keeps Y.
            if (ov.Count <= 1 && sv.Count <= 1 && mv.Count <= 1) {
                var merged = Field3(ov.FirstOrDefault(), sv.FirstOrDefault(), mv.FirstOrDefault(), MetaEq, ref conflict);
                if (merged is not null)
                    result.Add(merged);
                continue;
            }

            // Repeated names are treated as sets: an ancestor value survives only if both sides
            // still have it, and a value new on either side is added once; this path never sets
            // the conflict flag.
            foreach (var x in ov) {
                if (ContainsMeta(sv, x) && ContainsMeta(mv, x))
                    result.Add(x);
            }
            foreach (var x in sv.Concat(mv)) {
                if (!ContainsMeta(ov, x) && !ContainsMeta(result, x))
                    result.Add(x);
            }
        }
        return result.ToImmutableArray();
    }

    // ---- Field3 ----

    private static T Field3<T>(T o, T s, T m, Func<T, T, bool> eq, ref bool conflict) {
        // Example: o=1, s=1, m=2 returns 2; o=1, s=2, m=1 returns 2; o=1, s=2, m=2 returns 2; o=1,
        // s=2, m=3 flags a conflict and returns the copy's 3.
        if (eq(s, o)) return m;
        if (eq(m, o)) return s;
        if (eq(s, m)) return s;
        conflict = true;
        return m;
    }

    /// <summary>
    /// Returns one past the highest assigned id among languages and their terms, or 0 when none is
    /// assigned; language and term ids share one number space.
    /// </summary>
    private static uint FindNextFreeUniqueId(Entry entry) {
        var next = 0u;
        foreach (var l in entry.Languages) {
            AdvanceNext(l.UniqueId, ref next);
            foreach (var t in l.Terms)
                AdvanceNext(t.UniqueId, ref next);
        }
        return next;
    }

    private static void AdvanceNext(uint id, ref uint next) {
        // Skipping uint.MaxValue, the unassigned marker, also means id + 1 cannot overflow.
        if (id != uint.MaxValue && id >= next)
            next = id + 1;
    }

    /// <summary>
    /// Collects every assigned language and term id, leaving out the uint.MaxValue marker.
    /// </summary>
    private static ImmutableHashSet<uint> GatherIds(Entry entry) {
        var ids = ImmutableHashSet.CreateBuilder<uint>();
        foreach (var l in entry.Languages) {
            if (l.UniqueId != uint.MaxValue)
                ids.Add(l.UniqueId);
            foreach (var t in l.Terms) {
                if (t.UniqueId != uint.MaxValue)
                    ids.Add(t.UniqueId);
            }
        }
        return ids.ToImmutable();
    }

    /// <summary>
    /// Renumbers languages and terms in entry order, each fresh id taken from nextId and the
    /// counter advanced past it; a language is rebuilt only when its own id or one of its terms
    /// changed, otherwise the existing item is reused.
    /// </summary>
    private static Entry OffsetSomeUniqueIds(
        ImmutableHashSet<uint> keepIds, Entry entry,
        uint thresholdId, ref uint nextId)
    {
        var langBuilder = ImmutableArray.CreateBuilder<LangItem>(entry.Languages.Length);
        foreach (var l in entry.Languages) {
            var newLId = l.UniqueId;
            var langChanged = false;
            if (NeedsOffset(newLId, keepIds, thresholdId)) {
                newLId = nextId++;
                langChanged = true;
            }

            var termBuilder = ImmutableArray.CreateBuilder<Term>(l.Terms.Length);
            var termsChanged = false;
            foreach (var t in l.Terms) {
                if (NeedsOffset(t.UniqueId, keepIds, thresholdId)) {
                    termBuilder.Add(t with { UniqueId = nextId++ });
                    termsChanged = true;
                } else {
                    termBuilder.Add(t);
                }
            }

            if (langChanged || termsChanged)
                langBuilder.Add(l with { UniqueId = newLId, Terms = termBuilder.ToImmutable() });
            else
                langBuilder.Add(l);
        }
        return entry with { Languages = langBuilder.ToImmutable() };
    }

    /// <summary>
    /// Only assigned ids below the threshold that are missing from keepIds are renumbered.
    /// </summary>
    private static bool NeedsOffset(uint id, ImmutableHashSet<uint> keepIds, uint thresholdId) =>
        id != uint.MaxValue && id < thresholdId && !keepIds.Contains(id);

    // ---- Equality ----

    private static bool StrEq(string? a, string? b) => string.Equals(a ?? "", b ?? "", StringComparison.Ordinal);
    private static bool BoolEq(bool a, bool b) => a == b;
    private static bool EnumEq<T>(T a, T b) where T : struct, Enum => EqualityComparer<T>.Default.Equals(a, b);
    /// <summary>
    /// Nullable.Equals treats two nulls as equal and a null as unequal to any value.
    /// </summary>
    private static bool NullableEq(SatelliteRef? a, SatelliteRef? b) => Nullable.Equals(a, b);
    private static bool IntVecEq(ImmutableArray<int> a, ImmutableArray<int> b) {
        // A default array counts as empty, so it compares equal to an empty one.
        if (a.IsDefault) a = ImmutableArray<int>.Empty;
        if (b.IsDefault) b = ImmutableArray<int>.Empty;
        return a.AsSpan().SequenceEqual(b.AsSpan());
    }
    private static bool MetaEq(MetaValue? a, MetaValue? b) {
        if (a is null && b is null) return true;
        if (a is null || b is null) return false;
        return a.Equals(b);
    }

    /// <summary>
    /// Default and empty arrays both become a new empty list.
    /// </summary>
    private static List<MetaValue> ToList(ImmutableArray<MetaValue> metas) =>
        metas.IsDefaultOrEmpty ? [] : metas.ToList();

    private static bool ContainsMeta(IEnumerable<MetaValue> set, MetaValue v) => set.Any(x => x.Equals(v));

    /// <summary>
    /// Matches the code ignoring case and returns the first hit.
    /// </summary>
    private static LangItem? FindLang(ImmutableArray<LangItem> langs, string code) {
        if (langs.IsDefaultOrEmpty) return null;
        foreach (var l in langs)
            if (string.Equals(l.Lang, code, StringComparison.OrdinalIgnoreCase))
                return l;
        return null;
    }

    private static void AddUnassignedTerms(
        ImmutableArray<Term>.Builder builder,
        ImmutableArray<Term> o, ImmutableArray<Term> s, ImmutableArray<Term> m)
    {
        // Only unassigned ancestor terms are collected, for the content check on copy terms.
        var ancestor = o.IsDefaultOrEmpty ? new List<Term>() : o.Where(t => t.UniqueId == uint.MaxValue).ToList();
        if (!s.IsDefaultOrEmpty)
            foreach (var t in s)
                if (t.UniqueId == uint.MaxValue) builder.Add(t);
        if (!m.IsDefaultOrEmpty)
            foreach (var t in m)
                if (t.UniqueId == uint.MaxValue && !ancestor.Any(x => TermContentEquals(x, t))) builder.Add(t);
    }

    private static Term? FindTerm(ImmutableArray<Term> terms, uint uid) {
        if (terms.IsDefaultOrEmpty) return null;
        foreach (var t in terms)
            if (t.UniqueId == uid) return t;
        return null;
    }

    /// <summary>
    /// Yields each code once, ignoring case, in first-seen order across ancestor, server and copy;
    /// the spelling yielded is the first one met.
    /// </summary>
    private static IEnumerable<string> OrderedCodes(
        ImmutableArray<LangItem> o, ImmutableArray<LangItem> s, ImmutableArray<LangItem> m)
    {
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var src in new[] { o, s, m }) {
            if (src.IsDefaultOrEmpty) continue;
            foreach (var l in src) {
                if (seen.Add(l.Lang))
                    yield return l.Lang;
            }
        }
    }

    /// <summary>
    /// Ids missing from the ancestor go through a SortedSet, so they come out once each in
    /// ascending order after the ancestor's ids.
    /// </summary>
    private static IEnumerable<uint> OrderedUids(
        ImmutableArray<Term> o, ImmutableArray<Term> s, ImmutableArray<Term> m)
    {
        var seen = new HashSet<uint>();
        var ordered = new List<uint>();
        if (!o.IsDefaultOrEmpty)
            foreach (var t in o) if (seen.Add(t.UniqueId)) ordered.Add(t.UniqueId);
        var rest = new SortedSet<uint>();
        foreach (var src in new[] { s, m }) {
            if (src.IsDefaultOrEmpty) continue;
            foreach (var t in src)
                if (!seen.Contains(t.UniqueId)) rest.Add(t.UniqueId);
        }
        foreach (var u in ordered) yield return u;
        foreach (var u in rest) yield return u;
    }

    // ---- Content equality ----

    private static bool LangContentEquals(LangItem a, LangItem b) {
        // Compares definition, metadata as multisets and terms matched by id; the language code
        // and UniqueId are not compared.
        if (!StrEq(a.Definition, b.Definition)) return false;
        if (!MetasContentEqual(a.CustomMetas, b.CustomMetas))
            return false;
        return TermsContentEqual(a.Terms, b.Terms);
    }

    /// <summary>
    /// Each list's term ids must be distinct, since ToDictionary throws on a repeated key; two
    /// lists match only with the same id set and equal content per id.
    /// </summary>
    private static bool TermsContentEqual(ImmutableArray<Term> a, ImmutableArray<Term> b) {
        var ua = (a.IsDefaultOrEmpty ? Enumerable.Empty<Term>() : a).ToDictionary(t => t.UniqueId);
        var ub = (b.IsDefaultOrEmpty ? Enumerable.Empty<Term>() : b).ToDictionary(t => t.UniqueId);
        if (ua.Count != ub.Count) return false;
        foreach (var kv in ua) {
            if (!ub.TryGetValue(kv.Key, out var other)) return false;
            if (!TermContentEquals(kv.Value, other)) return false;
        }
        return true;
    }

    /// <summary>
    /// UniqueId is left out, so terms with different ids but identical content compare equal.
    /// </summary>
    private static bool TermContentEquals(Term a, Term b) =>
        StrEq(a.Text, b.Text)
        && a.Forbidden == b.Forbidden
        && EnumEq(a.CaseSense, b.CaseSense)
        && EnumEq(a.PartialMatch, b.PartialMatch)
        && StrEq(a.Example, b.Example)
        && a.Grammar == b.Grammar
        && IntVecEq(a.PrefixBoundaries, b.PrefixBoundaries)
        && MetasContentEqual(a.CustomMetas, b.CustomMetas);

    /// <summary>
    /// Order-insensitive multiset comparison: each value in a consumes one equal value from b's
    /// remaining list, so repeats must appear equally often.
    /// </summary>
    private static bool MetasContentEqual(ImmutableArray<MetaValue> a, ImmutableArray<MetaValue> b) {
        var lista = ToList(a);
        var listb = ToList(b);
        if (lista.Count != listb.Count) return false;
        var remaining = new List<MetaValue>(listb);
        foreach (var v in lista) {
            var idx = remaining.FindIndex(x => x.Equals(v));
            if (idx < 0) return false;
            remaining.RemoveAt(idx);
        }
        return remaining.Count == 0;
    }
}
