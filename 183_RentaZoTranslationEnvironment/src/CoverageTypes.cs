/*
 * Seven coverage levels; without explicit values they are numbered 0 to 6 in this order.
 */
namespace RentaZo.TranslationEnvironment
{
    public enum CoverageTypes { Nothing, NotAllWords, NotAllWordsButSeveral, AllWordsButSeveral, FullAndPunctuation, LargerThanDiff, Full }
}
