/*
 * WPF value converter that turns a System.Drawing.Icon into an ImageSource for binding; any other
 * value yields null, and converting back throws NotSupportedException.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
    public class IconToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Icon icon))
            {
                return null;
            }

            // Int32Rect.Empty takes the whole icon, and the empty size options keep its own pixel
            // size.
            ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            return imageSource;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
