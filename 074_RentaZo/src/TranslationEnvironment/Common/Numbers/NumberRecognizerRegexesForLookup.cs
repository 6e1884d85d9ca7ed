/*
 * Exposes the number lookup patterns and the English zero-fraction pattern through
 * INumberRecognizerRegexes; both are built once into static fields, so every instance returns the
 * same objects.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberRecognizerRegexesForLookup : INumberRecognizerRegexes
    {
        private static readonly IReadOnlyList<NumberLookupPattern> lookupRegexes;

        public IReadOnlyList<NumberLookupPattern> LookupRegexes => lookupRegexes;

        private static readonly NumberLookupPattern engZeroFractionWithMeasurement;

        public NumberLookupPattern EngZeroFractionWithMeasurement => engZeroFractionWithMeasurement;

        /// <summary>
        /// Runs once for the type, before its first use.
        /// </summary>
        static NumberRecognizerRegexesForLookup()
        {
            lookupRegexes = NumberLookupPatternBuilder.BuildForLookup();
            engZeroFractionWithMeasurement = NumberLookupPatternBuilder.BuildEngZeroFractionRegex();
        }
    }
}
