namespace RentaZo.TMEngineWrapper
{
    /// <summary>
    /// The best hit of a temporary memory lookup.
    /// </summary>
    public class TemporaryMemoryResult
    {
        public readonly int BestHitScore;
        public readonly bool Fragments;

        public TemporaryMemoryResult(int bestHitScore, bool fragments)
        {
            BestHitScore = bestHitScore;
            Fragments = fragments;
        }
    }
}
