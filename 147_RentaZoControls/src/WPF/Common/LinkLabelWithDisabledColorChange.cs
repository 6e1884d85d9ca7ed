using System.Windows;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// A link (LinkLabelEx) that shows itself greyed while it is disabled: its Foreground is
    /// DisabledForeground then, and the colour it had before when it is enabled again.
    /// (In no part of the first commit; written from its callers, 064's ImportDocumentListView.)
    /// </summary>
    public class LinkLabelWithDisabledColorChange : LinkLabelEx
    {
        public static readonly DependencyProperty DisabledForegroundProperty =
            DependencyProperty.Register("DisabledForeground", typeof(Brush), typeof(LinkLabelWithDisabledColorChange), new PropertyMetadata(Brushes.Gray));

        private Brush enabledForeground;

        public Brush DisabledForeground
        {
            get { return (Brush)GetValue(DisabledForegroundProperty); }
            set { SetValue(DisabledForegroundProperty, value); }
        }

        public LinkLabelWithDisabledColorChange()
        {
            IsEnabledChanged += onIsEnabledChanged;
        }

        private void onIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (enabledForeground != null)
                    Foreground = enabledForeground;
            }
            else
            {
                enabledForeground = Foreground;
                Foreground = DisabledForeground;
            }
        }
    }
}
