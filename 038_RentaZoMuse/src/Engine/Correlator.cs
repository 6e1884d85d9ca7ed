/*
 * Finds candidate translations by counting which target expressions share segments with each
 * source expression. The constructor turns the per-expression occurrence lists of both stores into
 * per-segment rows and averages their sizes. CreateCorrelationMatrix then walks the rows once,
 * weighting each source-target pair by row size and length fit and accumulating it in one packed
 * uint per pair. CreateDatabase finally turns each pair into a comparator score and keeps those
 * that pass the score and support limits. The calls must come in that order, and each one consumes
 * the data left by the step before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Muse.Common;


namespace RentaZo.Muse.Engine
{
    /// <summary>
    /// based on ASCII art:
    ///     - map source and target expression
    ///         srcDocuments[22] = 3,4,123433,511510
    ///         trgDocuments[511510] = 48,22
    ///     - store them in arrays
    ///     - init scalar product matrix
    ///     - loop through matrix and get best hits
    /// </summary>
    public static class CorrelationMatrixItemHandler
    {
        /// <summary>
        /// Each pair's statistics are packed into one uint: the low 16 bits count co-occurrences
        /// and the high 16 bits hold the average score per co-occurrence times 6000. This method
        /// returns the count.
        /// </summary>
        public static int GetOccurances(uint item)
        {
            return ((int) item) & 0x0000FFFF;
        }

        public static float GetScore(uint item)
        {
            // Count times stored average gives back the total score; int times uint is computed as
            // long, so it cannot overflow before the float division. Example: count 2 with high
            // half 6000 gives 2*6000/6000 = 2.0.
            float result = GetOccurances(item) * (item >> 16) / 6000.0f;
            return result;
        }

        /// <summary>
        /// This is the pruning test: an item is rare when its count or its total score is below
        /// limit, so with limit 5 a pair seen 10 times but scoring 4.2 is still rare.
        /// </summary>
        public static bool IsRareItem(uint item, int limit)
        {
            if (GetOccurances(item) < limit) return true;
            if (GetScore(item) < limit) return true;
            return false;
        }

        public static void AddOneOccuranceAndScore(ref uint item, float sc)
        {
            // The update works on the total, not the average, so the new score is spread over all
            // occurrences when the average is derived again below.
            float scNew = GetScore(item) + sc;

            uint myOcc = item & 0x0000FFFF;
            // The count saturates at 65535 instead of carrying into the score bits.
            if (myOcc < 0xffff) myOcc++;

            // Example from item 0 and sc 1.5: total 1.5, count 1, stored average 9000. Adding sc
            // 0.5 then gives total 2.0, count 2, stored average 6000.
            uint myScore = (uint) (scNew * 6000.0f / myOcc);
            // Averages above 65535/6000, about 10.92, are clamped, so the total read back later is
            // lower than the sum that was added.
            if (myScore > 0x0000FFFF) myScore = 0x0000FFFF;

            item = (myScore << 16) + myOcc;
        }
    }

    internal class Correlator
    {
        /// <summary>
        /// Holds one segment's expressions: the codes of the source and target expressions that
        /// occur in it, filled by createDocumentRows.
        /// </summary>
        private struct CodedDocumentRow
        {
            public OccurenceStore srcExpressions;
            public OccurenceStore trgExpressions;

            public void Init()
            {
                srcExpressions = new OccurenceStore();
                trgExpressions = new OccurenceStore();
            }
        }

        private Dictionary<int, ExpressionStore.MyExpression> srcExpressions;
        private Dictionary<int, ExpressionStore.MyExpression> trgExpressions;
        /// <summary>
        /// Indexed by segment number from 0 to corpusLenght-1, so every occurrence index in the
        /// stores must fall in that range.
        /// </summary>
        private CodedDocumentRow[] documentRows;
        /// <summary>
        /// Keyed by source expression code, then by target expression code; each value is a packed
        /// item as read and written by CorrelationMatrixItemHandler.
        /// </summary>
        private Dictionary<int, Dictionary<int, uint>> correlationMatrix;
        private int corpusLenght;
        private CorrelatorDetails statistics;

        public Correlator(CorrelatorDetails myStatistics, ExpressionStore store1, ExpressionStore store2,
            int myCorpusLenght)
        {
            statistics = myStatistics;
            srcExpressions = store1.Expressions;
            trgExpressions = store2.Expressions;
            corpusLenght = myCorpusLenght;

            // createDocumentRows must run first because countAvgNumofExpressions reads the rows it
            // builds.
            createDocumentRows();
            countAvgNumofExpressions();
        }

        private void countAvgNumofExpressions()
        {
            long avgSrcExpressions = 0;
            long avgTrgExpressions = 0;
            for (int i = 0; i < corpusLenght; i++)
            {
                avgSrcExpressions += documentRows[i].srcExpressions.frequency;
                avgTrgExpressions += documentRows[i].trgExpressions.frequency;
            }
            // With corpusLenght 0 both averages are 0/0 and become NaN.
            statistics.avgNumofSrcExpPerRow = (double) avgSrcExpressions / corpusLenght;
            statistics.avgNumofTrgExpPerRow = (double) avgTrgExpressions / corpusLenght;
        }

        /// <summary>
        /// Inverts the stores' data. Each expression lists the segments it occurs in, and this adds
        /// the expression's code to each of those segments' rows, once per listed occurrence.
        /// </summary>
        private void createDocumentRows()
        {
            documentRows = new CodedDocumentRow[corpusLenght];

            for (int i = 0; i < corpusLenght; i++)
            {
                documentRows[i].Init();
            }

            Dictionary<int, ExpressionStore.MyExpression> loopOnWords;

            loopOnWords = srcExpressions;
            foreach (int key in loopOnWords.Keys)
            {
                for (int i = 0; i < loopOnWords[key].frequency; i++)
                {
                    int documentIndex = loopOnWords[key].occurenceList[i];
                    documentRows[documentIndex].srcExpressions.AddOccurence(key);
                }
                // The occurrence list is dropped once it is copied, so after construction the
                // stores' expressions no longer carry it.
                loopOnWords[key].occurenceList = null;
            }

            loopOnWords = trgExpressions;
            foreach (int key in loopOnWords.Keys)
            {
                for (int i = 0; i < loopOnWords[key].frequency; i++)
                {
                    int documentIndex = loopOnWords[key].occurenceList[i];
                    documentRows[documentIndex].trgExpressions.AddOccurence(key);
                }
                loopOnWords[key].occurenceList = null;
            }
        }

        /// <summary>
        /// Fills the matrix segment by segment. Every source expression in a row is paired with
        /// every target expression in the same row. Each pair that passes the length and frequency
        /// tests adds one occurrence and a weighted score to its item.
        /// </summary>
        public void CreateCorrelationMatrix(MuseProgressHelper progressContext, int filterCutFrequencyRatio)
        {
            correlationMatrix = new Dictionary<int, Dictionary<int, uint>>(srcExpressions.Count);

            int nOfHitCandidates = 0;

            int nRemoved = 0;

            for (int documentIndex = 0; documentIndex < documentRows.Length; documentIndex++)
            {
                // Cancellation is checked every 1000 rows; on cancel the method returns with the
                // matrix only partly built.
                if (documentIndex % 1000 == 0 && progressContext.CheckCancelAndSetProgress(documentIndex, documentRows.Length))
                    return;
                
                int trgFreq = documentRows[documentIndex].trgExpressions.frequency;
                // Rows without target expressions add nothing, but they are still released below.
                if (trgFreq > 0)
                {
                    // Rows with many target expressions weigh less. With an average of 10 per row,
                    // a row with 10 gives ln(2.1)*2.5 ≈ 1.85 and a row with 100 gives ln(1.2)*2.5
                    // ≈ 0.46.
                    float weightFactor =
                        (float)
                            (Math.Log(statistics.avgNumofTrgExpPerRow/trgFreq + 1.1)*
                             2.5);

                    for (int srcIndex = 0; srcIndex < documentRows[documentIndex].srcExpressions.frequency; srcIndex++)
                    {
                        int srcExpCode = documentRows[documentIndex].srcExpressions.occurenceList[srcIndex];
                        int srcExpFreq = srcExpressions[srcExpCode].frequency;

                        // This is the expected target length for the source expression: its length
                        // scaled by the ratio of average target to average source segment length,
                        // for example 10 * 60 / 50 = 12.
                        float normLenth = (float) ((float) srcExpressions[srcExpCode].text.Length/
                                                   statistics.avgLenofSrcSegs*
                                                   statistics.avgLenofTrgSegs);

                        Dictionary<int, uint> correlationList = null;
                        if (correlationMatrix.ContainsKey(srcExpCode))
                            correlationList = correlationMatrix[srcExpCode];
                        else
                        {
                            correlationList = new Dictionary<int, uint>(32);
                            correlationMatrix.Add(srcExpCode, correlationList);
                        }

                        for (int trgIndex = 0; trgIndex < trgFreq; trgIndex++)
                        {
                            int trgExpCode = documentRows[documentIndex].trgExpressions.occurenceList[trgIndex];
                            int trgExpFreq = trgExpressions[trgExpCode].frequency;

                            // A parabola over the length gap in units of 17 characters. With
                            // expected length 12, a target of length 20 scores 1-(8/17)² ≈ 0.78. A
                            // gap over 17 makes the value negative, and the pair is skipped.
                            float lengthDiff = (float) (trgExpressions[trgExpCode].text.Length - normLenth)/17;
                            lengthDiff = 1f - (lengthDiff*lengthDiff);

                            if (lengthDiff < 0)
                                continue;

                            float score = weightFactor*lengthDiff;

                            // Targets much more frequent than the source are never recorded. With
                            // ratio 3 and a source seen 4 times, only targets seen fewer than 12
                            // times pass.
                            if (trgExpFreq < (srcExpFreq*filterCutFrequencyRatio))
                            {
                                if (correlationList.ContainsKey(trgExpCode))
                                {
                                    uint item = correlationList[trgExpCode];
                                    CorrelationMatrixItemHandler.AddOneOccuranceAndScore(ref item, score);
                                    correlationList[trgExpCode] = item;
                                }
                                else
                                {
                                    // A new item starts at 0, so after one call it holds count 1
                                    // and the pair's score.
                                    uint item = 0;
                                    CorrelationMatrixItemHandler.AddOneOccuranceAndScore(ref item, score);
                                    correlationList.Add(trgExpCode, item);
                                    nOfHitCandidates++;

                                    // Every 20,000,000 new pairs, rare items (count or total score
                                    // under 5) are removed from the whole matrix, and a garbage
                                    // collection is forced afterwards.
                                    if (nOfHitCandidates%20000000 == 0)
                                    {
                                        foreach (var curCorrelationList in correlationMatrix.Values)
                                        {
                                            // Keys are gathered first because a Dictionary cannot
                                            // be changed while its keys are being enumerated.
                                            List<int> rareCorrestationsToRemove =
                                                new List<int>(curCorrelationList.Keys.Count);
                                            foreach (var trgCode in curCorrelationList.Keys)
                                            {
                                                if (
                                                    CorrelationMatrixItemHandler.IsRareItem(curCorrelationList[trgCode], 5))
                                                    rareCorrestationsToRemove.Add(trgCode);
                                            }
                                            foreach (int trgToRemove in rareCorrestationsToRemove)
                                            {
                                                curCorrelationList.Remove(trgToRemove);
                                            }
                                            nRemoved += rareCorrestationsToRemove.Count;
                                        }

                                        GC.Collect();
                                    }
                                }
                            }
                        }
                    }
                }

                // Each row is released once it is processed, so the rows can be walked only once;
                // a second call would meet null stores.
                documentRows[documentIndex].srcExpressions = null;
                documentRows[documentIndex].trgExpressions = null;
            }
        }

        /// <summary>
        /// Writes one line per hit: source text, translation hint, score and support separated by
        /// semicolons, with a blank line after each source expression. Each hit list is sorted in
        /// place first. The hitlist keys are source expression codes and are looked up in
        /// srcExpressions.
        /// </summary>
        internal void DumpResults(TextWriter logStream, Dictionary<int, List<MuseExpression>> hitlist)
        {
            foreach (int trgCode in hitlist.Keys)
            {
                hitlist[trgCode].Sort();

                foreach (MuseExpression result in hitlist[trgCode])
                {
                    logStream.WriteLine(srcExpressions[trgCode].text + ";" + result.TranslationHint + ";" +
                                        result.Score + ";" + result.Support);
                }

                logStream.WriteLine();
            }
        }

        /// <summary>
        /// Turns the matrix into the result. For each source code and each target paired with it,
        /// the comparator gets the source frequency, the target frequency and the pair's total
        /// score. The target becomes a hit when the score is positive and its co-occurrence count
        /// reaches minimumSupport. On cancellation the method returns null and the statistics are
        /// not written.
        /// </summary>
        internal Dictionary<int, List<MuseExpression>> CreateDatabase(MuseProgressHelper progressContext,
            IComparator comparator, int minimumSupport)
        {
            Dictionary<int, List<MuseExpression>> hitlist = new Dictionary<int, List<MuseExpression>>();
            int nOfAcceptedHitCandidates = 0, nOfRejectedHitCandidates = 0;
            long totalScore = 0;
            
            // The keys are copied so that entries can be removed from the matrix inside the loop.
            List<int> loopOnWord = new List<int>(correlationMatrix.Keys);
            int index = 0;

            foreach (int trgCode in loopOnWord)
            {
                // Because of the post-increment, the check runs when index was a multiple of 1000
                // before the step, and progress is reported with the stepped value.
                if (index++%1000 == 0 && progressContext.CheckCancelAndSetProgress(index, loopOnWord.Count))
                    return null;

                List<MuseExpression> hitsForSrcExpression = null;

                Dictionary<int, uint> trgExpressionList = correlationMatrix[trgCode];

                foreach (int targetExpCode in trgExpressionList.Keys) //create  hitlist for each source expression
                {
                    int notNormalizedOccurences = CorrelationMatrixItemHandler.GetOccurances(trgExpressionList[targetExpCode]);
                    int notNormalizedOccurencesTarget = trgExpressions[targetExpCode].frequency;
                    float normalizedOccurrences =
                        CorrelationMatrixItemHandler.GetScore(trgExpressionList[targetExpCode]);

                    // When the target text differs from its lower-cased form, and the code
                    // StringHasher.GetHash gives for that form is also paired with this source,
                    // that entry's count, total score and frequency are added in. That lower-cased
                    // entry still gets its own hit when its turn comes.
                    if (comparator.UniteNormalisedScore) //unite scores of lower and uppercase expressions
                    {
                        string lowerCase = trgExpressions[targetExpCode].text;
                        string upperCase = lowerCase.ToLower();
                        if (lowerCase != upperCase)
                        {
                            int hashOfUpper = StringHasher.GetHash(upperCase);
                            if (trgExpressionList.Keys.Contains(hashOfUpper))
                            {
                                notNormalizedOccurences +=
                                    CorrelationMatrixItemHandler.GetOccurances(trgExpressionList[hashOfUpper]);
                                normalizedOccurrences +=
                                    CorrelationMatrixItemHandler.GetScore(trgExpressionList[hashOfUpper]);
                                notNormalizedOccurencesTarget += trgExpressions[hashOfUpper].frequency;
                            }
                        }
                    }

                    int score = comparator.GetScore(srcExpressions[trgCode].frequency,
                                                    notNormalizedOccurencesTarget, normalizedOccurrences);

                    // Hit lists are created only on the first accepted target, so sources with no
                    // accepted target are absent from the result.
                    if ((score > 0) && (notNormalizedOccurences >= minimumSupport))
                    {
                        if (hitsForSrcExpression == null)
                        {
                            hitsForSrcExpression = new List<MuseExpression>();
                            hitlist.Add(trgCode, hitsForSrcExpression);
                        }
                        hitsForSrcExpression.Add(new MuseExpression(trgExpressions[targetExpCode].text, score,
                                                                    notNormalizedOccurences));
                        nOfAcceptedHitCandidates++;
                        totalScore += score;
                    }
                    else
                        nOfRejectedHitCandidates++;

                    // Drops this source's row from the matrix. Removing a key that is already gone
                    // does nothing, and the inner loop keeps its own reference to the row.
                    correlationMatrix.Remove(trgCode);
                }
            }

            // resultCountofSrcExp counts the sources with at least one hit.
            statistics.acceptedHitCandidates = nOfAcceptedHitCandidates;
            statistics.rejectedHitCandidates = nOfRejectedHitCandidates;
            statistics.resultCountofSrcExp = hitlist.Keys.Count;
            statistics.totalScore = totalScore;

            return hitlist;
        }
    }
}
