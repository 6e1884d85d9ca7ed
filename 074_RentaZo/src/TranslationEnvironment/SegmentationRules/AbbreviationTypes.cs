/*
 * Lists two abbreviation kinds, with explicit values 0 and 1.
 */
namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    public enum AbbreviationTypes
    {
        Abbreviation = 0,
        BeforeNumber = 1
    }
}
