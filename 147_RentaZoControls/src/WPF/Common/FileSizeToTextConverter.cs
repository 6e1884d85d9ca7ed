/*
 * Formats a byte count, given as a long or nullable long, as text in B, KB, MB or GB for one-way
 * binding; null becomes an empty string and other types throw.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Controls.WPF.Common
{
    public class FileSizeToTextConverter : IValueConverter
    {
        private static string sizeToText(double size)
        {
            double newSize = size;
            // Each unit is kept only while the scaled value stays at or below 800, so 900 bytes
            // shows as 0.88 KB rather than 900 B.
            int borderSize = 800;
            if (newSize <= borderSize)
            {
                return string.Format("{0} B", newSize);
            }
            newSize = Math.Round(size / 1024, 2);
            if (newSize <= borderSize)
            {
                return string.Format("{0} KB", newSize);
            }
            newSize = Math.Round(size / Math.Pow(1024, 2), 2);
            if (newSize <= borderSize)
            {
                return string.Format("{0} MB", newSize);
            }
            else
            {
                // Anything above 800 MB falls through to GB with no upper unit, e.g. 2147483648
                // bytes gives 2 GB.
                newSize = Math.Round(size / Math.Pow(1024, 3), 2);
                return string.Format("{0} GB", newSize);
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is long)
            {
                return sizeToText((long)value);
            }

            long? fileSize = value as long?;
            if (fileSize != null)
            {
                if (!fileSize.HasValue)
                {
                    return String.Empty;
                }
                return sizeToText(fileSize.Value);
            }
            // A null value reaches here because casting it to a nullable long also yields null.
            if (value == null)
            {
                return String.Empty;
            }

            throw new NotImplementedException("FileSizeToTextConverter can only convert from long or nullable long value.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
