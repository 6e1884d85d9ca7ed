/*
 * Turns a meta value already in canonical text back into a typed model value, choosing the type
 * from the definition's ManagedType code. Parse failures never throw: each typed case falls back
 * to Text carrying the original string. With no definition the text passes through as Text, and a
 * null canonical string gives null.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>
    /// Converts the legacy meta canonical text + declared type ID into the higher-fidelity
    /// Model.MetaValue shape used by the new TermBase storage layer.
    /// </summary>
    internal static class LegacyMetaValueParser
    {
        /// <summary>
        /// Example: ManagedType 2 with "3.5" gives Real 3.5, while "abc" gives Text "abc".
        /// </summary>
        public static Model.MetaValue? Parse(string name, string canonical, LegacyMetaDefinition? def)
        {
            if (canonical is null) return null;
            if (def is null) return new Model.MetaValue.Text(name, canonical);

            switch (def.ManagedType)
                {
                    case 0: return new Model.MetaValue.Text(name, canonical);
                    case 1:
                        return long.TryParse(canonical, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)
                            ? new Model.MetaValue.Integer(name, i)
                            : new Model.MetaValue.Text(name, canonical);
                    case 2:
                        return double.TryParse(canonical, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)
                            ? new Model.MetaValue.Real(name, f)
                            : new Model.MetaValue.Text(name, canonical);
                    case 3:
                        // Only this exact pattern with a literal Z and no fractional seconds is
                        // accepted; the parsed value is marked Utc without any conversion.
                        return DateTime.TryParseExact(canonical, "yyyy-MM-ddTHH:mm:ss'Z'",
                            CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                            ? new Model.MetaValue.DateTimeUtc(name, DateTime.SpecifyKind(d, DateTimeKind.Utc))
                            : new Model.MetaValue.Text(name, canonical);
                    case 4:
                        return new Model.MetaValue.Text(name, canonical);
                    case 5:
                        // True for "1" or any casing of "true"; every other string, including "0"
                        // and empty, gives false.
                        return new Model.MetaValue.Bool(name, canonical == "1" || string.Equals(canonical, "true", StringComparison.OrdinalIgnoreCase));
                    case 6:
                        // An empty string yields no value at all rather than an empty Text.
                        return string.IsNullOrEmpty(canonical) ? null : new Model.MetaValue.Text(name, canonical);
                    case 7:
                        return new Model.MetaValue.Text(name, MapCaseSense(canonical));
                    case 8:
                        return new Model.MetaValue.Text(name, MapPartialMatch(canonical));
                    case 9:
                        return new Model.MetaValue.IntVector(name, ParseIntVector(canonical));
                    default:
                        return new Model.MetaValue.Text(name, canonical);
                }
        }

        /// <summary>
        /// Unparsable or unknown codes come back unchanged, so "1" becomes "Near" but "5" stays
        /// "5".
        /// </summary>
        private static string MapCaseSense(string canonical)
        {
            if (!int.TryParse(canonical, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v))
                return canonical;
            return v switch
            {
                0 => "Strict",
                1 => "Near",
                2 => "Insensitive",
                _ => canonical
            };
        }

        /// <summary>
        /// Same fallback rule as MapCaseSense: "50" becomes "Half", while "75" stays "75".
        /// </summary>
        private static string MapPartialMatch(string canonical)
        {
            if (!int.TryParse(canonical, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v))
                return canonical;
            return v switch
            {
                -1 => "Custom",
                0 => "Any",
                50 => "Half",
                100 => "None",
                _ => canonical
            };
        }

        /// <summary>
        /// Splits on commas and trims each part; parts that fail to parse are dropped, so "1, x,3"
        /// gives [1, 3].
        /// </summary>
        private static ImmutableArray<int> ParseIntVector(string canonical)
        {
            if (string.IsNullOrEmpty(canonical)) return ImmutableArray<int>.Empty;
            var parts = canonical.Split(',');
            var builder = ImmutableArray.CreateBuilder<int>(parts.Length);
            foreach (var p in parts)
            {
                if (int.TryParse(p.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v))
                    builder.Add(v);
            }
            return builder.ToImmutable();
        }
    }
}
