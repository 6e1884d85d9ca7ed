/*
 * Filters and trims termbase hits and fuzzy (TM and corpus) hits for AGT. Termbase hits are split
 * into a usable list and a forbidden list, with duplicates removed, and overlapping terms can be
 * reduced to the longest exact ones. Fuzzy hits are merged, ordered by match rate and passed
 * through inline-tag sanitization. They are then deduplicated by a whitespace-normalized source
 * and cut to the hit limit given at construction.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationMemory.Common;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ProjectOperations.AGT
{
    internal class AGTHitExtractor
    {
        /// <summary>
        /// Upper bound on how many pairs ConcatAndSortFuzzyHits returns. Zero or a negative value
        /// yields an empty list, because Take then returns nothing.
        /// </summary>
        private readonly int maxHitCount;
        private const int exactMatchRate = 100;

        public AGTHitExtractor(int maxHitCount)
        {
            this.maxHitCount = maxHitCount;
        }

        public IReadOnlyList<TBHit> FilterTBHits(IEnumerable<TBHit> tbHits, out IReadOnlyList<TBHit> forbiddenHits)
        {
            var tbHitList = new List<TBHit>();
            var forbiddenTerms = new List<TBHit>();
            var addedTerms = new HashSet<string>();
            var addedForbiddenTerms = new HashSet<string>();

            foreach (var hit in tbHits)
            {
                // Hits that lack either a source or a target term index are dropped from both
                // outputs.
                if (hit.SourceTermIndex != -1 && hit.TargetTermIndex != -1)
                {
                    TBTerm sourceTerm = hit.Entry.Languages[hit.SourceLanguage].Terms[hit.SourceTermIndex];
                    TBTerm targetTerm = hit.Entry.Languages[hit.TargetLanguage].Terms[hit.TargetTermIndex];

                    // A forbidden term on either side keeps the hit out of the usable list. Only
                    // target-forbidden hits are reported as forbidden, so a hit whose only
                    // forbidden term is the source term is dropped entirely.
                    if (sourceTerm.IsForbidden || targetTerm.IsForbidden)
                    {
                        // Forbidden hits are deduplicated by target term text, and the first one
                        // is kept.
                        if (targetTerm.IsForbidden && !addedForbiddenTerms.Contains(hit.TargetTerm))
                        {
                            forbiddenTerms.Add(hit);
                            addedForbiddenTerms.Add(hit.TargetTerm);
                        }

                        continue;
                    }

                    // Usable hits are deduplicated by the tab-joined source and target text, so
                    // one source term with two different targets keeps both hits.
                    string term = hit.SourceTerm + "\t" + hit.TargetTerm;
                    if (!addedTerms.Contains(term))
                    {
                        addedTerms.Add(hit.SourceTerm + "\t" + hit.TargetTerm);
                        tbHitList.Add(hit);
                    }
                }
            }

            forbiddenHits = forbiddenTerms;
            return tbHitList;
        }

        public IReadOnlyList<SanitationTranslationPairs> SanitizeInlineTags(IEnumerable<TMHit> tmHits, IEnumerable<CorpusHit> corpusHits)
        {
            // OrderByDescending is stable, so at equal match rates corpus hits stay ahead of TM
            // hits, and each group keeps its input order.
            var fuzzyHits = corpusHits.Cast<IFuzzyHit>().Concat(tmHits).OrderByDescending(hit => hit.MatchRate);
            var hits = fuzzyHits.Select(hit => AGTLookupResultMapper.SanitizeInlineTagsInTranslationPairs(hit.SourceSegment, hit.TargetSegment, hit.MatchRate)).ToList();

            return hits;
        }

        /// <summary>
        /// Adds each accepted normalized source to the set, so a fresh set per
        /// ConcatAndSortFuzzyHits call limits deduplication to one list.
        /// </summary>
        private bool ShouldIncludeFuzzyHit(SanitationTranslationPairs hit, HashSet<string> normSources)
        {
            var (src, valid) = GetNormalizedSource(hit.Source);
            if (!valid || normSources.Contains(src))
                return false;

            normSources.Add(src);
            return true;
        }

        /// <summary>
        /// Despite the name, nothing is merged or sorted here. Input order is kept, pairs whose
        /// normalized source is invalid or already seen are dropped, and the method stops after
        /// maxHitCount accepted pairs. Because Where and Take are lazy, pairs after the limit are
        /// never normalized.
        /// </summary>
        public IReadOnlyList<SanitationTranslationPairs> ConcatAndSortFuzzyHits(IReadOnlyList<SanitationTranslationPairs> fuzzyTranslationPairs)
        {
            var normalizedSources = new HashSet<string>();
            return fuzzyTranslationPairs
                .Where(hit => ShouldIncludeFuzzyHit(hit, normalizedSources))
                .Take(maxHitCount)
                .ToList();
        }

        /// <summary>
        /// Hits are visited by start position, longest first at each start. A hit is kept when it
        /// reaches past the end of the last kept exact hit or has exactly the same span. Only 100%
        /// hits move that span, so fuzzy hits never hide others. Example: exact 0..10 is kept; 2..7
        /// is omitted because 7 is not past 10; 8..12 is kept because 12 is greater than 10.
        /// </summary>
        public IReadOnlyList<TBHit> OmitShorterTBHits(IEnumerable<TBHit> tbHits)
        {
            var omittedShorterTBHits = new List<TBHit>();
            // Starting the end at -1 lets the first hit with any non-negative end be kept.
            var previousToStart = 0;
            var previousToEnd = -1;

            foreach (var current in tbHits
                .OrderBy(h => h.StartPosInSegment)
                .ThenByDescending(h => h.LengthInSegment))
            {
                // StartPosInSegment must have a value, because Value on an empty nullable throws
                // InvalidOperationException.
                var currentStart = current.StartPosInSegment.Value;
                var currentEnd = currentStart + current.LengthInSegment;

                if (currentEnd > previousToEnd || (currentEnd == previousToEnd && currentStart == previousToStart))
                {
                    omittedShorterTBHits.Add(current);
                    if (current.MatchRate == exactMatchRate)
                    {
                        previousToStart = currentStart;
                        previousToEnd = currentEnd;
                    }
                }
            }
            return omittedShorterTBHits;
        }

        /// <summary>
        /// Returns the plain text with leading and trailing whitespace removed and each inner
        /// whitespace run reduced to its first character. It also returns whether the text has at
        /// least one character that is not whitespace, punctuation or a digit. Example: "  12, 3 "
        /// gives "12, 3", marked invalid, and "a  b" gives "a b", marked valid.
        /// </summary>
        private (string src, bool valid) GetNormalizedSource(Segment segm)
        {
            var valid = false;
            var str = segm.FinalPlainText;
            var builder = new System.Text.StringBuilder();

            foreach (var ch in str)
            {
                var isWhiteSpace = char.IsWhiteSpace(ch);
                valid |= !isWhiteSpace && !char.IsPunctuation(ch) && !char.IsDigit(ch);

                if (!isWhiteSpace)
                    builder.Append(ch);
                else if (builder.Length > 0 && !char.IsWhiteSpace(builder[builder.Length - 1]))
                    builder.Append(ch);
            }

            // At most one trailing whitespace character can remain after the loop, and this step
            // removes it.
            if (builder.Length > 0 && char.IsWhiteSpace(builder[builder.Length - 1]))
                builder.Length--;

            return (builder.ToString(), valid);
        }
    }
}
