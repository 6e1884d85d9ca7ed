using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    /// <summary>
    /// Contains the algorithm for counting fuzzy match scores.
    /// </summary>
    public class FuzzyScoreCalculator : IFuzzyScoreCalculator
    {
        /// <summary>
        /// Calculates the fuzzy score for two optimized segments.
        /// </summary>
        public uint CalculateFuzzyScore(Segment segment1, Segment segment2, string langCode)
        {
            // The score comes entirely from SegmentDistanceCalculator; this class only puts it
            // behind IFuzzyScoreCalculator.
            return SegmentDistanceCalculator.CalculateFuzzyScore(segment1, segment2, langCode);
        }
    }
}
