/*
 * Attached property that lets a string be bound to a WebBrowser; each change renders the new value
 * as HTML text through NavigateToString.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project
{
    public static class WebBrowserUtility
    {
        /// <summary>
        /// Because the default is null, the callback runs only after a value that differs from null
        /// is set, so an unset property leaves the browser untouched.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
            DependencyProperty.RegisterAttached(
                "BindableSource",
                typeof(string),
                typeof(WebBrowserUtility),
                new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(
            DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if the property is attached to anything other than a WebBrowser.
            var webBrowser = (WebBrowser)o;
            // NavigateToString rejects null and empty text, so those show a blank page instead.
            webBrowser.NavigateToString(string.IsNullOrEmpty((string)e.NewValue) ? " " : (string)e.NewValue);
        }
    }
}
