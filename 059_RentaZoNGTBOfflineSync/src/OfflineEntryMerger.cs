/*
 * Replays an ordered list of master change records onto an offline copy of an entry and returns
 * the merged entry plus a flag telling whether any record could not be applied cleanly. Merge
 * threads one accumulator through the records and dispatches each record by its target shape to a
 * field, term or language handler. Each handler returns either the same entry or an updated copy
 * built with `with`. Field changes use a three-way rule: if the copy still holds the master's old
 * value it takes the new one; if it already holds the new value nothing happens; otherwise the
 * copy's value is kept and a conflict is flagged.
 */
using RentaZo.NGTB.Model;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace RentaZo.NGTB.OfflineSync
{
    internal static class OfflineEntryMerger
    {
        /// <summary>
        /// HadConflict is true when at least one record met a copy value that matched neither its
        /// old nor its new value, or a term it needed was missing; the copy's state is kept for
        /// those records.
        /// </summary>
        public readonly struct MergeResult
        {
            public Entry Merged { get; }
            public bool HadConflict { get; }
            public MergeResult(Entry merged, bool hadConflict) { Merged = merged; HadConflict = hadConflict; }
        }

        /// <summary>
        /// Records apply in list order, so a later record sees the results of earlier ones. The
        /// conflict flag is only ever set, never cleared. An empty list returns copyVersion
        /// unchanged with no conflict. masterCurrent is read only for term and language additions.
        /// </summary>
        public static MergeResult Merge(Entry copyVersion, Entry masterCurrent, IReadOnlyList<ChangeRecord> masterRecords)
        {
            Entry acc = copyVersion;
            bool conflict = false;
            foreach (var rec in masterRecords)
            {
                switch (rec.Target)
                {
                    case ChangeTarget.EntryMeta em:
                        // Despite the null-forgiving operators, null values reach the handler:
                        // MetaEquals treats null as equal only to null, and a null NewValue clears
                        // a built-in text field to empty or removes a custom meta.
                        acc = MergeEntryField(acc, em.Name, em.OldValue!, em.NewValue!, ref conflict);
                        break;
                    case ChangeTarget.LanguageMeta lm:
                        acc = MergeLanguageField(acc, lm, ref conflict);
                        break;
                    case ChangeTarget.TermMeta tm:
                        acc = MergeTermField(acc, tm, ref conflict);
                        break;
                    case ChangeTarget.Term t:
                        acc = MergeTerm(acc, rec.Action, t, masterCurrent, ref conflict);
                        break;
                    case ChangeTarget.Language l:
                        acc = MergeLanguage(acc, rec.Action, l, masterCurrent, ref conflict);
                        break;
                    default:
                        // Unknown target shape → skip it.
                        break;
                }
            }
            return new MergeResult(acc, conflict);
        }

        // ------------------------------------------------------------------
        // Entry-level field
        // ------------------------------------------------------------------

        private static Entry MergeEntryField(Entry e, string name,
            MetaValue masterOld, MetaValue masterNew, ref bool conflict)
        {
            // The current value is read in MetaValue form so it can be compared directly with the
            // record's old and new values.
            var current = GetEntryFieldAsMeta(e, name);
            // Example: copy Note "a", record old "a" new "b" gives Note "b". Copy Note "b" already
            // matches and is left alone without conflict. Copy Note "c" stays "c" and the conflict
            // flag is set.
            if (MetaEquals(current, masterOld))
                return WithEntryField(e, name, masterNew);
            if (!MetaEquals(current, masterNew)) conflict = true;
            return e;
        }

        /// <summary>
        /// A null built-in text field is reported as an empty Text, so it matches a record whose
        /// old value is empty text. An absent or none image is reported as null. Any other name is
        /// looked up in CustomMetas.
        /// </summary>
        private static MetaValue? GetEntryFieldAsMeta(Entry e, string name) => name switch
        {
            "Domain"       => new MetaValue.Text(name, e.Domain   ?? string.Empty),
            "Subject"      => new MetaValue.Text(name, e.Subject  ?? string.Empty),
            "Client"       => new MetaValue.Text(name, e.ClientId ?? string.Empty),
            "Project"      => new MetaValue.Text(name, e.ProjectId ?? string.Empty),
            "Note"         => new MetaValue.Text(name, e.Note ?? string.Empty),
            "ImageCaption" => new MetaValue.Text(name, e.ImageCaption ?? string.Empty),
            "Image"        => e.Image is { } r && !r.IsNone ? new MetaValue.Image(name, r) : (MetaValue?)null,
            _              => FindMeta(e.CustomMetas, name),
        };

        /// <summary>
        /// TextOf turns a non-Text or null value into an empty string, so built-in text fields
        /// become "" rather than null. A value that is not an Image clears Image to null. Unknown
        /// names are upserted into CustomMetas.
        /// </summary>
        private static Entry WithEntryField(Entry e, string name, MetaValue newVal) => name switch
        {
            "Domain"       => e with { Domain   = TextOf(newVal) },
            "Subject"      => e with { Subject  = TextOf(newVal) },
            "Client"       => e with { ClientId = TextOf(newVal) },
            "Project"      => e with { ProjectId = TextOf(newVal) },
            "Note"         => e with { Note = TextOf(newVal) },
            "ImageCaption" => e with { ImageCaption = TextOf(newVal) },
            "Image"        => e with { Image = newVal is MetaValue.Image img ? img.Ref : (SatelliteRef?)null },
            _              => e with { CustomMetas = UpsertMeta(e.CustomMetas, name, newVal) },
        };

        // ------------------------------------------------------------------
        // LanguageMeta
        // ------------------------------------------------------------------

        private static Entry MergeLanguageField(Entry e, ChangeTarget.LanguageMeta lm, ref bool conflict)
        {
            // A missing language is skipped without a conflict. This differs from term metadata,
            // where a missing language counts as one.
            int langIdx = FindLang(e.Languages, lm.Lang);
            if (langIdx < 0) return e;                 // language missing → skip
            var lang = e.Languages[langIdx];

            // Definition is the only built-in language field. Every other name goes to the
            // language's custom metas.
            MetaValue? current = lm.Name switch
            {
                "Definition" => new MetaValue.Text("Definition", lang.Definition ?? string.Empty),
                _            => FindMeta(lang.CustomMetas, lm.Name),
            };
            // This is the same three-way rule as for entry fields, applied inside one language.
            if (MetaEquals(current, lm.OldValue))
            {
                var updatedLang = lm.Name switch
                {
                    "Definition" => lang with { Definition = TextOf(lm.NewValue!) },
                    _            => lang with { CustomMetas = UpsertMeta(lang.CustomMetas, lm.Name, lm.NewValue!) },
                };
                // ReplaceLang writes the updated language back at the same index, so language
                // order is preserved.
                return ReplaceLang(e, langIdx, updatedLang);
            }
            if (!MetaEquals(current, lm.NewValue)) conflict = true;
            return e;
        }

        // ------------------------------------------------------------------
        // TermMeta
        // ------------------------------------------------------------------

        private static Entry MergeTermField(Entry e, ChangeTarget.TermMeta tm, ref bool conflict)
        {
            int langIdx = FindLang(e.Languages, tm.Lang);
            // A missing language or term means the record cannot be applied, so it is flagged as a
            // conflict rather than skipped.
            if (langIdx < 0) { conflict = true; return e; }
            var lang = e.Languages[langIdx];

            int termIdx = FindTerm(lang.Terms, tm.TermId);
            if (termIdx < 0) { conflict = true; return e; }
            var t = lang.Terms[termIdx];

            var current = GetTermFieldAsMeta(t, tm.Name);
            if (MetaEquals(current, tm.OldValue))
            {
                var updatedTerm = WithTermField(t, tm.Name, tm.NewValue!);
                return ReplaceTerm(e, langIdx, termIdx, updatedTerm);
            }
            if (!MetaEquals(current, tm.NewValue)) conflict = true;
            return e;
        }

        /// <summary>
        /// CaseSense and PartialTreshold are compared as their enum names from ToString. A default
        /// PrefixBoundaries array is reported as empty so it can be wrapped and compared.
        /// </summary>
        private static MetaValue? GetTermFieldAsMeta(Term t, string name) => name switch
        {
            "CaseSense"            => new MetaValue.Text(name, t.CaseSense.ToString()),
            "PartialTreshold"      => new MetaValue.Text(name, t.PartialMatch.ToString()),
            "Forbidden"            => new MetaValue.Bool(name, t.Forbidden),
            "Example"              => new MetaValue.Text(name, t.Example ?? string.Empty),
            "GrammarGender"        => new MetaValue.Text(name, t.Grammar.Gender ?? string.Empty),
            "GrammarNumber"        => new MetaValue.Text(name, t.Grammar.Number ?? string.Empty),
            "GrammarPartOfSpeech"  => new MetaValue.Text(name, t.Grammar.PartOfSpeech ?? string.Empty),
            "PrefixBoundaries"     => new MetaValue.IntVector(name, t.PrefixBoundaries.IsDefault ? ImmutableArray<int>.Empty : t.PrefixBoundaries),
            _                      => FindMeta(t.CustomMetas, name),
        };

        /// <summary>
        /// Enum text is parsed back with Enum.TryParse. If parsing fails, the term keeps its
        /// current value. Forbidden becomes false when the new value is not a Bool.
        /// </summary>
        private static Term WithTermField(Term t, string name, MetaValue newVal) => name switch
        {
            "CaseSense"            => t with { CaseSense = ParseEnum<CaseSensitivity>(TextOf(newVal), t.CaseSense) },
            "PartialTreshold"      => t with { PartialMatch = ParseEnum<PartialMatch>(TextOf(newVal), t.PartialMatch) },
            "Forbidden"            => t with { Forbidden = newVal is MetaValue.Bool b && b.Value },
            "Example"              => t with { Example = TextOf(newVal) },
            "GrammarGender"        => t with { Grammar = t.Grammar with { Gender = TextOf(newVal) } },
            "GrammarNumber"        => t with { Grammar = t.Grammar with { Number = TextOf(newVal) } },
            "GrammarPartOfSpeech"  => t with { Grammar = t.Grammar with { PartOfSpeech = TextOf(newVal) } },
            "PrefixBoundaries"     => t with { PrefixBoundaries = newVal is MetaValue.IntVector v ? v.Values : ImmutableArray<int>.Empty },
            _                      => t with { CustomMetas = UpsertMeta(t.CustomMetas, name, newVal) },
        };

        // ------------------------------------------------------------------
        // Term (added/deleted/updated)
        // ------------------------------------------------------------------

        private static Entry MergeTerm(Entry e, ChangeAction action, ChangeTarget.Term t,
            Entry masterCurrent, ref bool conflict)
        {
            // The language is looked up once before the switch, and each action decides on its own
            // what a missing language means.
            int langIdx = FindLang(e.Languages, t.Lang);
            switch (action)
            {
                // Update compares the term text ordinally, treating null as empty, and applies the
                // same three-way rule: matching old text is replaced, matching new text is left
                // alone, anything else conflicts.
                case ChangeAction.Update:
                {
                    if (langIdx < 0) { conflict = true; return e; }
                    var lang = e.Languages[langIdx];
                    int termIdx = FindTerm(lang.Terms, t.TermId);
                    if (termIdx < 0) { conflict = true; return e; }

                    var current = lang.Terms[termIdx];
                    string currentStr = current.Text ?? string.Empty;
                    string oldStr     = t.OldText ?? string.Empty;
                    string newStr     = t.NewText ?? string.Empty;

                    if (string.Equals(currentStr, oldStr, StringComparison.Ordinal))
                        return ReplaceTerm(e, langIdx, termIdx, current with { Text = newStr });

                    if (!string.Equals(currentStr, newStr, StringComparison.Ordinal))
                        conflict = true;
                    return e;
                }
                // Add skips silently, with no conflict, when the language is missing, a term with
                // the same id already exists, or masterCurrent has no such term. Otherwise it
                // appends the term exactly as it stands in masterCurrent.
                case ChangeAction.Add:
                {
                    if (langIdx < 0) return e;
                    var lang = e.Languages[langIdx];

                    int termIdx = FindTerm(lang.Terms, t.TermId);
                    if (termIdx >= 0) return e;

                    var masterTerm = FindMasterTerm(masterCurrent, t.Lang, t.TermId);
                    if (masterTerm is null) return e;

                    return ReplaceLang(e, langIdx, lang with
                    {
                        Terms = (lang.Terms.IsDefault ? ImmutableArray<Term>.Empty : lang.Terms).Add(masterTerm),
                    });
                }
                // Delete ignores a missing language but flags a missing term as a conflict,
                // including a term already removed from the copy.
                case ChangeAction.Delete:
                {
                    if (langIdx < 0) return e;
                    var lang = e.Languages[langIdx];

                    int termIdx = FindTerm(lang.Terms, t.TermId);
                    if (termIdx < 0)
                    {
                        conflict = true;
                        return e;
                    }
                    return ReplaceLang(e, langIdx, lang with
                    {
                        Terms = lang.Terms.RemoveAt(termIdx),
                    });
                }
            }
            // Any other action leaves the entry unchanged.
            return e;
        }

        // ------------------------------------------------------------------
        // Language (added/deleted)
        // ------------------------------------------------------------------

        private static Entry MergeLanguage(Entry e, ChangeAction action, ChangeTarget.Language l,
            Entry masterCurrent, ref bool conflict)
        {
            int langIdx = FindLang(e.Languages, l.Lang);
            switch (action)
            {
                // Add skips if the copy already has the language or masterCurrent lacks it.
                // Otherwise it appends master's whole LangItem, including all of master's terms
                // for that language.
                case ChangeAction.Add:
                {
                    if (langIdx >= 0) return e;
                    int masterIdx = FindLang(masterCurrent.Languages, l.Lang);
                    if (masterIdx < 0) return e;
                    return e with
                    {
                        Languages = (e.Languages.IsDefault ? ImmutableArray<LangItem>.Empty : e.Languages).Add(masterCurrent.Languages[masterIdx]),
                    };
                }
                // Delete removes the copy's language together with all its terms, with no conflict
                // check. A language that is already missing is a silent no-op.
                case ChangeAction.Delete:
                {
                    if (langIdx < 0) return e;
                    return e with
                    {
                        Languages = e.Languages.RemoveAt(langIdx),
                    };
                }
            }
            return e;
        }

        // ------------------------------------------------------------------
        // Helpers
        // ------------------------------------------------------------------

        private static bool MetaEquals(MetaValue? a, MetaValue? b)
        {
            // Two nulls count as equal and a single null as unequal; every other case defers to
            // the value's own Equals.
            if (a is null && b is null) return true;
            if (a is null || b is null) return false;
            return a.Equals(b);
        }

        /// <summary>
        /// Any value that is not Text, including null, yields an empty string.
        /// </summary>
        private static string TextOf(MetaValue mv) => (mv as MetaValue.Text)?.Value ?? string.Empty;

        /// <summary>
        /// Returns the fallback when the string is not a valid name or number of the enum.
        /// </summary>
        private static TEnum ParseEnum<TEnum>(string s, TEnum fallback) where TEnum : struct
            => Enum.TryParse<TEnum>(s, out var v) ? v : fallback;

        /// <summary>
        /// Returns the first meta whose name matches with ordinal, case-sensitive string equality,
        /// or null for a default or empty array.
        /// </summary>
        private static MetaValue? FindMeta(ImmutableArray<MetaValue> metas, string name)
        {
            if (metas.IsDefaultOrEmpty) return null;
            foreach (var m in metas) if (m.Name == name) return m;
            return null;
        }

        /// <summary>
        /// Removes every meta with the same name and then appends the new one. An updated meta
        /// therefore moves to the end of the list, and a null newVal simply removes it.
        /// </summary>
        private static ImmutableArray<MetaValue> UpsertMeta(ImmutableArray<MetaValue> metas, string name, MetaValue newVal)
        {
            var list = metas.IsDefaultOrEmpty ? new List<MetaValue>() : metas.ToList();
            list.RemoveAll(m => m.Name == name);
            if (newVal is not null) list.Add(newVal);
            return list.ToImmutableArray();
        }

        /// <summary>
        /// Names are compared with OrdinalIgnoreCase, so "EN" finds "en". The first match wins and
        /// -1 means not found.
        /// </summary>
        private static int FindLang(ImmutableArray<LangItem> langs, string lang)
        {
            if (langs.IsDefaultOrEmpty) return -1;
            for (int i = 0; i < langs.Length; i++)
                if (string.Equals(langs[i].Lang, lang, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        /// <summary>
        /// Terms are matched by Id.Equals, and the first match wins.
        /// </summary>
        private static int FindTerm(ImmutableArray<Term> terms, TermId id)
        {
            if (terms.IsDefaultOrEmpty) return -1;
            for (int i = 0; i < terms.Length; i++)
                if (terms[i].Id.Equals(id)) return i;
            return -1;
        }

        /// <summary>
        /// Looks up the term in master's copy of the same language, using the same case-insensitive
        /// language match as the offline copy.
        /// </summary>
        private static Term? FindMasterTerm(Entry master, string lang, TermId id)
        {
            int li = FindLang(master.Languages, lang);
            if (li < 0) return null;
            int ti = FindTerm(master.Languages[li].Terms, id);
            return ti < 0 ? null : master.Languages[li].Terms[ti];
        }

        /// <summary>
        /// langIndex must come from FindLang on this same entry. SetItem returns a new array and
        /// leaves the original untouched.
        /// </summary>
        private static Entry ReplaceLang(Entry e, int langIndex, LangItem updated)
            => e with { Languages = e.Languages.SetItem(langIndex, updated) };

        /// <summary>
        /// Rebuilds both levels, the term inside its language and the language inside the entry,
        /// because each is immutable.
        /// </summary>
        private static Entry ReplaceTerm(Entry e, int langIndex, int termIndex, Term updated)
        {
            var lang = e.Languages[langIndex];
            var newLang = lang with { Terms = lang.Terms.SetItem(termIndex, updated) };
            return e with { Languages = e.Languages.SetItem(langIndex, newLang) };
        }
    }
}
