using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Used to quickly get a difference between the match coverage of a fuzzy hit.
    /// </summary>
    public enum MatchCoverageType
    {
        /// <summary>
        /// If the source segment has exactly one tag, unknown gap or variable. Or none of them.
        /// </summary>
        FullSingleHit = 100,
        /// <summary>
        /// If the source segment contains many tags, unknown gaps or variables
        /// </summary>
        FullMultipleHits = 200,
        /// <summary>
        /// If the match is partial in any way, not all text parts are covered by the hit.
        /// </summary>
        NotFull = 300,

        // The names the newer callers use for the same three kinds: OneHitFull (120 FragAssSettingsControl),
        // MultipleHitFull (120), and for partial coverage checked against FragAssSettings.MinCoverage: MinCoverage (120),
        // Words (022 TranslationResultsControl), Minimal (214).
        OneHitFull = FullSingleHit,
        MultipleHitFull = FullMultipleHits,
        MinCoverage = NotFull,
        Words = NotFull,
        Minimal = NotFull
    }
}
