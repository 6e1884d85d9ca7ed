using System;
using System.Buffers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Fuzzy
{
    // Fuzzy substring DP (Sellers 1980): weighted Levenshtein with reduced
    // insertion cost near the start and end of the segment.
    public static class LevenshteinCalculator
    {
        /// <summary>
        /// Computes the 0–100 match rate from known integer minimum cost and length.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int CalculateMatchRateFromCost(int minCost, int length)
        {
            if (length == 0) return 0;
            // Rate = 100 − cost·100/(2·length), using integer division. A cost of 4 over a 10-char
            // term gives 100 − 400/20 = 80, and the result is clamped to 0..100.
            int score = MatchRateNumerator - (minCost * MatchRateNumerator) / (length * MatchRateDenominator);
            return Math.Max(0, Math.Min(MatchRateMax, score));
        }

        /// <summary>
        /// Computes the weight array for the Sellers LD algorithm.
        /// Index 0 is fixed to cost 0 (no penalty to start matching).
        /// </summary>
        /// <param name="weights">Weight span; every cell is filled.</param>
        /// <param name="len2">Segment (outer loop) length.</param>
        /// <param name="lenDif">Length difference <c>len2 - len1</c>.</param>
        /// <param name="prefixWeight">Weight for characters near the start of segment.</param>
        /// <param name="postfixWeight">Weight for characters near the end of segment.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void ComputeWeights(
            System.Span<ushort> weights,
            int len2,
            int lenDif,
            int prefixWeight,
            int postfixWeight)
        {
            weights[0] = 0;
            // Here len2 is the column count (segment length + 1), so the postfix band starts
            // lenDif + 1 columns before the end.
            int postfixStart = len2 - lenDif - 1;
            for (int i = 1; i < weights.Length; i++)
            {
                if (i <= lenDif)
                    weights[i] = (ushort)prefixWeight;
                else if (i >= postfixStart)
                    weights[i] = (ushort)postfixWeight;
                else
                    weights[i] = (ushort)MisspellWeight;
            }
        }
        /// <summary>
        /// Computes the match rate (0–100) between a normalized segment and search term.
        /// </summary>
        public static int CalculateMatchRate(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings)
        {
            int len1 = term.Length;
            int len2 = segment.Length;

            if (len1 == 0 || len2 == 0) return 0;
            // Pairs longer than 1000 chars combined score 0 rather than being computed.
            if (len1 + len2 > TotalLengthLimit) return 0;
            // An identical slice skips the DP; any other pair scores by cost even if the cost is
            // 0.
            if (segment.SequenceEqual(term)) return MatchRateMax;

            int prefixWeight = settings.ReducedPrefixCost ? MisspellPrefixSuffixEase : MisspellWeight;
            int postfixWeight = settings.ReducedPostfixCost ? MisspellPrefixSuffixEase : MisspellWeight;
            int infixCost = settings.IncreaseInfixCost ? Mismatch : MisspellWeight;

            // A term longer than the segment gets no prefix/postfix ease.
            if (len1 > len2)
            {
                // With a term longer than the segment, lenDif is negative, so neither band would
                // apply anyway; the reset keeps every insertion at full cost.
                prefixWeight = MisspellWeight;
                postfixWeight = MisspellWeight;
            }

            int lenDif = len2 - len1;

            // Costs are held in short; a long pair near TotalLengthLimit with Mismatch 4 stays
            // well below short.MaxValue.
            var rented = ArrayPool<short>.Shared.Rent(len2 + 1);
            var rented2 = ArrayPool<short>.Shared.Rent(len1 + 1);
            var rented3 = ArrayPool<short>.Shared.Rent(len1 + 1);
            try
            {
                var weights = rented.AsSpan(0, len2 + 1);
                var prevRow = rented2.AsSpan(0, len1 + 1);
                var currRow = rented3.AsSpan(0, len1 + 1);

                // weights[0]=0 is never used as a weight lookup: the recurrence reads weights[i] only for i>=1.
                weights[0] = 0;
                for (int i = 1; i <= len2; i++)
                {
                    // The first lenDif chars of the segment and the last lenDif chars get the
                    // reduced weight, and everything else pays MisspellWeight. Note that the two
                    // bands here end one position apart from those ComputeWeights gives for the
                    // matrix walk.
                    if (i <= lenDif)
                        weights[i] = (short)prefixWeight;
                    else if (i >= len2 - lenDif)
                        weights[i] = (short)postfixWeight;
                    else
                        weights[i] = MisspellWeight;
                }

                // Base row: cost of inserting each prefix of the term into an empty segment.
                prevRow[0] = 0;
                for (int j = 1; j <= len1; j++)
                    prevRow[j] = (short)(prevRow[j - 1] + MisspellWeight);

                for (int i = 1; i <= len2; i++)
                {
                    int insWeight = weights[i];
                    // Unlike the substring search, the base column accumulates cost, so this is a
                    // full-string comparison where leading segment chars cost the insertion
                    // weight.
                    currRow[0] = (short)(prevRow[0] + insWeight);

                    for (int j = 1; j <= len1; j++)
                    {
                        int subCost = (term[j - 1] == segment[i - 1]) ? 0 : infixCost;
                        int del = prevRow[j] + insWeight;
                        int ins = currRow[j - 1] + insWeight;
                        int sub = prevRow[j - 1] + subCost;
                        int min = del;
                        if (ins < min) min = ins;
                        if (sub < min) min = sub;
                        currRow[j] = (short)min;
                    }

                    // Current row becomes previous for next outer iteration.
                    currRow.CopyTo(prevRow);
                }

                short minCost = prevRow[len1];
                // Normalizing by the shorter length rates "abc" against "abcxyz" only over 3
                // chars.
                int normalizer = Math.Min(len1, len2);
                return CalculateMatchRateFromCost(minCost, normalizer);
            }
            finally
            {
                ArrayPool<short>.Shared.Return(rented);
                ArrayPool<short>.Shared.Return(rented2);
                ArrayPool<short>.Shared.Return(rented3);
            }
        }
        /// <summary>
        /// Cheap upper bound on the rate <see cref="FindSubstringMatches(ReadOnlySpan{char}, ReadOnlySpan{char}, LevenshteinSettings, SellersWorkspace, System.Span{FuzzyHit})"/>
        /// can give: each term char the segment lacks (counted as a multiset) costs at least the
        /// reduced weight.
        /// </summary>
        public static int ScreenMatchRate(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings)
        {
            if (term.Length == 0 || segment.Length == 0) return 0;
            var available = new Dictionary<char, int>();
            foreach (var c in segment)
                available[c] = available.TryGetValue(c, out var n) ? n + 1 : 1;
            int missing = 0;
            foreach (var c in term)
            {
                if (available.TryGetValue(c, out var n) && n > 0) available[c] = n - 1;
                else missing++;
            }
            return CalculateMatchRateFromCost(missing * MisspellPrefixSuffixEase, term.Length);
        }
        /// <summary>
        /// Finds all substring matches of a search term within a segment.
        /// </summary>
        /// <param name="segment">The segment string (already char-mapped and case-folded if needed).</param>
        /// <param name="term">The search term (already char-mapped and case-folded if needed).</param>
        /// <param name="settings">Sensitivity settings.</param>
        /// <param name="workspace">Caller-owned scratch matrix. Lets the batch path
        /// thread one <see cref="SellersWorkspace"/> through many LD calls to
        /// amortise array allocation across segments.</param>
        /// <param name="results">Target span for the hits. Stops producing once full.</param>
        /// <returns>The number of hits written to <paramref name="results"/>.</returns>
        public static int FindSubstringMatches(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings,
            SellersWorkspace workspace,
            System.Span<FuzzyHit> results)
        {
            // Hits overlapping an earlier hit are absorbed into the earlier record.
            return FindMatchesCore(segment, term, settings, workspace, results, mergeAdjacent: true);
        }

        /// <summary>
        /// Collects every candidate alignment produced by the LD traceback,
        /// including overlapping ones. The batch path uses this and decides
        /// itself what to keep.
        /// </summary>
        public static int CollectMatches(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings,
            SellersWorkspace workspace,
            System.Span<FuzzyHit> results)
        {
            return FindMatchesCore(segment, term, settings, workspace, results, mergeAdjacent: false);
        }

        /// <summary>
        /// Core LD walk shared by <see cref="FindSubstringMatches(ReadOnlySpan{char}, ReadOnlySpan{char}, LevenshteinSettings, SellersWorkspace, System.Span{FuzzyHit})"/> and
        /// <see cref="CollectMatches(ReadOnlySpan{char}, ReadOnlySpan{char}, LevenshteinSettings, SellersWorkspace, System.Span{FuzzyHit})"/>.
        /// Fills the (term+1)×(segment+1) cost matrix in the workspace, picks
        /// the lowest end cost on the last row and traces back every end
        /// column that reaches it.
        /// </summary>
        private static int FindMatchesCore(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings,
            SellersWorkspace workspace,
            System.Span<FuzzyHit> results,
            bool mergeAdjacent)
        {
            int termLen = term.Length;
            int segLen = segment.Length;
            if (termLen == 0 || segLen == 0) return 0;
            // Terms over 256 chars are never searched.
            if (termLen > MaxTermLength) return 0;

            // Term is a prefix of segment and occurs nowhere later → exact match
            // starting at offset 0, full marks, no DP needed.
            if (segment.StartsWith(term) && segment.Slice(1).IndexOf(term) < 0)
            {
                if (results.Length > 0)
                {
                    results[0] = new FuzzyHit(0, termLen, MatchRateMax);
                    return 1;
                }
                return 0;
            }

            int prefixWeight = settings.ReducedPrefixCost ? MisspellPrefixSuffixEase : MisspellWeight;
            int postfixWeight = settings.ReducedPostfixCost ? MisspellPrefixSuffixEase : MisspellWeight;
            int infixCost = settings.IncreaseInfixCost ? Mismatch : MisspellWeight;

            // Rows walk the term, columns walk the segment.
            int rows = termLen + 1;
            int cols = segLen + 1;
            int lenDif = cols - rows;
            // With the term longer than the segment, lenDif is negative and all insertions use the
            // full weight.
            if (rows > cols)
            {
                prefixWeight = MisspellWeight;
                postfixWeight = MisspellWeight;
            }

            // ushort cells: costs saturate at 65535 silently if term length × per-step cost ever
            // exceeds it; MaxTermLength keeps that unreachable for the term axis.
            int matrixSize = rows * cols;
            int weightSize = Math.Max(rows, cols);

            var matrix = workspace.GetMatrix(matrixSize);
            var weights = workspace.GetWeights(weightSize);

            ComputeWeights(weights, cols, lenDif, prefixWeight, postfixWeight);

            // First row: a match may start anywhere in the segment at no cost.
            for (int col = 0; col < cols; col++)
                matrix[col] = 0;

            // First column: each skipped term character costs a plain insertion.
            for (int row = 1; row < rows; row++)
                matrix[cols * row] = (ushort)(matrix[cols * (row - 1)] + MisspellWeight);

            for (int row = 1; row < rows; row++)
            {
                int termChar = term[row - 1];
                int currRow = cols * row;
                int prevRow = cols * (row - 1);
                for (int col = 1; col < cols; col++)
                {
                    int weight = weights[col];
                    // Vertical (skip a term char) and horizontal (skip a segment char) steps both
                    // use the segment column's weight.
                    int min = matrix[prevRow + col] + weight;
                    int left = matrix[currRow + col - 1] + weight;
                    if (left < min) min = left;
                    int diag = matrix[prevRow + col - 1] + (termChar == segment[col - 1] ? 0 : infixCost);
                    if (diag < min) min = diag;
                    matrix[currRow + col] = (ushort)min;
                }
            }

            // Lowest end cost on the last row, skipping the first termLen/2
            // columns.
            int scanRow = rows - 1;
            // End columns before termLen/2 + 1 are ignored, so a match can't end too early to
            // cover at least half the term. A 6-char term skips the columns up to 3.
            int firstCol = termLen / 2 + 1;
            int scanBase = cols * scanRow;
            ushort bestCost = ushort.MaxValue;
            for (int t = firstCol; t < cols; t++)
            {
                ushort cost = matrix[scanBase + t];
                if (cost < bestCost) bestCost = cost;
            }

            // Only reachable when firstCol ≥ cols, that is, a segment no longer than half the
            // term.
            if (bestCost == ushort.MaxValue) return 0;
            // Rated against the term length, not the matched span length.
            int bestMatchRate = CalculateMatchRateFromCost(bestCost, termLen);
            if (bestMatchRate < settings.MinMatchRate) return 0;

            // Emit every end column tied at the best cost.
            int writeCount = 0;
            for (int t = firstCol; t < cols; t++)
            {
                // Every column tied at the best cost is traced. Adjacent end columns of one
                // occurrence often tie, which is why CollectMatches can return overlapping hits.
                if (matrix[scanBase + t] > bestCost) continue;
                if (writeCount >= results.Length) break;

                // Start-position backpropagation.
                int startPos = TraceBack(matrix, cols, rows, t, segment);
                int length = t - startPos;
                if (mergeAdjacent && writeCount > 0)
                {
                    ref var prev = ref results[writeCount - 1];
                    if (startPos < prev.Offset + prev.Length)
                    {
                        // All hits share bestMatchRate, so this comparison never replaces a kept
                        // hit; overlapping ties are simply skipped.
                        if (bestMatchRate <= prev.MatchRate) continue;
                        prev = new FuzzyHit(startPos, length, bestMatchRate);
                        continue;
                    }
                }
                results[writeCount++] = new FuzzyHit(startPos, length, bestMatchRate);
            }
            return writeCount;
        }

        /// <summary>
        /// Allocating convenience overload. Owns its own workspace and result
        /// list; the batch path uses the span-based overload above.
        /// </summary>
        public static List<FuzzyHit> FindSubstringMatches(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings)
        {
            var workspace = new SellersWorkspace();
            // At most 16 merged hits; more are dropped without notice.
            Span<FuzzyHit> buf = stackalloc FuzzyHit[16];
            int n = FindSubstringMatches(segment, term, settings, workspace, buf);
            var result = new List<FuzzyHit>(n);
            for (int i = 0; i < n; i++) result.Add(buf[i]);
            return result;
        }

        /// <summary>
        /// Allocating convenience overload of CollectMatches;
        /// returns every candidate alignment (including overlapping ones).
        /// </summary>
        public static List<FuzzyHit> CollectMatches(
            ReadOnlySpan<char> segment,
            ReadOnlySpan<char> term,
            LevenshteinSettings settings)
        {
            var workspace = new SellersWorkspace();
            // At most 32 raw alignments; more are dropped without notice.
            Span<FuzzyHit> buf = stackalloc FuzzyHit[32];
            int n = CollectMatches(segment, term, settings, workspace, buf);
            var result = new List<FuzzyHit>(n);
            for (int i = 0; i < n; i++) result.Add(buf[i]);
            return result;
        }

        /// <summary>
        /// Traces the optimal path backwards from a chosen end column,
        /// returning the start column. Prefers the diagonal step; takes the
        /// vertical step when it is no costlier and the segment character is
        /// a space, and the horizontal step when it is strictly cheaper.
        /// </summary>
        private static int TraceBack(
            System.Span<ushort> matrix,
            int cols,
            int rows,
            int endPos,
            ReadOnlySpan<char> segment)
        {
            int r = rows - 1;   // current row (term index).
            int c = endPos;    // current column (returned as the start).
            while (r >= 1)
            {
                int rUp = r - 1;
                int sIdx = c - 1;
                int chosenR = rUp;
                // At column 0, sIdx is -1, so the diagonal step stays in column 0.
                int chosenC = sIdx >= 0 ? sIdx : c;
                int chosen = matrix[cols * chosenR + chosenC];
                // Vertical preference.
                if (r > 0 && matrix[cols * rUp + c] <= chosen)
                {
                    if (c > 0 && segment[sIdx] == ' ')
                    {
                        chosenR = rUp; chosenC = c; chosen = matrix[cols * chosenR + chosenC];
                    }
                }
                // Horizontal: prefer if cheaper than the chosen step.
                if (c > 0 && matrix[cols * r + sIdx] < chosen)
                {
                    chosenR = r; chosenC = sIdx;
                }
                r = chosenR;
                c = chosenC;
            }
            // The loop stops on the first row, so c is the start column, read as a start offset
            // into the segment.
            return c;
        }

        // --- cost constants ---

        /// <summary>Reduced insertion cost near the start or end of the segment.</summary>
        private const int MisspellPrefixSuffixEase = 1;

        // --- match rate calculation constants ---
        /// <summary>Match rate numerator multiplier.</summary>
        private const int MatchRateNumerator = 100;

        /// <summary>Match rate denominator multiplier (2× length).</summary>
        private const int MatchRateDenominator = 2;

        /// <summary>Maximum match rate clamp.</summary>
        private const int MatchRateMax = 100;

        /// <summary>Mismatch cost (substitution between two different char codes).</summary>
        private const int Mismatch = 4;

        /// <summary>
        /// Default insertion penalty when prefix/postfix rules don't apply.
        /// </summary>
        private const int MisspellWeight = 2;

        /// <summary>Upper bound on the LD input size. Pairs above are skipped.</summary>
        private const int TotalLengthLimit = 1000;

        /// <summary>Longest term the substring search accepts.</summary>
        private const int MaxTermLength = 256;
    }
}
