/*
 * Codes that the number-formatting checks pass to the recorder. Values 61 to 69 cover plain number
 * problems. Values 301 to 309 come in added, removed and changed triples for measurements,
 * entities and dates, which match the handlers' GetErrorCode switches.
 */
namespace RentaZo.QA.Checkers.NumberFormatting;


internal static class NumberFormattingErrorCodes
{
    /// <summary>
    /// These are static readonly rather than const, so callers read the values at run time instead
    /// of compiling them in.
    /// </summary>
    public static readonly int NonStandardNumberFormatInTarget = 61;
    public static readonly int NumbersDoNotMatch = 62;
    public static readonly int NumberMissingFromTarget = 63;
    public static readonly int ExtraNumberInTarget = 64;
    public static readonly int FullWidthDigitInTarget = 65;
    public static readonly int StrictFormatsNotMatching = 67;
    public static readonly int DifferentNumberFormats = 68;
    public static readonly int TargetNumberShouldBeGrouped = 69;

    public static readonly int MeasurementAdded = 301;
    public static readonly int MeasurementRemoved = 302;
    public static readonly int MeasurementChanged = 303;
    public static readonly int EntitiesAdded = 304;
    public static readonly int EntitiesRemoved = 305;
    public static readonly int EntitiesChanged = 306;
    public static readonly int DatesAdded = 307;
    public static readonly int DatesRemoved = 308;
    public static readonly int DatesChanged = 309;
}
