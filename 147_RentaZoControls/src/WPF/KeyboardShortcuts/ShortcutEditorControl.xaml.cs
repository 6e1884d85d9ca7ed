/*
 * Hosts the shortcut editor view over a ShortcutEditorViewModel and exposes the brushes for its
 * colors as dependency properties. Focus changes of the search box are passed on through plain
 * EventHandler events, as are mouse entry and exit over the resource list. Mouse wheel input on
 * the resource list is forwarded to the surrounding scroll viewer, and that hook is set again each
 * time the scroll viewer loads.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	/// <summary>
	/// Interaction logic for ShortcutEditorControl.xaml
	/// </summary>
	public partial class ShortcutEditorControl : UserControl
	{
        /// <summary>
        /// Defaults from the registration metadata apply only until the constructor assigns its own
        /// brushes.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor", typeof(Brush), typeof(ShortcutEditorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(177, 193, 205))));
        public Brush BorderColor
        {
            get { return (Brush)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event EventHandler ShortcutsChanged;
        public event EventHandler SearchTextBoxGotFocus;
	    public event EventHandler SearchTextBoxLostFocus;

        /// <summary>
        /// Guards the enter and leave subscriptions; it is never reset, so they are attached only
        /// once per control instance.
        /// </summary>
        private bool enterLeaveAdded;

        
        public static readonly DependencyProperty HeaderColorProperty = DependencyProperty.Register("HeaderColor", typeof(Brush), typeof(ShortcutEditorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(47, 132, 183))));
        public Brush HeaderColor
        {
            get { return (Brush)GetValue(HeaderColorProperty); }
            set { SetValue(HeaderColorProperty, value); }
        }

        public static readonly DependencyProperty HeaderBackgroundColorProperty = DependencyProperty.Register("HeaderBackgroundColor", typeof(Brush), typeof(ShortcutEditorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(241, 240, 240))));
        public Brush HeaderBackgroundColor
        {
            get { return (Brush)GetValue(HeaderBackgroundColorProperty); }
            set { SetValue(HeaderBackgroundColorProperty, value); }
        }

        public static readonly DependencyProperty ContextNameColorProperty = DependencyProperty.Register("ContextNameColor", typeof(Brush), typeof(ShortcutEditorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0))));
        public Brush ContextNameColor
        {
            get { return (Brush)GetValue(ContextNameColorProperty); }
            set { SetValue(ContextNameColorProperty, value); }
        }

        public static readonly DependencyProperty ResourceItemColorProperty = DependencyProperty.Register("ResourceItemColor", typeof(Brush), typeof(ShortcutEditorControl), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(177, 193, 205))));
        public Brush ResourceItemColor
        {
            get { return (Brush)GetValue(ResourceItemColorProperty); }
            set { SetValue(ResourceItemColorProperty, value); }
        }

        public ShortcutEditorControl(ShortcutEditorViewModel model)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            // These assignments replace the registered defaults for the border, header, context
            // name and resource item colors; HeaderBackgroundColor keeps its default.
            this.BorderColor = new SolidColorBrush(Color.FromRgb(191, 191, 191));
            this.HeaderColor = new SolidColorBrush(Color.FromRgb(249, 93, 16));
            
            this.ContextNameColor = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            this.ResourceItemColor = new SolidColorBrush(Color.FromRgb(191, 191, 191));

            this.searchTextBox.GotFocus += new RoutedEventHandler(SearchTextBox_GotFocus);
            this.searchTextBox.LostFocus += new RoutedEventHandler(SearchTextBox_LostFocus);
            
            // The view binds to the model passed in; the control keeps no other reference to it.
            this.DataContext = model;
        }

        /// <summary>
        /// Forwards with the control as sender and null event data, so subscribers must not read
        /// the arguments.
        /// </summary>
        private void SearchTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.SearchTextBoxLostFocus != null)
            {
                this.SearchTextBoxLostFocus(this, null);
            }
        }

        private void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if(this.SearchTextBoxGotFocus!=null)
            {
                this.SearchTextBoxGotFocus(this, null); 
            }
        }

        private void svShortcutResources_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single wheel handler, even though Loaded can fire
            // many times. handledEventsToo lets the handler run even when an inner element has
            // already handled the wheel event.
            icShortcutResources.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(OnMouseWheel));
            icShortcutResources.AddHandler(MouseWheelEvent, new RoutedEventHandler(OnMouseWheel), true);

            // Loaded comes again each time the view is shown again; the enter and leave handlers
            // stay from the first load.
            if (enterLeaveAdded)
                return;
            enterLeaveAdded = true;

            // Relays with the original element as sender and empty event data; handledEventsToo is
            // set here as well.
            icShortcutResources.AddHandler(MouseEnterEvent, new RoutedEventHandler((s, a) =>
            {
                if(MouseEnter != null)
                {
                    MouseEnter(s, EventArgs.Empty);
                }
            }), true);

            icShortcutResources.AddHandler(MouseLeaveEvent, new RoutedEventHandler((s, a) =>
            {
                if (MouseLeave != null)
                {
                    MouseLeave(s, EventArgs.Empty);
                }
            }), true);
        }

        /// <summary>
        /// Wheel Delta is positive when scrolling up. A one-notch turn toward the user (Delta -120)
        /// raises the vertical offset by 120, so the list moves down.
        /// </summary>
        private void OnMouseWheel(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs a=(MouseWheelEventArgs)e;
            svShortcutResources.ScrollToVerticalOffset(svShortcutResources.VerticalOffset - a.Delta);
        }
    }
}
