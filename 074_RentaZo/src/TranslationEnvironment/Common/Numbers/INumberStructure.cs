/*
 * Declares a number split into body, decimals, sign, currency and trailing text, with its original
 * group type and an optional numeric value.
 */
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberStructure
    {
        FormattedString NumberBody { get; }
        FormattedString Decimals { get; }
        FormattedChar Sign { get; }
        FormattedChar Currency { get; }
        FormattedString AfterNumber { get; }
        NumberHit.NumberType OriginalGroupType { get; }
        decimal? NumericValue { get; }
    }
}
