/*
 * One-way WPF converter that turns a byte severity into one of three images, each supplied through
 * a property.
 */
using System ;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class SeverityConverter : IValueConverter
    {
        public BitmapImage ImageInfo { get; set; }
        public BitmapImage ImageWarning { get; set; }
        public BitmapImage ImageError { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check runs on every conversion, so a missing image fails at binding time rather
            // than when the converter is set up.
            if (ImageInfo == null || ImageWarning == null || ImageError == null)
            { throw new InvalidOperationException("One of the images is not set. You have to set all three images before using this converter."); }

            // The value must be a boxed byte, because unboxing a boxed int throws
            // InvalidCastException; 0, 1 and 2 map to the info, warning and error images, and any
            // other value throws ArgumentException.
            switch ((byte)value)
            {
                case 0:
                    return ImageInfo;
                case 1:
                    return ImageWarning;
                case 2:
                    return ImageError;
                default:
                    throw new ArgumentException("Unknown alert severity value.");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
