using System.Windows;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// A LinkLabelWithDisabledColorChange with an image beside its text (the template shows
    /// ImageSource). (In no part of the first commit; written from its callers, 064's
    /// ImportDocumentListView.)
    /// </summary>
    public class LinkLabelWithDisabledColorChangeAndImage : LinkLabelWithDisabledColorChange
    {
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(LinkLabelWithDisabledColorChangeAndImage), new PropertyMetadata(null));

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
    }
}
