/*
 * Exposes a read-only list of number lookup patterns plus one separately named pattern.
 */
using RentaZo.Languages;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberRecognizerRegexes
    {
        IReadOnlyList<NumberLookupPattern> LookupRegexes { get; }
        NumberLookupPattern EngZeroFractionWithMeasurement { get; }
    }
}
