/*
 * Builds one int hash for a segment from its text, its inline tags and its tracked-change ranges,
 * using the multiply-by-31 accumulation at every step. GetHashCode first folds the insertion and
 * deletion ranges into a single change-track hash. It then starts from the text hash, folds in
 * each tag's hash at the requested attribute comparison level, and appends the change-track hash.
 * SegmentHashRequest carries every input, and null tag or range arrays are skipped.
 */
namespace RentaZo.CoreStructures
{
    using System.Linq;
    using Bridarix.Utils;
    
    static class SegmentHashCalculator
    {
        internal static int GetHashCode(SegmentHashRequest options)
        {
            int changeTrackDataHash = SegmentHashCalculator.GetChangeTrackDataHashCode(
                    options.Insertions,
                    options.Deletions,
                    options.ChangeTrackRangeEqualityMode);

            // The change-track hash is computed before the text and tags, but it is folded in
            // last, after every tag.
            return SegmentHashCalculator.getHashCode(options, changeTrackDataHash);
        }

        static int getHashCode(SegmentHashRequest options, int changeTrackDataHash)
        {
            int result = StringHasher.GetHash(options.Text);

            if (options.ITags != null)
            {
                foreach (InlineTag tag in options.ITags)
                {
                    // Tag order matters: with text hash h and tag hashes a and b, [A,B] gives
                    // (h*31+a)*31+b, while [B,A] gives (h*31+b)*31+a.
                    result = (result * 31) + tag.GetHashCodeWithOptions(options.AttrComparisonLevel);
                }
            }

            // Only a nonzero change-track hash is folded in, so a segment with no ranges hashes
            // exactly as its text and tags alone.
            if (changeTrackDataHash != 0)
            {
                result = (result * 31) + changeTrackDataHash;
            }
            return result;
        }

        static internal int GetChangeTrackRangeHashCode(ChangeTrackRange ctRange, ChangeTrackRangeComparer.EqualityMode mode)
        {
            // Example: a range with start 5 and length 3 hashes to 5*31+3 = 158 before any author
            // or timestamp is added.
            int result = ctRange.Start.Value * 31 + ctRange.Length;

            if (mode == ChangeTrackRangeComparer.EqualityMode.FullContent)
            {
                result = result * 31 + StringHasher.GetHash(ctRange.Author);
                result = result * 31 + ctRange.TimeStamp.GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// This does not take note into account (because the communication should be independent from notes).
        /// </summary>
        static internal int GetChangeTrackDataHashCode(ChangeTrackRange[] insertions, ChangeTrackRange[] deletions, ChangeTrackRangeComparer.EqualityMode ctRangeEqualityMode)
        {
            // The comparer matching the equality mode supplies each range's hash, so segments with
            // the same ranges hash alike under that mode.
            var ctRangeComparer = ChangeTrackRangeComparer.GetForEqualityMode(ctRangeEqualityMode);
            
            int result = 0;

            // Null or empty arrays add nothing, so a segment with no ranges yields 0.
            if (insertions != null)
            {
                foreach (ChangeTrackRange ctRange in insertions)
                {
                    result = (result * 31) + ctRangeComparer.GetHashCode(ctRange);
                }
            }

            // Deletions continue the same accumulator as insertions. One insertion x with no
            // deletions therefore hashes the same as one deletion x with no insertions.
            if (deletions != null)
            {
                foreach (ChangeTrackRange ctRange in deletions)
                {
                    result = (result * 31) + ctRangeComparer.GetHashCode(ctRange);
                }
            }
            
            return result;
        }
    }

    /// <summary>
    /// Carries the hash inputs. AttrComparisonLevel defaults to name, value and location comparison
    /// unless the caller sets it.
    /// </summary>
    internal class SegmentHashRequest
    {
        public InlineTag.AttributeComparisonLevel AttrComparisonLevel { get; set; } = InlineTag.AttributeComparisonLevel.NameValueLocationComparison;

        public string Text { get; set; }
        public InlineTag[] ITags { get; set; }

        public ChangeTrackRange[] Insertions { get; set; }
        public ChangeTrackRange[] Deletions { get; set; }
        public ChangeTrackRangeComparer.EqualityMode ChangeTrackRangeEqualityMode { get; set; }
    }
}
