/*
 * Walks two termbase snapshots side by side and appends every difference it finds to the diff's
 * Differences list, treating the first snapshot as the reference side. Each keyed collection is
 * turned into ordinal-keyed dictionaries. Keys found only on the first side are reported as
 * Missing, keys found only on the second as Extra, and matched pairs recurse into field-level
 * comparisons. Every recursion step extends a dotted path string, so each DiffEntry names the
 * exact field, for example Entries[key=E1].Languages[lang=de].Terms[...].Example. Plain string,
 * bool, int and list helpers at the bottom produce the leaf ValueMismatch entries with
 * invariant-culture text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RentaZo.Termbase.Common.Verification
{
    /// <summary>
    /// Recursive structural compare between two <see cref="TBSnapshot"/>s. Output is
    /// appended into the supplied <see cref="TBSnapshotDiff"/>.
    ///
    /// Comparison rules:
    ///   * Scalars: string equal (Ordinal), bool equal, int equal, long equal (incl. nulls).
    ///   * Lists keyed by identity: Entries by <see cref="EntrySnapshot.IdentityKey"/>,
    ///     Languages by language code, Terms inside languages by (text+case+partial)
    ///     canonical key, CustomMetas by scope+name, metadefs by scope+name,
    ///     Satellites by SHA-256, Relationships by (source|target|type) counts,
    ///     ChangeLog by canonical key counts.
    ///   * Duplicate entry and term keys get a "#n" suffix so every child stays reachable.
    ///
    /// All comparisons are culture-invariant (StringComparer.Ordinal / InvariantCulture).
    /// </summary>
    internal static class SnapshotCompare
    {
        /// <summary>
        /// Both snapshots must be non-null, since their fields are read directly. Sections are
        /// appended in the order of the calls below, so the diff lists global info first and
        /// satellites last.
        /// </summary>
        public static void Run(TBSnapshot a, TBSnapshot b, TBSnapshotDiff diff)
        {
            CompareGlobalInfo("GlobalInfo", a.GlobalInfo, b.GlobalInfo, diff);
            CompareMetaDefinitions("MetaDefinitions", a.MetaDefinitions, b.MetaDefinitions, diff);
            CompareMetaData("GlobalCustomMetas", a.GlobalCustomMetas, b.GlobalCustomMetas, diff);
            CompareEntries("Entries", a.Entries, b.Entries, diff);
            CompareRelationships("Relationships", a.Relationships, b.Relationships, diff);
            CompareSatelliteIndex("Satellites", a.Satellites, b.Satellites, diff);
        }

        // ------------------------------------------------------------------
        // GlobalInfo
        // ------------------------------------------------------------------
        private static void CompareGlobalInfo(string path, GlobalInfoSnapshot a, GlobalInfoSnapshot b, TBSnapshotDiff diff)
        {
            // Both absent counts as equal. If only one side is absent, a single "<present>" marker
            // entry is written and the method returns, so no per-field mismatches follow.
            if (a == null && b == null) return;
            if (a == null) { diff.Differences.Add(new DiffEntry(path, null, "<present>", DiffKind.Extra)); return; }
            if (b == null) { diff.Differences.Add(new DiffEntry(path, "<present>", null, DiffKind.Missing)); return; }

            // Each field gets its own path suffix, so a diff points at the precise property rather
            // than at GlobalInfo as a whole.
            CompareStringField(path + ".TBType", a.TBType, b.TBType, diff);
            CompareIntField(path + ".Version", a.Version, b.Version, diff);
            CompareBoolField(path + ".IsModerated", a.IsModerated, b.IsModerated, diff);
            CompareBoolField(path + ".ModLateDisclosure", a.ModLateDisclosure, b.ModLateDisclosure, diff);
            CompareBoolField(path + ".IsLogged", a.IsLogged, b.IsLogged, diff);
            CompareBoolField(path + ".IsQTerm", a.IsQTerm, b.IsQTerm, diff);
            CompareStringField(path + ".Name", a.Name, b.Name, diff);
            CompareStringField(path + ".Guid", a.Guid, b.Guid, diff);
            CompareStringField(path + ".DefaultDomain", a.DefaultDomain, b.DefaultDomain, diff);
            CompareStringField(path + ".DefaultSubject", a.DefaultSubject, b.DefaultSubject, diff);
            CompareStringField(path + ".Description", a.Description, b.Description, diff);
            CompareStringField(path + ".AuthorInfo", a.AuthorInfo, b.AuthorInfo, diff);
            CompareStringField(path + ".ClientID", a.ClientID, b.ClientID, diff);
            CompareStringField(path + ".ProjectID", a.ProjectID, b.ProjectID, diff);
            CompareBoolField(path + ".ReadOnly", a.ReadOnly, b.ReadOnly, diff);
            // The language list is compared by position, so the same codes in a different order
            // are reported as mismatches.
            CompareStringList(path + ".Languages", a.Languages, b.Languages, diff);
            CompareLanguageSettings(path + ".LanguageNewDefaultOptions", a.LanguageNewDefaultOptions, b.LanguageNewDefaultOptions, diff);
        }

        /// <summary>
        /// Settings are keyed by language code, with null becoming "". When one side repeats a
        /// code, the later item overwrites the earlier one, so only the last setting per code is
        /// compared.
        /// </summary>
        private static void CompareLanguageSettings(string path, List<LanguageSettingsSnapshot> a, List<LanguageSettingsSnapshot> b, TBSnapshotDiff diff)
        {
            var ia = new Dictionary<string, LanguageSettingsSnapshot>(StringComparer.Ordinal);
            var ib = new Dictionary<string, LanguageSettingsSnapshot>(StringComparer.Ordinal);
            if (a != null) foreach (var x in a) ia[x.Language ?? ""] = x;
            if (b != null) foreach (var x in b) ib[x.Language ?? ""] = x;
            foreach (var kv in ia)
            {
                string subp = path + "[lang=" + kv.Key + "]";
                LanguageSettingsSnapshot other;
                // A code present on the reference side but absent from the other is reported once
                // as Missing, and its fields are skipped.
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                CompareStringField(subp + ".CaseSensitivity", kv.Value.CaseSensitivity, other.CaseSensitivity, diff);
                CompareStringField(subp + ".PrefixMatching", kv.Value.PrefixMatching, other.PrefixMatching, diff);
            }
            // This second pass reports only codes that exist solely on the second side. Matched
            // codes were already handled above, so nothing is reported twice.
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + "[lang=" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        // ------------------------------------------------------------------
        // MetaDefinitions
        // ------------------------------------------------------------------
        private static void CompareMetaDefinitions(string path, List<MetaDefinitionSnapshot> a, List<MetaDefinitionSnapshot> b, TBSnapshotDiff diff)
        {
            var ia = new Dictionary<string, MetaDefinitionSnapshot>(StringComparer.Ordinal);
            var ib = new Dictionary<string, MetaDefinitionSnapshot>(StringComparer.Ordinal);
            // Definitions are keyed by scope plus name. A repeated key overwrites the earlier
            // definition, so only the last one per key takes part.
            if (a != null) foreach (var x in a) ia[MetaDefKey(x)] = x;
            if (b != null) foreach (var x in b) ib[MetaDefKey(x)] = x;

            foreach (var kv in ia)
            {
                string subp = path + "[" + kv.Key + "]";
                MetaDefinitionSnapshot other;
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                CompareStringField(subp + ".Kind", kv.Value.Kind, other.Kind, diff);
                CompareBoolField(subp + ".BuiltIn", kv.Value.BuiltIn, other.BuiltIn, diff);
                CompareBoolField(subp + ".ReadOnly", kv.Value.ReadOnly, other.ReadOnly, diff);
                CompareBoolField(subp + ".Unique", kv.Value.Unique, other.Unique, diff);
                // Required/Description are ignored when BOTH ends are builtin.
                bool bothBuiltIn = kv.Value.BuiltIn && other.BuiltIn;
                // If only one side is built-in, the BuiltIn mismatch above is reported and
                // Description and Required are still compared.
                if (!bothBuiltIn)
                {
                    CompareStringField(subp + ".Description", kv.Value.Description, other.Description, diff);
                    CompareBoolField(subp + ".Required", kv.Value.Required, other.Required, diff);
                }
                // CompareMetaValue handles a null default on either side, so a definition without
                // a default needs no special case here.
                CompareMetaValue(subp + ".DefaultValue", kv.Value.DefaultValue, other.DefaultValue, diff);
                CompareStringList(subp + ".AllowedValues", kv.Value.AllowedValues, other.AllowedValues, diff);
            }
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + "[" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        private static string MetaDefKey(MetaDefinitionSnapshot m)
        {
            // String concatenation turns a null Scope or Name into empty text, so a null value and
            // an empty value produce the same key. With Scope X and Name Note the key is
            // "scope=X,name=Note".
            return "scope=" + m.Scope + ",name=" + m.Name;
        }

        // ------------------------------------------------------------------
        // Entries
        // ------------------------------------------------------------------
        private static void CompareEntries(string path, List<EntrySnapshot> a, List<EntrySnapshot> b, TBSnapshotDiff diff)
        {
            // Both sides go through the same suffixing rule, so the second entry sharing an
            // identity key on one side pairs with the second such entry on the other.
            var ia = BuildEntryIndex(a);
            var ib = BuildEntryIndex(b);

            foreach (var kv in ia)
            {
                string subp = path + "[key=" + kv.Key + "]";
                EntrySnapshot other;
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                CompareEntry(subp, kv.Value, other, diff);
            }
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + "[key=" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        /// <summary>
        /// Unlike the other indexes, duplicates are kept: the first entry keeps the plain key and
        /// later ones get "#2", "#3" and so on, in list order. For keys E1, E1, E1 the index holds
        /// E1, E1#2 and E1#3.
        /// </summary>
        private static Dictionary<string, EntrySnapshot> BuildEntryIndex(List<EntrySnapshot> entries)
        {
            var index = new Dictionary<string, EntrySnapshot>(StringComparer.Ordinal);
            if (entries == null) return index;
            foreach (var e in entries)
            {
                // A null identity key becomes "", so several keyless entries are indexed as "",
                // "#2", "#3".
                string key = e.IdentityKey ?? "";
                if (index.ContainsKey(key))
                {
                    // collision — mark with a suffix so we still produce unique entries.
                    int n = 2;
                    string suffixed;
                    do
                    {
                        suffixed = key + "#" + n.ToString(CultureInfo.InvariantCulture);
                        n++;
                    } while (index.ContainsKey(suffixed));
                    key = suffixed;
                }
                index[key] = e;
            }
            return index;
        }

        private static void CompareEntry(string path, EntrySnapshot a, EntrySnapshot b, TBSnapshotDiff diff)
        {
            // Scalar fields come first, then the image reference, then the nested languages, metas
            // and change log, each under its own path suffix.
            CompareBoolField(path + ".NeedsModeration", a.NeedsModeration, b.NeedsModeration, diff);
            CompareStringField(path + ".ClientID", a.ClientID, b.ClientID, diff);
            CompareStringField(path + ".ProjectID", a.ProjectID, b.ProjectID, diff);
            CompareStringField(path + ".Domain", a.Domain, b.Domain, diff);
            CompareStringField(path + ".Subject", a.Subject, b.Subject, diff);
            CompareStringField(path + ".Creator", a.Creator, b.Creator, diff);
            CompareStringField(path + ".CreatedUtc", a.CreatedUtc, b.CreatedUtc, diff);
            CompareStringField(path + ".Modifier", a.Modifier, b.Modifier, diff);
            CompareStringField(path + ".LastModifiedUtc", a.LastModifiedUtc, b.LastModifiedUtc, diff);
            CompareStringField(path + ".Note", a.Note, b.Note, diff);
            CompareStringField(path + ".ImageCaption", a.ImageCaption, b.ImageCaption, diff);
            CompareSatelliteRef(path + ".Image", a.Image, b.Image, diff);
            CompareLanguages(path + ".Languages", a.Languages, b.Languages, diff);
            CompareMetaData(path + ".CustomMetas", a.CustomMetas, b.CustomMetas, diff);
            CompareChangeLog(path + ".ChangeLog", a.ChangeLog, b.ChangeLog, diff);
        }

        private static void CompareLanguages(string path, List<LanguageSnapshot> a, List<LanguageSnapshot> b, TBSnapshotDiff diff)
        {
            var ia = new Dictionary<string, LanguageSnapshot>(StringComparer.Ordinal);
            var ib = new Dictionary<string, LanguageSnapshot>(StringComparer.Ordinal);
            // Languages inside an entry are keyed by code, with null becoming "". A repeated code
            // keeps only the last language.
            if (a != null) foreach (var x in a) ia[x.Language ?? ""] = x;
            if (b != null) foreach (var x in b) ib[x.Language ?? ""] = x;

            foreach (var kv in ia)
            {
                string subp = path + "[lang=" + kv.Key + "]";
                LanguageSnapshot other;
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                CompareBoolField(subp + ".NeedsModeration", kv.Value.NeedsModeration, other.NeedsModeration, diff);
                CompareStringField(subp + ".Definition", kv.Value.Definition, other.Definition, diff);
                CompareTerms(subp + ".Terms", kv.Value.Terms, other.Terms, diff);
                CompareMetaData(subp + ".CustomMetas", kv.Value.CustomMetas, other.CustomMetas, diff);
            }
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + "[lang=" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        private static void CompareTerms(string path, List<TermSnapshot> a, List<TermSnapshot> b, TBSnapshotDiff diff)
        {
            // Terms are matched by text, case and partial-match settings, not by position. Editing
            // a term's text therefore shows up as one Missing plus one Extra term rather than as a
            // value mismatch.
            var ia = BuildTermIndex(a);
            var ib = BuildTermIndex(b);
            foreach (var kv in ia)
            {
                string subp = path + "[" + kv.Key + "]";
                TermSnapshot other;
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                var self = kv.Value;
                // Prefix boundaries are compared positionally, and a count mismatch stops the
                // per-element checks.
                CompareIntList(subp + ".PrefixBoundaries", self.PrefixBoundaries, other.PrefixBoundaries, diff);
                CompareBoolField(subp + ".IsForbidden", self.IsForbidden, other.IsForbidden, diff);
                CompareStringField(subp + ".Example", self.Example, other.Example, diff);
                CompareStringField(subp + ".GrammarGender", self.GrammarGender, other.GrammarGender, diff);
                CompareStringField(subp + ".GrammarNumber", self.GrammarNumber, other.GrammarNumber, diff);
                CompareStringField(subp + ".GrammarPartOfSpeech", self.GrammarPartOfSpeech, other.GrammarPartOfSpeech, diff);
                CompareMetaData(subp + ".CustomMetas", self.CustomMetas, other.CustomMetas, diff);
            }
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + "[" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        private static Dictionary<string, TermSnapshot> BuildTermIndex(List<TermSnapshot> terms)
        {
            var idx = new Dictionary<string, TermSnapshot>(StringComparer.Ordinal);
            if (terms == null) return idx;
            foreach (var t in terms)
            {
                // The values are concatenated through their string form, and a null Text adds
                // nothing. Fields outside the key, such as IsForbidden or Example, are compared as
                // values once two terms pair up.
                string key = "text=" + t.Text + ",case=" + t.CaseSense + ",partial=" + t.PartialMatch;
                if (idx.ContainsKey(key))
                {
                    // Repeated term keys get the same "#n" suffix scheme as entries, so duplicate
                    // terms pair in list order.
                    int n = 2;
                    string suffixed;
                    do
                    {
                        suffixed = key + "#" + n.ToString(CultureInfo.InvariantCulture);
                        n++;
                    } while (idx.ContainsKey(suffixed));
                    key = suffixed;
                }
                idx[key] = t;
            }
            return idx;
        }

        // ------------------------------------------------------------------
        // MetaData (CustomMetas shape)
        // ------------------------------------------------------------------
        private static void CompareMetaData(string path, MetaDataSnapshot a, MetaDataSnapshot b, TBSnapshotDiff diff)
        {
            // This uses the same null protocol as the other composite comparisons: both null is
            // equal, and one null side produces a single Extra or Missing marker.
            if (a == null && b == null) return;
            if (a == null) { diff.Differences.Add(new DiffEntry(path, null, "<present>", DiffKind.Extra)); return; }
            if (b == null) { diff.Differences.Add(new DiffEntry(path, "<present>", null, DiffKind.Missing)); return; }

            // Scope is compared before the individual values, so a scope change is reported even
            // when the values match.
            CompareStringField(path + ".Scope", a.Scope, b.Scope, diff);

            var ia = new Dictionary<string, MetaValueEntry>(StringComparer.Ordinal);
            var ib = new Dictionary<string, MetaValueEntry>(StringComparer.Ordinal);
            // Values are keyed by their own scope plus name. A repeated key overwrites the earlier
            // value, so only the last one per key is compared.
            if (a.Values != null) foreach (var v in a.Values) ia[MetaValueKey(v)] = v;
            if (b.Values != null) foreach (var v in b.Values) ib[MetaValueKey(v)] = v;

            foreach (var kv in ia)
            {
                string subp = path + ".Values[" + kv.Key + "]";
                MetaValueEntry other;
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                // Each matched value recurses into CompareMetaValue, which compares every typed
                // slot.
                CompareMetaValue(subp + ".Value", kv.Value.Value, other.Value, diff);
            }
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + ".Values[" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        private static string MetaValueKey(MetaValueEntry v)
        {
            // Null Scope and Name become empty text in the key, following the same format as
            // MetaDefKey.
            return "scope=" + v.Scope + ",name=" + v.Name;
        }

        private static void CompareMetaValue(string path, MetaValueSnapshot a, MetaValueSnapshot b, TBSnapshotDiff diff)
        {
            // A value object absent on both sides is equal. Absence on one side yields one marker
            // entry and no slot comparisons.
            if (a == null && b == null) return;
            if (a == null) { diff.Differences.Add(new DiffEntry(path, null, "<present>", DiffKind.Extra)); return; }
            if (b == null) { diff.Differences.Add(new DiffEntry(path, "<present>", null, DiffKind.Missing)); return; }

            // Every typed slot is compared whatever Kind says, so slots unused for that kind must
            // also match on both sides.
            CompareStringField(path + ".Kind", a.Kind, b.Kind, diff);
            CompareStringField(path + ".StringValue", a.StringValue, b.StringValue, diff);
            CompareNullableLongField(path + ".IntegerValue", a.IntegerValue, b.IntegerValue, diff);
            // The floating-point slot is held as text and compared ordinally, so the match is
            // exact textual equality with no numeric tolerance.
            CompareStringField(path + ".FloatingPointBits", a.FloatingPointBits, b.FloatingPointBits, diff);
            CompareNullableBoolField(path + ".BooleanValue", a.BooleanValue, b.BooleanValue, diff);
            CompareStringField(path + ".DateTimeUtcValue", a.DateTimeUtcValue, b.DateTimeUtcValue, diff);
            CompareStringField(path + ".CaseSenseValue", a.CaseSenseValue, b.CaseSenseValue, diff);
            CompareStringField(path + ".PartialMatchValue", a.PartialMatchValue, b.PartialMatchValue, diff);
            // The integer vector is compared by position. A length difference yields only a Count
            // entry.
            CompareIntList(path + ".IntegerVectorValue", a.IntegerVectorValue, b.IntegerVectorValue, diff);
            CompareSatelliteRef(path + ".ImageValue", a.ImageValue, b.ImageValue, diff);
        }

        // ------------------------------------------------------------------
        // Relationships
        // ------------------------------------------------------------------
        private static void CompareRelationships(string path, List<RelationshipSnapshot> a, List<RelationshipSnapshot> b, TBSnapshotDiff diff)
        {
            // Count edges by (src|tgt|type) key and compare the counts on both sides.
            var ca = CountByKey(a, RelationshipKey);
            var cb = CountByKey(b, RelationshipKey);
            // Relationships have no per-edge fields beyond the key, so only multiplicities matter.
            // Two identical edges against one is a Count mismatch of "2" vs "1".
            foreach (var kv in ca)
            {
                string subp = path + "[" + kv.Key + "]";
                int other;
                if (!cb.TryGetValue(kv.Key, out other))
                {
                    // A key absent from the second side is reported as Missing, carrying the count
                    // text and "0", at the key path without a .Count suffix.
                    diff.Differences.Add(new DiffEntry(subp, kv.Value.ToString(CultureInfo.InvariantCulture), "0", DiffKind.Missing));
                    continue;
                }
                if (other != kv.Value)
                {
                    diff.Differences.Add(new DiffEntry(subp + ".Count", kv.Value.ToString(CultureInfo.InvariantCulture), other.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
                }
            }
            // Keys only on the second side are reported as Extra with "0" against their count.
            foreach (var kv in cb)
            {
                if (!ca.ContainsKey(kv.Key))
                {
                    string subp = path + "[" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, "0", kv.Value.ToString(CultureInfo.InvariantCulture), DiffKind.Extra));
                }
            }
        }

        private static string RelationshipKey(RelationshipSnapshot r)
        {
            // Null source, target or type become empty text, so such edges share a key with edges
            // whose field is empty.
            return "src=" + r.SourceIdentityKey + ",tgt=" + r.TargetIdentityKey + ",type=" + r.RelationshipType;
        }

        /// <summary>
        /// This builds a histogram of keys, so duplicates and list order are reduced to a count per
        /// distinct key. A null list yields an empty histogram.
        /// </summary>
        private static Dictionary<string, int> CountByKey<T>(List<T> items, Func<T, string> keyOf)
        {
            var counts = new Dictionary<string, int>(StringComparer.Ordinal);
            if (items == null) return counts;
            foreach (var item in items)
            {
                string k = keyOf(item);
                int prev;
                // When the key is absent, TryGetValue sets prev to 0, so the first occurrence
                // stores 1.
                counts.TryGetValue(k, out prev);
                counts[k] = prev + 1;
            }
            return counts;
        }

        // ------------------------------------------------------------------
        // SatelliteIndex
        // ------------------------------------------------------------------
        private static void CompareSatelliteIndex(string path, List<SatelliteIndexEntry> a, List<SatelliteIndexEntry> b, TBSnapshotDiff diff)
        {
            var ia = new Dictionary<string, SatelliteIndexEntry>(StringComparer.Ordinal);
            var ib = new Dictionary<string, SatelliteIndexEntry>(StringComparer.Ordinal);
            // Satellites are keyed by hash, with null becoming "". A repeated hash keeps only the
            // last index entry.
            if (a != null) foreach (var x in a) ia[x.Sha256 ?? ""] = x;
            if (b != null) foreach (var x in b) ib[x.Sha256 ?? ""] = x;

            foreach (var kv in ia)
            {
                string subp = path + "[sha256=" + kv.Key + "]";
                SatelliteIndexEntry other;
                if (!ib.TryGetValue(kv.Key, out other))
                {
                    diff.Differences.Add(new DiffEntry(subp, "<present>", null, DiffKind.Missing));
                    continue;
                }
                CompareStringField(subp + ".MimeType", kv.Value.MimeType, other.MimeType, diff);
                // ByteLength is compared numerically and written with invariant formatting only
                // when it differs.
                if (kv.Value.ByteLength != other.ByteLength)
                {
                    diff.Differences.Add(new DiffEntry(subp + ".ByteLength", kv.Value.ByteLength.ToString(CultureInfo.InvariantCulture), other.ByteLength.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
                }
            }
            foreach (var kv in ib)
            {
                if (!ia.ContainsKey(kv.Key))
                {
                    string subp = path + "[sha256=" + kv.Key + "]";
                    diff.Differences.Add(new DiffEntry(subp, null, "<present>", DiffKind.Extra));
                }
            }
        }

        private static void CompareSatelliteRef(string path, SatelliteRef a, SatelliteRef b, TBSnapshotDiff diff)
        {
            // A reference absent on both sides is equal. Absence on one side yields one marker
            // entry and skips the field checks.
            if (a == null && b == null) return;
            if (a == null) { diff.Differences.Add(new DiffEntry(path, null, "<present>", DiffKind.Extra)); return; }
            if (b == null) { diff.Differences.Add(new DiffEntry(path, "<present>", null, DiffKind.Missing)); return; }
            // The hash, MIME type and length are each checked, so a reference with the same hash
            // but a different recorded length is still reported.
            CompareStringField(path + ".Sha256", a.Sha256, b.Sha256, diff);
            CompareStringField(path + ".MimeType", a.MimeType, b.MimeType, diff);
            if (a.ByteLength != b.ByteLength)
            {
                diff.Differences.Add(new DiffEntry(path + ".ByteLength", a.ByteLength.ToString(CultureInfo.InvariantCulture), b.ByteLength.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
            }
        }

        // ------------------------------------------------------------------
        // ChangeLog
        // ------------------------------------------------------------------
        private static void CompareChangeLog(string path, List<ChangeLogSnapshot> a, List<ChangeLogSnapshot> b, TBSnapshotDiff diff)
        {
            // Change-log records are compared as a histogram of canonical keys, so reordering
            // records produces no differences.
            var ca = CountByKey(a, ChangeLogKey);
            var cb = CountByKey(b, ChangeLogKey);
            foreach (var kv in ca)
            {
                int other;
                // An absent key leaves other at 0. The record is therefore reported as a Count
                // ValueMismatch against "0", not as Missing, unlike in CompareRelationships.
                cb.TryGetValue(kv.Key, out other);
                if (kv.Value != other)
                {
                    diff.Differences.Add(new DiffEntry(path + "[" + kv.Key + "].Count", kv.Value.ToString(CultureInfo.InvariantCulture), other.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
                }
            }
            foreach (var kv in cb)
            {
                if (!ca.ContainsKey(kv.Key))
                {
                    // Keys only on the second side are reported as Extra at the .Count path with
                    // "0" against their count.
                    diff.Differences.Add(new DiffEntry(path + "[" + kv.Key + "].Count", "0", kv.Value.ToString(CultureInfo.InvariantCulture), DiffKind.Extra));
                }
            }
        }

        /// <summary>
        /// Other null fields become empty text, but NewValue and OldValue use the "&lt;null&gt;"
        /// marker so a null value and an empty value stay distinct. Conflict is written as 1 or 0.
        /// </summary>
        private static string ChangeLogKey(ChangeLogSnapshot c)
        {
            // NewValue/OldValue are part of the canonical key, so records that share the
            // same (timestamp,modifier,...) tuple but carry different values count as distinct entries.
            return "t=" + c.ModifTimeUtc +
                   "|who=" + c.Modifier +
                   "|tgt=" + c.Target +
                   "|act=" + c.Action +
                   "|conf=" + (c.Conflict ? "1" : "0") +
                   "|lang=" + c.Language +
                   "|term=" + c.Term +
                   "|meta=" + c.Meta +
                   "|new=" + (c.NewValue ?? "<null>") +
                   "|old=" + (c.OldValue ?? "<null>");
        }

        // ------------------------------------------------------------------
        // primitive helpers
        // ------------------------------------------------------------------
        private static void CompareStringField(string path, string a, string b, TBSnapshotDiff diff)
        {
            // The comparison is ordinal and case-sensitive. Null equals null, but null and ""
            // count as a mismatch.
            if (!string.Equals(a, b, StringComparison.Ordinal))
            {
                diff.Differences.Add(new DiffEntry(path, a, b, DiffKind.ValueMismatch));
            }
        }

        private static void CompareBoolField(string path, bool a, bool b, TBSnapshotDiff diff)
        {
            if (a != b)
            {
                // Lowercase literals are written rather than bool.ToString(), which would give
                // "True" and "False".
                diff.Differences.Add(new DiffEntry(path, a ? "true" : "false", b ? "true" : "false", DiffKind.ValueMismatch));
            }
        }

        private static void CompareIntField(string path, int a, int b, TBSnapshotDiff diff)
        {
            if (a != b)
            {
                // Both values are formatted with the invariant culture, so the diff text does not
                // vary with the machine's locale.
                diff.Differences.Add(new DiffEntry(path, a.ToString(CultureInfo.InvariantCulture), b.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
            }
        }

        private static void CompareNullableLongField(string path, long? a, long? b, TBSnapshotDiff diff)
        {
            // The lifted comparison treats null as different from every number, including 0. A
            // null side appears as a null value in the diff.
            if (a != b)
            {
                diff.Differences.Add(new DiffEntry(path, a.HasValue ? a.Value.ToString(CultureInfo.InvariantCulture) : null,
                                                          b.HasValue ? b.Value.ToString(CultureInfo.InvariantCulture) : null,
                                                          DiffKind.ValueMismatch));
            }
        }

        private static void CompareNullableBoolField(string path, bool? a, bool? b, TBSnapshotDiff diff)
        {
            if (a != b)
            {
                // A null side is written as null, while set values appear as lowercase "true" or
                // "false".
                string aStr = a.HasValue ? (a.Value ? "true" : "false") : null;
                string bStr = b.HasValue ? (b.Value ? "true" : "false") : null;
                diff.Differences.Add(new DiffEntry(path, aStr, bStr, DiffKind.ValueMismatch));
            }
        }

        private static void CompareStringList(string path, List<string> a, List<string> b, TBSnapshotDiff diff)
        {
            // A null list counts as empty, so null against an empty list is not a difference.
            int aCount = a == null ? 0 : a.Count;
            int bCount = b == null ? 0 : b.Count;
            if (aCount != bCount)
            {
                diff.Differences.Add(new DiffEntry(path + ".Count", aCount.ToString(CultureInfo.InvariantCulture), bCount.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
                // On a length difference only the Count entry is written, with no
                // element-by-element reports. ["en"] against ["en","de"] gives Count "1" vs "2".
                return;
            }
            for (int i = 0; i < aCount; i++)
            {
                // Elements are paired by index: ["en","de"] against ["de","en"] gives mismatches
                // at [0] and [1].
                CompareStringField(path + "[" + i.ToString(CultureInfo.InvariantCulture) + "]", a[i], b[i], diff);
            }
        }

        private static void CompareIntList(string path, List<int> a, List<int> b, TBSnapshotDiff diff)
        {
            // Like CompareStringList, a null list counts as empty.
            int aCount = a == null ? 0 : a.Count;
            int bCount = b == null ? 0 : b.Count;
            if (aCount != bCount)
            {
                // A length difference reports only the Count and returns before any element
                // checks.
                diff.Differences.Add(new DiffEntry(path + ".Count", aCount.ToString(CultureInfo.InvariantCulture), bCount.ToString(CultureInfo.InvariantCulture), DiffKind.ValueMismatch));
                return;
            }
            for (int i = 0; i < aCount; i++)
            {
                // Each element is reported at its own index path through CompareIntField.
                CompareIntField(path + "[" + i.ToString(CultureInfo.InvariantCulture) + "]", a[i], b[i], diff);
            }
        }
    }
}
