/*
 * Turns typed meta values back into TBX text, in forms that MetaValueParser reads again. Numbers
 * use the invariant culture, dates are written as UTC in the first pattern the parser tries,
 * integer vectors are joined with semicolons, and value-set indexes are mapped back through the
 * definition's allowed values.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Text;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.Tbx.Internal
{
    /// <summary>
    /// Formats a <see cref="MetaValue"/> into a TBX string.
    /// </summary>
    internal static class MetaValueWriter
    {
        /// <summary>
        /// Unknown value types and unusable value-set indexes give an empty string instead of
        /// throwing.
        /// </summary>
        public static string ToText(MetaValue value, MetaDefinition? definition)
        {
            switch (value)
            {
                case MetaValue.Text tv:
                    return tv.Value ?? string.Empty;
                case MetaValue.Integer iv:
                    return iv.Value.ToString(CultureInfo.InvariantCulture);
                case MetaValue.Real r:
                    // The "R" round-trip format writes enough digits for double.TryParse to
                    // recover the same value.
                    return r.Value.ToString("R", CultureInfo.InvariantCulture);
                case MetaValue.Bool b:
                    return b.Value ? "true" : "false";
                case MetaValue.DateTimeUtc d:
                    return FormatDate(d.Value);
                case MetaValue.IntVector v:
                    return JoinInts(v.Values);
                case MetaValue.Image img:
                    // Emit the image reference id as text.
                    return img.Ref.IsNone ? string.Empty : img.Ref.Id.ToString();
                case MetaValue.ValueSet vs:
                    {
                        // A missing definition or an index outside the allowed list yields empty
                        // text.
                        if (definition is not null && vs.SelectedIndex >= 0 && vs.SelectedIndex < definition.AllowedValues.Length)
                        {
                            return definition.AllowedValues[vs.SelectedIndex] ?? string.Empty;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                default:
                    return string.Empty;
            }
        }

        public static string FormatDate(DateTime value)
        {
            // Local values are converted to UTC, but Unspecified values are only relabelled as
            // UTC, with the clock time unchanged.
            var u = value.Kind switch
            {
                DateTimeKind.Utc => value,
                DateTimeKind.Local => value.ToUniversalTime(),
                _ => DateTime.SpecifyKind(value, DateTimeKind.Utc),
            };
            return u.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For example [1, 2, 3] becomes "1;2;3", which ParseIntVector splits again; a default or
        /// empty array gives an empty string.
        /// </summary>
        private static string JoinInts(ImmutableArray<int> values)
        {
            if (values.IsDefaultOrEmpty)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            for (var i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(';');
                }
                sb.Append(values[i].ToString(CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Makes the private joining available to other callers.
        /// </summary>
        public static string JoinIntArray(ImmutableArray<int> values)
        {
            return JoinInts(values);
        }
    }
}
