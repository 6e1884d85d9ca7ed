/*
 * Converts TBX text into typed meta values according to a definition's kind, and falls back to a
 * Text value when there is no definition or the text does not fit the kind. Parse is the entry
 * point and delegates to ParseBool, TryParseDate, ParseIntVector and MatchAllowed, which callers
 * can also use on their own. Problems are reported through the out warning instead of by throwing,
 * so one call yields a value and at most one warning. All number and date parsing uses the
 * invariant culture, so results do not depend on the machine's locale.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// Parses a string from TBX into a typed <see cref="MetaValue"/> given the <see cref="MetaDefinition"/> kind.
    /// </summary>
    internal static class MetaValueParser
    {
        /// <summary>
        /// Warning stays null on success. When integer, float, date or value-set text does not fit,
        /// the warning is set and the original text is kept as a Text value, so no input is lost.
        /// </summary>
        public static MetaValue Parse(string name, string text, MetaDefinition? definition, out TbxWarning? warning)
        {
            warning = null;
            // Null text is treated as empty so every branch below can rely on a non-null string.
            if (text is null)
            {
                text = string.Empty;
            }

            if (definition is null)
            {
                return new MetaValue.Text(name, text);
            }

            switch (definition.Kind)
            {
                case MetaKind.String:
                    return new MetaValue.Text(name, text);

                case MetaKind.Integer:
                    // NumberStyles.Integer accepts surrounding whitespace and a leading sign, so "
                    // -42 " gives -42; a value outside the range of long fails and falls back to
                    // text.
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integerValue))
                    {
                        return new MetaValue.Integer(name, integerValue);
                    }
                    else
                    {
                        // The warning carries line and position 0 because this class has no access
                        // to the reader's location.
                        warning = new TbxWarning(0, 0, "InvalidIntegerFormat",
                            $"'{text}' is not a valid integer for meta '{name}'.");
                        return new MetaValue.Text(name, text);
                    }

                case MetaKind.Float:
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatValue))
                    {
                        return new MetaValue.Real(name, floatValue);
                    }
                    else
                    {
                        warning = new TbxWarning(0, 0, "InvalidFloatFormat",
                            $"'{text}' is not a valid float for meta '{name}'.");
                        return new MetaValue.Text(name, text);
                    }

                case MetaKind.Bool:
                    {
                        // Bool never warns: any text that is not recognised as true simply yields
                        // false.
                        var b = ParseBool(text);
                        return new MetaValue.Bool(name, b);
                    }

                case MetaKind.DateTime:
                    if (TryParseDate(text, out var dateValue))
                    {
                        return new MetaValue.DateTimeUtc(name, dateValue);
                    }
                    else
                    {
                        warning = new TbxWarning(0, 0, "InvalidDateFormat",
                            $"'{text}' is not a valid date for meta '{name}'.");
                        return new MetaValue.Text(name, text);
                    }

                case MetaKind.IntegerVector:
                    // Items that cannot be parsed are dropped silently, so this kind never warns
                    // either.
                    return new MetaValue.IntVector(name, ParseIntVector(text));

                case MetaKind.ValueSet:
                    // Empty text with a non-empty allowed list selects index 0, the first allowed
                    // value, without a warning; empty text with no allowed values goes on to
                    // MatchAllowed, gets -1 and warns.
                    if (text.Length == 0 && definition.AllowedValues.IsDefaultOrEmpty == false)
                    {
                        return new MetaValue.ValueSet(name, 0);
                    }
                    else
                    {
                        var idx = MatchAllowed(definition, text);
                        if (idx >= 0)
                        {
                            return new MetaValue.ValueSet(name, idx);
                        }
                        else
                        {
                            warning = new TbxWarning(0, 0, "UndefinedPicklistValue",
                                $"'{text}' is not in the allowed values for meta '{name}'.");
                            // Preserve the incoming text as text rather than failing.
                            return new MetaValue.Text(name, text);
                        }
                    }

                case MetaKind.Image:
                default:
                    return new MetaValue.Text(name, text);
            }
        }

        /// <summary>
        /// The check ignores case after trimming, so " YES " and "1" give true, while "no", "2" or
        /// empty text give false.
        /// </summary>
        public static bool ParseBool(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            else
            {
                var t = text.Trim().ToLowerInvariant();
                return t == "true" || t == "1" || t == "yes" || t == "y";
            }
        }

        /// <summary>
        /// Three attempts in order: the exact UTC timestamp pattern, a date-only pattern, then a
        /// general invariant parse. Each assumes UTC when the text has no zone and adjusts the
        /// result to UTC, so date-only text yields midnight UTC.
        /// </summary>
        public static bool TryParseDate(string text, out DateTime value)
        {
            // prefer ISO 8601 with Z
            if (DateTime.TryParseExact(text, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value))
            {
                return true;
            }
            else if (DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value))
            {
                return true;
            }
            else if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value))
            {
                return true;
            }
            else
            {
                value = default;
                return false;
            }
        }

        /// <summary>
        /// Items may be separated by semicolons or commas and empty items are skipped, so "1;
        /// 2,,x,3" yields [1, 2, 3] and the x is dropped without notice.
        /// </summary>
        public static ImmutableArray<int> ParseIntVector(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return ImmutableArray<int>.Empty;
            }

            var parts = text.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var builder = ImmutableArray.CreateBuilder<int>(parts.Length);
            foreach (var p in parts)
            {
                if (int.TryParse(p.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v))
                {
                    builder.Add(v);
                }
            }
            return builder.ToImmutable();
        }

        /// <summary>
        /// Returns the index of the text among the allowed values, or -1. An exact ordinal match
        /// anywhere in the list beats a case-insensitive one: with allowed values ["low", "Low"],
        /// "Low" gets 1 from the first pass and "LOW" gets 0 from the second.
        /// </summary>
        private static int MatchAllowed(MetaDefinition def, string text)
        {
            var allowed = def.AllowedValues;
            if (allowed.IsDefaultOrEmpty)
            {
                return -1;
            }

            for (var i = 0; i < allowed.Length; i++)
            {
                if (string.Equals(allowed[i], text, StringComparison.Ordinal))
                {
                    return i;
                }
            }

            for (var i = 0; i < allowed.Length; i++)
            {
                if (string.Equals(allowed[i], text, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Unrecognised or empty text falls back to Asymmetric, the same default TermBuilder uses.
        /// </summary>
        public static CaseSensitivity ParseCaseSense(string text)
        {
            // Trimming and lower-casing let " Strict " or "STRICT" select Strict.
            switch ((text ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "strict":
                    return CaseSensitivity.Strict;
                case "insensitive":
                    return CaseSensitivity.Insensitive;
                default:
                    return CaseSensitivity.Asymmetric;
            }
        }

        /// <summary>
        /// Unrecognised or empty text falls back to Half, the same default TermBuilder uses.
        /// </summary>
        public static PartialMatch ParsePartialMatch(string text)
        {
            // Uses the same normalisation as ParseCaseSense; "half" is not listed and reaches Half
            // through the default.
            switch ((text ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "none":
                    return PartialMatch.None;
                case "any":
                    return PartialMatch.Any;
                case "custom":
                    return PartialMatch.Custom;
                default:
                    return PartialMatch.Half;
            }
        }
    }
}
