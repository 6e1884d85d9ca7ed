/*
 * Splits a log name around its last hyphen for display, and the converter parameter chooses the
 * part. "start" is the text before the last word preceding the hyphen, "mid" is that word, and
 * "end" is the hyphen and everything after it. Example: "Alpha Beta 12-34" gives "Alpha Beta ",
 * "12" and "-34".
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    internal class LogNameToStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not string fullname) return null;

            // Without a hyphen, the whole name counts as the start and the other parts are empty.
            if (!fullname.Contains("-"))
            {
                if (parameter.ToString() == "start") return fullname;
                return "";
            }

            int lastIndex = fullname.LastIndexOf('-');

            if (parameter.ToString() == "start")
            {
                string start = fullname.Substring(0, lastIndex);
                // The length of the last non-empty space-separated word is cut off the end,
                // leaving any space before it in place.
                int trimEnd = start.Split(' ').Last(x => !string.IsNullOrEmpty(x)).Length;
                return start.Substring(0, lastIndex - trimEnd);
            }

            if (parameter.ToString() == "mid")
            {
                string mid = fullname.Substring(0, lastIndex);
                string middle = mid.Split(' ').Last(x => !string.IsNullOrEmpty(x));
                return middle;
            }

            if (parameter.ToString() == "end") return fullname.Substring(lastIndex, fullname.Length - lastIndex);
            // Any other parameter returns the full name.
            return fullname;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
