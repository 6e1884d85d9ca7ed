/*
 * A button with dependency properties for a hover image, a base image and a text, whose text label
 * hides itself when the button gets narrow. The constructor and the size-change handler run the
 * same check: below minTextSize it collapses the label and centers the content, and at or above it
 * shows the label and stretches the content again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RentaZo.Project;

public partial class DashboardButton : Button
{
    public static readonly DependencyProperty HoverImageSourceProperty = DependencyProperty.Register(nameof(HoverImageSource), typeof(ImageSource), typeof(DashboardButton));
    public static readonly DependencyProperty BaseImageSourceProperty = DependencyProperty.Register(nameof(BaseImageSource), typeof(ImageSource), typeof(DashboardButton));
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(DashboardButton));

    public ImageSource HoverImageSource
    {
        get { return (ImageSource)this.GetValue(DashboardButton.HoverImageSourceProperty); }
        set { this.SetValue(DashboardButton.HoverImageSourceProperty, value); }
    }

    public ImageSource BaseImageSource
    {
        get { return (ImageSource)this.GetValue(DashboardButton.BaseImageSourceProperty); }
        set { this.SetValue(DashboardButton.BaseImageSourceProperty, value); }
    }

    public string Text
    {
        get { return (string)this.GetValue(DashboardButton.TextProperty); }
        set { this.SetValue(DashboardButton.TextProperty, value); }
    }

    public DashboardButton()
    {
        this.InitializeComponent();
        setTextVisibility();
    }

    private void root_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        setTextVisibility();
    }

    private void setTextVisibility()
    {
        // Example: at width 120 with the label shown, it is collapsed; at 150 with it hidden, it
        // comes back. IsVisible is false before the button is displayed, so in the constructor,
        // where ActualWidth is still 0, neither branch runs.
        if (txtText.IsVisible && this.ActualWidth < minTextSize)
        {
            txtText.Visibility = System.Windows.Visibility.Collapsed;
            gridMain.HorizontalAlignment = HorizontalAlignment.Center;
        }
        else if (!txtText.IsVisible && this.ActualWidth >= minTextSize)
        {
            txtText.Visibility = System.Windows.Visibility.Visible;
            gridMain.HorizontalAlignment = HorizontalAlignment.Stretch;
        }
    }

    private const int minTextSize = 140;
}
