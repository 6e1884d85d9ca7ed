using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.NGTB.Indexing
{
    public sealed class InMemoryTrigramIndex : IFuzzyCandidateProvider
    {
        private Dictionary<Trigram, long[]> _index = new Dictionary<Trigram, long[]>();
        private Dictionary<long, int> _trigramCounts = new Dictionary<long, int>();

        /// <summary>Distinct termIds in ascending order. Populated by BuildDenseStructures.</summary>
        private long[] _denseTermIds = Array.Empty<long>();
        /// <summary>Trigram count parallel to _denseTermIds.</summary>
        private int[] _denseTrigramCounts = Array.Empty<int>();
        /// <summary>Per-trigram posting lists as indices into _denseTermIds (ascending).</summary>
        private Dictionary<Trigram, int[]> _densePostings = new Dictionary<Trigram, int[]>();

        /// <summary>
        /// Postings shorter than three chars are skipped; longer texts use only their first three
        /// chars. Replaces earlier data, but the dense structures stay stale until
        /// BuildDenseStructures runs again.
        /// </summary>
        public void Load(IReadOnlyList<(string TrigramText, long TermId)> postings, IReadOnlyList<(long TermId, int Count)> counts)
        {
            var temp = new Dictionary<Trigram, List<long>>();
            foreach (var (trigramText, termId) in postings)
            {
                if (trigramText.Length >= 3)
                {
                    var trigram = new Trigram(trigramText[0], trigramText[1], trigramText[2]);
                    if (!temp.TryGetValue(trigram, out var list))
                    {
                        list = new List<long>();
                        temp[trigram] = list;
                    }
                    list.Add(termId);
                }
            }
            _index = new Dictionary<Trigram, long[]>(temp.Count);
            foreach (var kvp in temp)
            {
                _index[kvp.Key] = kvp.Value.ToArray();
            }

            _trigramCounts = new Dictionary<long, int>(counts.Count);
            foreach (var (termId, count) in counts)
            {
                _trigramCounts[termId] = count;
            }
        }

        /// <summary>Raw lookup: returns the posting list of termIds, or null if the trigram is unknown.</summary>
        public long[]? LookupTrigram(Trigram key) =>
            _index.TryGetValue(key, out var result) ? result : null;

        public int GetTrigramCount(long termId) =>
            _trigramCounts.TryGetValue(termId, out var cnt) ? cnt : 0;

        /// <summary>Number of termIds with a loaded trigram count.</summary>
        public int TermCount => _trigramCounts.Count;

        /// <summary>Number of distinct termIds in the dense structures.</summary>
        public int DenseTermCount => _denseTermIds.Length;

        /// <summary>Distinct termIds in ascending order. Do not mutate.</summary>
        public long[] DenseTermIds => _denseTermIds;

        /// <summary>Trigram count for each entry of DenseTermIds, parallel.</summary>
        public int[] DenseTrigramCounts => _denseTrigramCounts;

        /// <summary>Indices into DenseTermIds for each query trigram. Returns null if the trigram is unknown.</summary>
        public int[]? LookupTrigramDense(Trigram key) =>
            _densePostings.TryGetValue(key, out var result) ? result : null;

        /// <summary>
        /// Builds dense term-id structures from _trigramCounts and converts the term-id
        /// postings into dense-index postings. Must be called after Load and before the
        /// dense members (LookupTrigramDense, DenseTermIds, DenseTrigramCounts, DenseTermCount) are used.
        /// </summary>
        public void BuildDenseStructures()
        {
            // Dense ids come only from the counts table, so a term with postings but no count is
            // absent from every dense posting list.
            _denseTermIds = new long[_trigramCounts.Count];
            int i = 0;
            foreach (var termId in _trigramCounts.Keys)
            {
                _denseTermIds[i++] = termId;
            }
            // Sorting makes the dense index order follow term id, so a posting list read in
            // ascending term id gives ascending dense indices.
            Array.Sort(_denseTermIds);

            var termIdToIndex = new Dictionary<long, int>(_denseTermIds.Length);
            for (int j = 0; j < _denseTermIds.Length; j++)
            {
                termIdToIndex[_denseTermIds[j]] = j;
            }

            _denseTrigramCounts = new int[_denseTermIds.Length];
            for (int j = 0; j < _denseTermIds.Length; j++)
            {
                // Always hits, since every dense id was taken from _trigramCounts' keys.
                _denseTrigramCounts[j] = _trigramCounts.TryGetValue(_denseTermIds[j], out var c) ? c : 0;
            }

            _densePostings = new Dictionary<Trigram, int[]>(_index.Count);
            foreach (var kvp in _index)
            {
                var ids = kvp.Value;
                var denseIds = new int[ids.Length];
                int wi = 0;
                for (int k = 0; k < ids.Length; k++)
                {
                    if (termIdToIndex.TryGetValue(ids[k], out var di))
                    {
                        denseIds[wi++] = di;
                    }
                }
                if (wi < denseIds.Length)
                {
                    // Trims slots left by dropped term ids, so dense lists never contain unfilled
                    // zeros.
                    Array.Resize(ref denseIds, wi);
                }
                _densePostings[kvp.Key] = denseIds;
            }
        }

        /// <summary>True when at least one term is present in the dense structures.</summary>
        public bool HasData => _denseTermIds.Length > 0;

        public List<(long TermId, int Score)> ScoreCandidates(HashSet<Trigram> segmentTrigrams, int maxCandidates = 500)
        {
            var scores = new int[_denseTermIds.Length];
            foreach (var trigram in segmentTrigrams)
            {
                var postings = LookupTrigramDense(trigram);
                if (postings == null) continue;
                foreach (var di in postings) scores[di]++;
            }
            var result = new List<(long TermId, int Score)>();
            for (int i = 0; i < scores.Length; i++)
            {
                if (scores[i] > 0) result.Add((_denseTermIds[i], scores[i]));
            }
            // Best score first; equal scores keep term-id order.
            result.Sort((a, b) => a.Score != b.Score ? b.Score.CompareTo(a.Score) : a.TermId.CompareTo(b.TermId));
            if (result.Count > maxCandidates) result.RemoveRange(maxCandidates, result.Count - maxCandidates);
            return result;
        }
    }
}
