/*
 * Turns a WPF MessageBoxImage or a WinForms MessageBoxIcon into a WPF ImageSource showing the
 * matching standard system icon. Both overloads map the value to a System.Drawing.SystemIcons
 * icon. They then pass it to ToImageSource, which builds the bitmap from the icon's native handle.
 * Values with no mapped icon give null rather than an image.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls.Helpers
{
    public class IconHelper
    {
        public static ImageSource ConvertMessageBoxImageToSource(MessageBoxImage image)
        {            
            System.Drawing.Icon icon = null;

            switch (image)
            {
                // The enum aliases share these values: Hand and Stop equal Error, Information
                // equals Asterisk, and Warning equals Exclamation, so each case also covers its
                // aliases.
                case MessageBoxImage.Error:
                    icon = System.Drawing.SystemIcons.Error;
                    break;
                case MessageBoxImage.Asterisk:
                    icon = System.Drawing.SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    icon = System.Drawing.SystemIcons.Question;
                    break;
                case MessageBoxImage.Exclamation:
                    icon = System.Drawing.SystemIcons.Warning;
                    break;
                // None and any other value give null, so callers must allow for a missing image.
                default:
                    icon = null;
                    break;
            }

            if (icon != null)
            {
                return ToImageSource(icon);
            }

            return null;
        }

        /// <summary>
        /// Same mapping for the WinForms enum, whose members carry the same aliases as the WPF one.
        /// </summary>
        public static ImageSource ConvertMessageBoxImageToSource(System.Windows.Forms.MessageBoxIcon image)
        {
            System.Drawing.Icon icon = null;

            switch (image)
            {
                case System.Windows.Forms.MessageBoxIcon.Error:
                    icon = System.Drawing.SystemIcons.Error;
                    break;
                case System.Windows.Forms.MessageBoxIcon.Asterisk:
                    icon = System.Drawing.SystemIcons.Information;
                    break;
                case System.Windows.Forms.MessageBoxIcon.Question:
                    icon = System.Drawing.SystemIcons.Question;
                    break;
                case System.Windows.Forms.MessageBoxIcon.Exclamation:
                    icon = System.Drawing.SystemIcons.Warning;
                    break;
                default:
                    icon = null;
                    break;
            }

            if (icon != null)
            {
                return ToImageSource(icon);
            }
            
            return null;
        }

        static ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            // Int32Rect.Empty takes the whole icon and FromEmptyOptions keeps its native size.
            ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(
                         icon.Handle,
                         Int32Rect.Empty,
                         BitmapSizeOptions.FromEmptyOptions());

            return imageSource;
        }


    }
}
