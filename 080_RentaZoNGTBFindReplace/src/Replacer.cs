/*
 * Replaces the text at a set of FindMatch spans within one entry and returns the rebuilt entry
 * together with the number of spans replaced. ReplaceAll ignores hits from other entries and
 * groups the remaining hits by language and term index. It then rewrites each term starting from
 * its rightmost hit and stores the result through ReplaceTermText. ReplaceTermText builds a new
 * entry with `with` expressions and immutable-array builders.
 */
using System;
using System.Collections.Generic;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.FindReplace
{
    public static class Replacer
    {
        public static (Entry entry, int replacements) ReplaceAll(
            Entry entry,
            IReadOnlyList<FindMatch> hits,
            string replacement)
        {
            if (entry is null) throw new ArgumentNullException(nameof(entry));
            // When there are no hits, the same entry instance is returned with a count of zero.
            if (hits is null || hits.Count == 0) return (entry, 0);

            string repl = replacement ?? string.Empty;

            var perLangTerm = new Dictionary<(string lang, int termIdx), List<FindMatch>>();
            foreach (var m in hits)
            {
                if (!m.EntryId.Equals(entry.Id)) continue;
                var key = (m.Lang, m.TermIndex);
                if (!perLangTerm.TryGetValue(key, out var list))
                {
                    list = new List<FindMatch>();
                    perLangTerm[key] = list;
                }
                list.Add(m);
            }

            int replacements = 0;
            var edited = entry;

            foreach (var kvp in perLangTerm)
            {
                // The language is looked up in the partly edited entry, so terms already rewritten
                // in earlier iterations are kept.
                var li = edited.FindLang(kvp.Key.lang);
                if (li is null) continue;
                if (kvp.Key.termIdx < 0) continue;

                string currentText;
                if (kvp.Key.termIdx >= li.Terms.Length) continue;

                currentText = li.Terms[kvp.Key.termIdx].Text ?? string.Empty;
                // Hits are applied in descending start order so that changing one span never
                // shifts the positions of the spans before it. For example, replacing "cat" with
                // "tiger" in "a cat a cat" at starts 8 and 2 handles 8 first, so start 2 still
                // points at the right text.
                kvp.Value.Sort((a, b) => b.StartPos.CompareTo(a.StartPos));

                foreach (var m in kvp.Value)
                {
                    // Spans that fall outside the current text are skipped and are not counted.
                    if (m.StartPos < 0 || m.StartPos + m.Length > currentText.Length) continue;
                    currentText = currentText.Substring(0, m.StartPos)
                                + repl
                                + currentText.Substring(m.StartPos + m.Length);
                    replacements++;
                }

                // The term is written back even if every one of its hits was skipped, in which
                // case its text is unchanged.
                edited = ReplaceTermText(edited, kvp.Key.lang, kvp.Key.termIdx, currentText);
            }

            return (edited, replacements);
        }

        private static Entry ReplaceTermText(Entry entry, string lang, int termIndex, string newText)
        {
            var builder = entry.Languages.ToBuilder();
            for (int li = 0; li < builder.Count; li++)
            {
                // The language code is matched ignoring case, and only the first matching language
                // is updated. The caller has already checked that termIndex is within range.
                if (string.Equals(builder[li].Lang, lang, StringComparison.OrdinalIgnoreCase))
                {
                    var item = builder[li];
                    var tb = item.Terms.ToBuilder();
                    tb[termIndex] = tb[termIndex] with { Text = newText };
                    builder[li] = item with { Terms = tb.ToImmutable() };
                    break;
                }
            }
            return entry with { Languages = builder.ToImmutable() };
        }
    }
}
