/*
 * Groups word-index rows into arrays keyed by (position, word hash), so a lookup is a single
 * dictionary probe. Load builds the whole map in a local dictionary and assigns it to the field
 * only at the end. A Lookup made while Load runs therefore sees the previous complete map.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.NGTB.Indexing
{
    /// <summary>
    /// Per-(position, hash) bucket of WordIndexEntry. The primary key is defined
    /// by the dictionary key (position + hash); each entry consists of the
    /// non-key columns of a row.
    /// </summary>
    public sealed class InMemoryWordIndex : IWordIndex
    {
        public readonly struct WordIndexEntry
        {
            public long TermId { get; }
            public int WordCount { get; }
            public bool IsFirstWord { get; }

            public WordIndexEntry(long termId, int wordCount, bool isFirstWord)
            {
                TermId = termId;
                WordCount = wordCount;
                IsFirstWord = isFirstWord;
            }
        }

        private Dictionary<(int Position, uint Hash), WordIndexEntry[]> _index =
            new Dictionary<(int Position, uint Hash), WordIndexEntry[]>();

        /// <summary>
        /// Rows are not deduplicated: repeated (position, hash, term) rows each add an entry, and
        /// entries keep the order in which the rows arrived.
        /// </summary>
        public void Load(IEnumerable<(long TermId, uint Hash, int Position, bool IsFirstWord, int WordCount)> rows)
        {
            var temp = new Dictionary<(int Position, uint Hash), List<WordIndexEntry>>();
            foreach (var (termId, hash, position, isFirstWord, wordCount) in rows)
            {
                var entry = new WordIndexEntry(termId, wordCount, isFirstWord);
                var key = (position, hash);
                if (!temp.TryGetValue(key, out var list))
                {
                    list = new List<WordIndexEntry>();
                    temp[key] = list;
                }
                list.Add(entry);
            }
            var index = new Dictionary<(int, uint), WordIndexEntry[]>(temp.Count);
            foreach (var kvp in temp)
            {
                index[kvp.Key] = kvp.Value.ToArray();
            }
            // The new map replaces the old one entirely, so anything loaded before is dropped, not
            // merged.
            _index = index;
        }

        /// <summary>
        /// An unknown (position, hash) pair yields a shared empty array, never null, so callers can
        /// iterate without checking.
        /// </summary>
        public IReadOnlyList<WordIndexEntry> Lookup(int position, uint wordHash) =>
            _index.TryGetValue((position, wordHash), out var result) ? result : Array.Empty<WordIndexEntry>();
    }
}
