/*
 * Computes the derived figures of a finished result in place. UpdateResults first computes the
 * equivalent character and word figures from the raw counts, then adds tag-weighted amounts to the
 * plain counts, sums the categories into Total, and finally sets each category's share of Total.
 * Because the steps add to existing values, each call adds again, so UpdateResults is meant to run
 * once per result.
 */
using System;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    public class TrackedChangesAnalysisResultAggregator
    {
        private TrackedChangesAnalysisOptions options;
        private TrackedChangesAnalysisResult result;

        public TrackedChangesAnalysisResultAggregator(
            TrackedChangesAnalysisResult result,
            TrackedChangesAnalysisOptions options)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            this.result = result;
            this.options = options;
        }

        public void UpdateResults()
        {
            calculateEquivalentChars();
            calculateEquivalentWords();
            calculateWeightedCounts();
            calculateTotal();
            calculatePercentages();
        }

        /// <summary>
        /// The equivalents are computed before tag weighting, so they use plain counts without the
        /// tag additions.
        /// </summary>
        private void calculateEquivalentChars()
        {
            var repetition = result.Details.Repetition;
            var others = result.Details.MatchOther;
            var tcHit = result.Details.MatchTc;

            // Weights are 1 for plain plus 2 for insertions and deletions of TC hits, 0.3 for all
            // repetition counts, 0.3 for exact plain, 0.6 for 95–99 plain, and 1 for plain plus 4
            // for insertions and deletions of other matches. For example, TC 100/10/5 gives 130,
            // repetition 200 gives 60, exact 50 gives 15, 95–99 10 gives 6, and other 20/1/0 gives
            // 24, for 235 in total.
            var value =
                tcHit.CharacterCount.PlainCount + (2 * (tcHit.CharacterCount.InsertionCount + tcHit.CharacterCount.DeletionCount)) +
                (0.3 * (repetition.CharacterCount.PlainCount + repetition.CharacterCount.InsertionCount + repetition.CharacterCount.DeletionCount)) +
                (0.3 * result.Details.MatchCleanExact.CharacterCount.PlainCount) +
                (0.6 * result.Details.Match95_99.CharacterCount.PlainCount) +
                (others.CharacterCount.PlainCount + (4 * (others.CharacterCount.InsertionCount + others.CharacterCount.DeletionCount)));

            // Math.Round uses banker's rounding here, so 234.5 becomes 234 and 235.5 becomes 236.
            result.Equivalent.Characters = Convert.ToInt32(Math.Round(value, 0));
        }

        private void calculateEquivalentWords()
        {
            var repetition = result.Details.Repetition;
            var others = result.Details.MatchOther;
            var tcHit = result.Details.MatchTc;

            var value =
                tcHit.WordCount.PlainCount + (2 * (tcHit.WordCount.InsertionCount + tcHit.WordCount.DeletionCount)) +
                (0.3 * (repetition.WordCount.PlainCount + repetition.WordCount.InsertionCount + repetition.WordCount.DeletionCount)) +
                (0.3 * result.Details.MatchCleanExact.WordCount.PlainCount) +
                (0.6 * result.Details.Match95_99.WordCount.PlainCount) +
                (others.WordCount.PlainCount + (4 * (others.WordCount.InsertionCount + others.WordCount.DeletionCount)));

            result.Equivalent.Words = Convert.ToInt32(Math.Round(value, 0));
        }

        /// <summary>
        /// Total is summed after weighting, so it includes the tag amounts already added to each
        /// category.
        /// </summary>
        private void calculateTotal()
        {
            result.Details.Total += result.Details.Match95_99;
            result.Details.Total += result.Details.MatchCleanExact;
            result.Details.Total += result.Details.MatchOther;
            result.Details.Total += result.Details.MatchTc;
            result.Details.Total += result.Details.Repetition;
        }

        private void calculateWeightedCounts()
        {
            var entries = result.Details;
            calculateWeightedCountsForEntry(entries.Match95_99);
            calculateWeightedCountsForEntry(entries.MatchCleanExact);
            calculateWeightedCountsForEntry(entries.MatchOther);
            calculateWeightedCountsForEntry(entries.MatchTc);
            calculateWeightedCountsForEntry(entries.Repetition);
            calculateWeightedCountsForEntry(entries.Total);
            result.TagWeights.Characters = options.TagWeightForChars;
            result.TagWeights.Words = options.TagWeightForWords;
        }

        /// <summary>
        /// The same tag count is weighted separately for characters and for words and added to each
        /// plain count.
        /// </summary>
        private void calculateWeightedCountsForEntry(TrackedChangesAnalysisEntry entry)
        {
            var weightedCharCount = calculateWeightedCount(entry, options.TagWeightForChars);
            entry.CharacterCount.PlainCount += weightedCharCount;

            var weightedWordCount = calculateWeightedCount(entry, options.TagWeightForWords);
            entry.WordCount.PlainCount += weightedWordCount;
        }

        private int calculateWeightedCount(TrackedChangesAnalysisEntry entry, double weight)
        {
            // Rounds to even: 7 tags at 0.5 give 3.5 and round to 4, while 5 tags at 0.5 give 2.5
            // and round to 2.
            return (int)Math.Round(entry.TagCount * weight);
        }

        private void calculatePercentages()
        {
            var entries = result.Details;
            calculatePercentageForEntry(entries.Match95_99);
            calculatePercentageForEntry(entries.MatchCleanExact);
            calculatePercentageForEntry(entries.MatchOther);
            calculatePercentageForEntry(entries.MatchTc);
            calculatePercentageForEntry(entries.Repetition);
            // Total's share is set to 1.0 directly rather than computed.
            entries.Total.CharacterCount.Percentage = 1.0;
            entries.Total.WordCount.Percentage = 1.0;
        }

        private void calculatePercentageForEntry(TrackedChangesAnalysisEntry entry)
        {
            var total = result.Details.Total;
            // Clamping the divisor to 1 avoids division by zero, so an empty result gives every
            // category a share of 0.
            var totalCharCount = Math.Max(total.CharacterCount.Sum, 1);
            var totalWordCount = Math.Max(total.WordCount.Sum, 1);
            entry.CharacterCount.Percentage = entry.CharacterCount.Sum / (double)totalCharCount;
            entry.WordCount.Percentage = entry.WordCount.Sum / (double)totalWordCount;
        }
    }
}
