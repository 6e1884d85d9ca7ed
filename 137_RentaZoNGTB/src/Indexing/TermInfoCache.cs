using System.Collections.Generic;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Tokenization;

namespace RentaZo.NGTB.Indexing
{
    /// <summary>
    /// In-memory mirror of the term table, keyed by term id. Built in one
    /// forward scan at index-build time to avoid a correlated join per term.
    /// </summary>
    internal sealed class TermInfoCache
    {
        /// <summary>
        /// Keyed by term id; a later row with the same id overwrites the earlier one, so Count is
        /// the number of distinct ids.
        /// </summary>
        private readonly Dictionary<long, TermInfo> _cache = new Dictionary<long, TermInfo>();

        // Lazy follow-ups, built on first access.
        private Dictionary<long, string>? _sortKeysByEntry;
        /// <summary>
        /// The three lazy caches are reset by Load, so after a reload they are rebuilt from the
        /// new rows on next access.
        /// </summary>
        private Dictionary<string, int>? _maxTermCountsByLang;
        private List<(TermId TermId, string TermText, EntryId EntryId, string Language, TokenizedText Tokenized)>? _manualCandidates;

        internal readonly struct TermInfo
        {
            public long TermId { get; }
            public long EntryId { get; }
            public string TermText { get; }
            public string TermNormalized { get; }
            public CaseSensitivity CaseSense { get; }
            public PartialMatch PartialMatch { get; }
            public string Language { get; }
            public int TermIndex { get; }
            public string FuzzyNormalized { get; }
            public System.Collections.Immutable.ImmutableArray<int> PrefixBoundaries { get; }

            public TermInfo(
                long termId, long entryId,
                string termText, string termNorm,
                CaseSensitivity caseSense, PartialMatch partialMatch,
                string language, int termIndex,
                string fuzzyNormalized,
                System.Collections.Immutable.ImmutableArray<int> prefixBoundaries)
            {
                TermId = termId;
                EntryId = entryId;
                TermText = termText;
                TermNormalized = termNorm;
                CaseSense = caseSense;
                PartialMatch = partialMatch;
                Language = language;
                TermIndex = termIndex;
                FuzzyNormalized = fuzzyNormalized;
                PrefixBoundaries = prefixBoundaries;
            }
        }

        /// <summary>
        /// Load all terms from the store. Expects a sequence of rows in
        /// (termId, entryId, termText, termNormalized, caseSense,
        /// termPartialMatch, language, termIndex, fuzzyText, prefixBoundaries)
        /// order.
        /// </summary>
        public void Load(IEnumerable<(long, long, string, string, int, int, string, int, string, System.Collections.Immutable.ImmutableArray<int>)> rows)
        {
            // Clearing first makes Load a full replace rather than a merge with earlier rows.
            _cache.Clear();
            _sortKeysByEntry = null;
            _maxTermCountsByLang = null;
            _manualCandidates = null;
            foreach (var row in rows)
            {
                _cache[row.Item1] = new TermInfo(
                    row.Item1, row.Item2,
                    row.Item3, row.Item4,
                    (CaseSensitivity)row.Item5, (PartialMatch)row.Item6,
                    row.Item7, row.Item8,
                    row.Item9, row.Item10);
            }
        }

        /// <summary>
        /// Snapshot view over the loaded rows.
        /// </summary>
        public IEnumerable<TermSnapshot> EnumerateSnapshots()
        {
            foreach (var info in _cache.Values)
                yield return new TermSnapshot(new EntryId(info.EntryId), info.Language, info.TermIndex, info.TermText);
        }

        // Probe for the term id. Returns false when the id was not in the loaded
        // rows.
        public bool TryGet(long termId, out TermInfo info) => _cache.TryGetValue(termId, out info);

        /// <summary>
        /// Largest number of terms any one entry has in each language. With two entries in "ger"
        /// holding 3 and 1 terms, the result for "ger" is 3.
        /// </summary>
        public IReadOnlyDictionary<string, int> GetMaxTermCountsByLanguage()
        {
            if (_maxTermCountsByLang != null) return _maxTermCountsByLang;
            var counts = new Dictionary<string, Dictionary<long, int>>();
            foreach (var info in _cache.Values)
            {
                if (!counts.TryGetValue(info.Language, out var perEntry))
                {
                    perEntry = new Dictionary<long, int>();
                    counts[info.Language] = perEntry;
                }
                // A missing key leaves current at 0, so the first term of an entry stores 1.
                perEntry.TryGetValue(info.EntryId, out var current);
                perEntry[info.EntryId] = current + 1;
            }
            var max = new Dictionary<string, int>(counts.Count);
            foreach (var kv in counts)
            {
                var m = 0;
                foreach (var c in kv.Value.Values) if (c > m) m = c;
                max[kv.Key] = m;
            }
            _maxTermCountsByLang = max;
            return max;
        }

        // _manualCandidates is built sorted by normalized term text.
        public IReadOnlyList<(TermId TermId, string TermText, EntryId EntryId, string Language, TokenizedText Tokenized)> GetManualCandidates()
        {
            // Each term is tokenized once with its language's tokenizer. The list is ordered by
            // ordinal comparison of TermNormalized, not by TermText.
            if (_manualCandidates != null) return _manualCandidates;
            var all = new List<TermInfo>(_cache.Values);
            all.Sort((a, b) => string.CompareOrdinal(a.TermNormalized, b.TermNormalized));
            var results = new List<(TermId, string, EntryId, string, TokenizedText)>(all.Count);
            foreach (var info in all)
            {
                var tokenizer = TokenizerFactory.GetTokenizer(info.Language);
                // A null TermText is tokenized as empty, but the tuple keeps the null text.
                var tokenized = tokenizer.Tokenize(info.TermText ?? string.Empty);
                results.Add((new TermId(info.TermId), info.TermText, new EntryId(info.EntryId), info.Language, tokenized));
            }
            _manualCandidates = results;
            return results;
        }

        /// <summary>
        /// Maps each entry to the text of the first of its terms met during dictionary enumeration,
        /// so which term supplies the key follows enumeration order rather than TermIndex.
        /// </summary>
        public IReadOnlyDictionary<long, string> GetSortKeysByEntry()
        {
            if (_sortKeysByEntry != null) return _sortKeysByEntry;
            var map = new Dictionary<long, string>(_cache.Count);
            foreach (var info in _cache.Values)
            {
                // The first term seen wins; later terms of the same entry are ignored.
                if (!map.ContainsKey(info.EntryId))
                    map[info.EntryId] = info.TermText ?? string.Empty;
            }
            _sortKeysByEntry = map;
            return map;
        }

        public int Count => _cache.Count;
    }
}
