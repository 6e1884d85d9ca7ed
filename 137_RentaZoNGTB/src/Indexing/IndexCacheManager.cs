using System;
using System.Collections.Generic;
using System.Data.Common;
using RentaZo.NGTB.Indexing;
using RentaZo.NGTB.Model;
using RentaZo.NGTB.Storage;

namespace RentaZo.NGTB.Indexing
{
    /// <summary>
    /// Holds the per-main-language caches. All five dictionaries are filled together under _lock,
    /// so a language present in _wordIndexes is present in all of them.
    /// </summary>
    internal sealed class IndexCacheManager
    {
        private readonly IndexStore _store;
        private readonly object _lock = new object();

        private readonly Dictionary<string, InMemoryWordIndex> _wordIndexes = new Dictionary<string, InMemoryWordIndex>();
        private readonly Dictionary<string, AffixTrie> _prefixTries = new Dictionary<string, AffixTrie>();
        private readonly Dictionary<string, AffixTrie> _suffixTries = new Dictionary<string, AffixTrie>();
        private readonly Dictionary<string, InMemoryTrigramIndex> _trigramIndexes = new Dictionary<string, InMemoryTrigramIndex>();
        private readonly Dictionary<string, TermInfoCache> _termInfoCaches = new Dictionary<string, TermInfoCache>();

        public IndexCacheManager(IndexStore store)
        {
            _store = store;
        }

        public IWordIndex GetWordIndex(DbConnection conn, string lang) => Loaded(conn, lang, _wordIndexes);

        public IAffixLookup GetPrefixLookup(DbConnection conn, string lang) => Loaded(conn, lang, _prefixTries);

        public AffixTrie GetSuffixTrie(DbConnection conn, string lang) => Loaded(conn, lang, _suffixTries);

        public IFuzzyCandidateProvider GetFuzzyCandidateProvider(DbConnection conn, string lang) => Loaded(conn, lang, _trigramIndexes);

        internal TermInfoCache GetTermInfoCache(DbConnection conn, string lang) => Loaded(conn, lang, _termInfoCaches);

        // Loads the language's caches if needed and reads one of them, both under the lock, so an
        // Invalidate cannot remove the key between load and read.
        private T Loaded<T>(DbConnection conn, string lang, Dictionary<string, T> caches)
        {
            string mainLang = IndexBuilder.GetMainLang(lang);
            lock (_lock)
            {
                EnsureLoaded(conn, mainLang);
                return caches[mainLang];
            }
        }

        /// <summary>Maximum term count per language across the selected languages, merged from the
        /// per-language in-memory caches (no SQL GROUP BY).</summary>
        public IReadOnlyDictionary<string, int> GetMaxTermCounts(DbConnection conn, IEnumerable<string> languages)
        {
            var result = new Dictionary<string, int>();
            if (languages == null) return result;
            foreach (var lang in languages)
            {
                if (string.IsNullOrEmpty(lang)) continue;
                var cache = GetTermInfoCache(conn, lang);
                foreach (var kv in cache.GetMaxTermCountsByLanguage())
                {
                    // Keeps the largest count per language when several selected languages report
                    // the same key.
                    if (!result.TryGetValue(kv.Key, out var current) || kv.Value > current)
                        result[kv.Key] = kv.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// A null list clears every language; otherwise only the named main languages are dropped
        /// and rebuilt on next access.
        /// </summary>
        public void Invalidate(IEnumerable<string>? languages = null)
        {
            lock (_lock)
            {
                if (languages == null)
                {
                    _wordIndexes.Clear();
                    _prefixTries.Clear();
                    _suffixTries.Clear();
                    _trigramIndexes.Clear();
                    _termInfoCaches.Clear();
                    return;
                }

                foreach (var lang in languages)
                {
                    if (string.IsNullOrEmpty(lang)) continue;
                    var mainLang = IndexBuilder.GetMainLang(lang);
                    _wordIndexes.Remove(mainLang);
                    _prefixTries.Remove(mainLang);
                    _suffixTries.Remove(mainLang);
                    _trigramIndexes.Remove(mainLang);
                    _termInfoCaches.Remove(mainLang);
                }
            }
        }

        public void Preload(DbConnection conn, IEnumerable<string>? languages)
        {
            if (languages == null) return;

            foreach (var lang in languages)
            {
                if (string.IsNullOrEmpty(lang)) continue;
                var cache = GetTermInfoCache(conn, lang);
                // Materialize the lazy sort-key index now so the
                // first search doesn't pay the full-corpus sort cost.
                cache.GetSortKeysByEntry();
            }

            WarmStatementCache(conn);
        }

        /// <summary>
        /// On a freshly opened connection, the first statement execution
        /// pays a one-time preparation overhead.
        /// Run a tiny dummy select now so the first search doesn't inherit that.
        /// </summary>
        private static void WarmStatementCache(DbConnection conn)
        {
            try
            {
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT id FROM Entry ORDER BY id LIMIT 1";
                using var reader = cmd.ExecuteReader();
                while (reader.Read()) { /* drain */ }
            }
            catch
            {
                /* warm-up failure is non-fatal; first real search just bears the cost */
            }
        }

        private void EnsureLoaded(DbConnection conn, string mainLang)
        {
            lock (_lock)
            {
                // The word index is the marker for "loaded", so it is the check that gates
                // building the rest.
                if (_wordIndexes.ContainsKey(mainLang)) return;

                // Build word index
                var wordIndex = new InMemoryWordIndex();
                // Stored after the other caches are built, so a failed later load leaves no marker set.
                wordIndex.Load(_store.LoadWordIndex(conn, mainLang));

                // Passed to both affix tries as their construction parameter.
                int maxWords = 20;
                var termInfos = _store.LoadTermInfo(conn, mainLang);
                var prefixTrie = new AffixTrie(maxWords);
                var suffixTrie = new AffixTrie(maxWords);
                var normalizedTexts = _store.LoadNormalizedTermTexts(conn, mainLang);
                IndexBuilder.BuildAffixTries(normalizedTexts, prefixTrie, suffixTrie);

                foreach (var (_, _, _, normalizedText, _, partialMatchIndex, _, _, _, prefixBoundaries) in termInfos)
                {
                    // Only terms with custom partial matching and at least one boundary add stems
                    // to the prefix trie, mirroring the extra rows IndexTerm writes.
                    if (partialMatchIndex != (int)PartialMatch.Custom || prefixBoundaries.IsDefaultOrEmpty)
                        continue;

                    foreach (var stem in IndexBuilder.ComputeStems(normalizedText, mainLang, prefixBoundaries))
                    {
                        prefixTrie.AddWord(stem.AsSpan());
                    }
                }

                _prefixTries[mainLang] = prefixTrie;
                _suffixTries[mainLang] = suffixTrie;

                // Build trigram index keyed by termId (independent of word index).
                var trigramIndex = new InMemoryTrigramIndex();
                var (postings, counts) = _store.LoadTrigramIndex(conn, mainLang);
                trigramIndex.Load(postings, counts);
                // Must follow Load, since the dense arrays are derived from the loaded postings
                // and counts.
                trigramIndex.BuildDenseStructures();
                _trigramIndexes[mainLang] = trigramIndex;

                // Build per-language term info cache from the already-loaded rows.
                var termInfoCache = new TermInfoCache();
                // Reuses the rows read for the stems instead of querying again.
                termInfoCache.Load(termInfos);
                _termInfoCaches[mainLang] = termInfoCache;
                _wordIndexes[mainLang] = wordIndex;
            }
        }
    }
}
