// Stand-in for the Extended WPF Toolkit's DropDownButton (not served by any registry): a button that opens its
// DropDownContent in a popup below itself when clicked; IsOpen opens or closes that popup (the popup closing by
// itself, e.g. on an outside click, sets IsOpen back to false).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : Button
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register(nameof(DropDownContent), typeof(object), typeof(DropDownButton),
                new PropertyMetadata(null, (d, e) => ((DropDownButton)d).popup.Child = e.NewValue as UIElement));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DropDownButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((DropDownButton)d).popup.IsOpen = (bool)e.NewValue));

        private readonly Popup popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public DropDownButton()
        {
            popup.PlacementTarget = this;
            popup.Closed += (s, e) => IsOpen = false;
        }

        public object DropDownContent
        {
            get => GetValue(DropDownContentProperty);
            set => SetValue(DropDownContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        protected override void OnClick()
        {
            base.OnClick();
            IsOpen = !IsOpen;
        }
    }
}
