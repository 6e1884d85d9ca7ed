/*
 * Enumerates two abbreviation kinds for segmentation rules: Abbreviation as 0 and BeforeNumber as
 * 1.
 */
namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using RentaZo.TranslationEnvironment;

    public enum AbbreviationTypes
    {
        Abbreviation = 0,
        BeforeNumber = 1
    }
}
