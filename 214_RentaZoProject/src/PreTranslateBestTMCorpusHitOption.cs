/*
 * Four named options with explicit values 0 through 3; Any is the zero default.
 */
namespace RentaZo.Project
{
    public enum PreTranslateBestTMCorpusHitOption
    {
        Any = 0,
        Exact = 1,
        GoodMatch = 2,
        ExactMatchWithContext = 3
    }
}
