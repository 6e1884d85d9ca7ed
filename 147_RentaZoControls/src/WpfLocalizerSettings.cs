using System.Windows;

namespace RentaZo.Controls
{
    /// <summary>
    /// Settings of the WPF localization (ControlLocalizer.SetAllWPFTexts) set on the elements
    /// themselves: IgnoreInAutoLocalization keeps an element (and what it holds) out of it, e.g. a
    /// column header whose text the view sets. (In no part of the first commit; written from its
    /// callers, 064's ImportDocumentListView and 136's ImportTMFilesListView.)
    /// </summary>
    public static class WpfLocalizerSettings
    {
        public static readonly DependencyProperty IgnoreInAutoLocalizationProperty =
            DependencyProperty.RegisterAttached("IgnoreInAutoLocalization", typeof(bool), typeof(WpfLocalizerSettings), new PropertyMetadata(false));

        public static bool GetIgnoreInAutoLocalization(DependencyObject element)
        {
            return (bool)element.GetValue(IgnoreInAutoLocalizationProperty);
        }

        public static void SetIgnoreInAutoLocalization(DependencyObject element, bool value)
        {
            element.SetValue(IgnoreInAutoLocalizationProperty, value);
        }
    }
}
