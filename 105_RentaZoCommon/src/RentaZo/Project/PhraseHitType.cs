namespace RentaZo.Project
{
    /// <summary>
    /// The match-rate codes of hits that are no TM match percentage, written from the calls of
    /// the older PostTranslationCountInfo.Step (src/RentaZo/Project/StatisticsResult.cs, RentaZo.Project.Legacy).
    /// The values are the codes that the built RentaZo.Project.StatisticsResult (214) routes the same way:
    /// -100 and -200 to AutoProagated, -300 to Fragments.
    /// </summary>
    public enum PhraseHitType
    {
        AutoPropagatedExact = -100,
        AutoPropagatedFuzzy = -200,
        FromInternalFragment = -300
    }
}
