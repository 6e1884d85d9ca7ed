/*
 * Parses a length limit from cell text into an unsigned integer. Thousands separators are
 * accepted, and decimal text is a fallback that gets rounded to a whole number. String cells are
 * tried in the user-interface culture first.
 */
using System;
using System.Globalization;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class LengthLimitHelper
    {
        public static bool TryParse(string s, CellType? cellType, out uint result)
        {
            // For a string cell the current UI culture gets the first try; if that fails, parsing
            // goes on to the invariant-culture attempts below, as for any other cell type or a
            // null one.
            if (cellType == CellType.String)
            {
                if (uint.TryParse(s, NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out result))
                {
                    return true;
                }
                double denemableResult;
                if (double.TryParse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out denemableResult))
                {
                    // Convert.ToUInt32 rounds to the nearest integer with ties to even, so 12.5
                    // gives 12 and 12.6 gives 13.
                    result = Convert.ToUInt32(denemableResult);
                    return true;
                }
            }

            // No leading sign is allowed, so negative text fails every attempt; in the invariant
            // culture "1,234" gives 1234 here, while "1,234.6" falls through to the decimal
            // attempt and gives 1235.
            if (uint.TryParse(s, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result)
                || uint.TryParse(s, NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out result))
            {
                return true;
            }

            double result1;
            if (double.TryParse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result1)
                || double.TryParse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.CurrentUICulture, out result1))
            {
                result = Convert.ToUInt32(result1);
                return true;
            }
            return false;
        }
    }
}
