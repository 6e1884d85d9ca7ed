/*
 * Builds the ordered lists of number regexes used for QA and for lookup. Most patterns join the
 * shared currency-and-sign prefix, a fraction pattern from NumberLookupPatternConstants and an
 * optional unit suffix built from a sorted list of units. The default unit suffix is built once,
 * on first use. BuildForQA uses the caller's units when given, adds a date pattern, and adds a
 * zero-fraction pattern for the "eng" target. BuildForLookup always uses the default units, starts
 * with enclosed numerals and has no date pattern.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public static class NumberLookupPatternBuilder
    {
        /// <summary>
        /// Joins the pre-number symbols into one string so they can sit inside a character class.
        /// </summary>
        private static readonly string preNumberSymbols = string.Join("", NumberRecognizerPunctuationConstants.PreNumberSymbols);
        /// <summary>
        /// Lookbehind for zero to three letters in front of the currency; the doubled braces keep
        /// the quantifier braces through string interpolation.
        /// </summary>
        private static readonly string positiveLookbehindForLettersInFrontOfCurrencies = $"(?<=[{NumberLookupPatternConstants.Letters}]{{0,3}})";
        /// <summary>
        /// At most one pre-number symbol followed by at most one dash, plus-minus or plus sign, in
        /// that order.
        /// </summary>
        private static readonly string currencyAndSign = positiveLookbehindForLettersInFrontOfCurrencies + $"[{preNumberSymbols}]{{0,1}}[{NumberLookupPatternConstants.Dashes}\\u00b1\\+]{{0,1}}";
        /// <summary>
        /// Lazy builds the sorted default unit suffix once, on first access, and in its default
        /// mode only one thread runs the factory.
        /// </summary>
        private static readonly Lazy<string> defaultMeasurementListSorted = new Lazy<string>(() => BuildMeasurementRegex(new MeasurementUnitSorter().SortUnits(NumberLookupPatternConstants.DefaultMeasurementList)));

        public static IReadOnlyList<NumberLookupPattern> BuildForQA(string measurements, string targetLang)
        {
            // Units are split on ';', trimmed, escaped, deduplicated and ordered so that a unit
            // comes before any unit it begins with; null or whitespace input falls back to the
            // default suffix.
            var sortMeasurements = new MeasurementUnitSorter().SortUnits(measurements);
            var measurementsRegex = string.IsNullOrWhiteSpace(measurements)  
                                    ? DefaultMeasurementListRegex
                                    : BuildMeasurementRegex(sortMeasurements); 
 
            // Capacity 9 fits the base list, and the "eng" case adds a tenth entry.
            var numberPatterns = new List<NumberLookupPattern>(9)
            {
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.UngroupedFractionsForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.UnGrouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions1ForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions2ForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions3ForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions4ForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions5ForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions6ForQa + measurementsRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(NumberLookupPatternConstants.NumericSequenceWithDotsAndCommas, RegexOptions.Compiled), NumberHit.NumberType.Other),
                new NumberLookupPattern(new Regex(NumberLookupPatternConstants.Date, RegexOptions.Compiled), NumberHit.NumberType.Date),
            };

            // Only ENG has intentional number+measurement patterns like "0 cubic meters".
            // We add a separate language-specific zero-fraction pattern rather than changing the generic currency-and-sign regex.
            if (targetLang == "eng")
            {
                // Uses the same unit suffix as the other QA patterns, so custom units apply here
                // too.
                numberPatterns.Add(BuildEngZeroFractionRegex(measurementsRegex));
            }

            return numberPatterns;
        }

        public static IReadOnlyList<NumberLookupPattern> BuildForLookup()
        {
            // Unlike the QA list, this one starts with enclosed numerals as Symbols, uses only the
            // default units and ends without a date pattern.
            var numberPatterns = new List<NumberLookupPattern>(9)
            {
                new NumberLookupPattern(new Regex(NumberLookupPatternConstants.EnclosedNumerals, RegexOptions.Compiled), NumberHit.NumberType.Symbols),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.UngroupedFractionsForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.UnGrouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions1ForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions2ForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions3ForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions4ForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions5ForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(currencyAndSign + NumberLookupPatternConstants.GroupedFractions6ForLookup + DefaultMeasurementListRegex, RegexOptions.Compiled), NumberHit.NumberType.Grouped),
                new NumberLookupPattern(new Regex(NumberLookupPatternConstants.NumericSequenceWithDotsAndCommas, RegexOptions.Compiled), NumberHit.NumberType.Other)
            };
            return numberPatterns;
        }

        /// <summary>
        /// With no argument the default unit suffix is used, and the pattern is always reported as
        /// UnGrouped.
        /// </summary>
        public static NumberLookupPattern BuildEngZeroFractionRegex(string measurementRegex = null)
        {
            if (measurementRegex == null)
            {
                measurementRegex = DefaultMeasurementListRegex;
            }

            var pattern = currencyAndSign + NumberLookupPatternConstants.EngZeroFraction + measurementRegex;
            return new NumberLookupPattern(new Regex(pattern, RegexOptions.Compiled), NumberHit.NumberType.UnGrouped);
        }

        public static string DefaultMeasurementListRegex => defaultMeasurementListSorted.Value;

        /// <summary>
        /// The whole suffix is optional: an optional whitespace, one unit from the list, then a
        /// lookahead for the end, a word boundary, punctuation or whitespace, so a unit is not
        /// taken from the start of a longer word.
        /// </summary>
        private static string BuildMeasurementRegex(string sortedMeasurements)
        {
            return $@"(\s?(({sortedMeasurements})(?=$|\b|\p{{P}}|\s))){{0,1}}";
        }
    }
}
