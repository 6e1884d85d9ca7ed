using System.Windows;
using System.Windows.Media;

namespace RentaZo.Controls.FindReplace
{
    /// <summary>
    /// Sets the source of an image to be shown in an image viewer. 
    /// </summary>
    /// <remarks>This decouples the model from the view.</remarks>
    public class ImageSetter
    {
        /// <summary>
        /// Attached property holding the image to show; the default is null, so an unset element
        /// reports no image.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached(
            "Image",
            typeof(ImageSource),
            typeof(ImageSetter),
            new FrameworkPropertyMetadata((ImageSource) null));

        // Methods

        public static ImageSource GetImage(DependencyObject obj)
        {
            // Casts the stored value back; returns null when nothing was set.
            return ((ImageSource)obj.GetValue(ImageProperty));
        }

        /// <summary>
        /// Stores the image on the given element so a view can bind to it without the model knowing
        /// the viewer.
        /// </summary>
        public static void SetImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageProperty, value);
        }
    }
}
