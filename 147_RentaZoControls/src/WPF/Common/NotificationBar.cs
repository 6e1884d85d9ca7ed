using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RentaZo.Controls.WPF.Common
{
	// This class displays a notification bar going down from the top of the window, including a notification text and an 'OK' button for hiding the bar.
	[RentaZo.Utils.Gui.NonLocalized]
	public partial class NotificationBar : System.Windows.Controls.UserControl
    {
        // Dependecy property signaling and identifier the content of the notification bar
        public object NotificationContent
        {
            get { return GetValue(NotificationContentProperty); }
            set { SetValue(NotificationContentProperty, value); }
        }
        public static readonly DependencyProperty NotificationContentProperty =
            DependencyProperty.Register("NotificationContent", typeof(object), typeof(NotificationBar), new PropertyMetadata(string.Empty));


        // Dependecy property signaling and identifier the background brush of the notification bar
        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(Brush), typeof(NotificationBar), new PropertyMetadata(new BrushConverter().ConvertFrom("#64829B")));


        // Dependecy property signaling and identifier the foreground brush of the notification bar
        public Brush ForegroundBrush
        {
            get { return (Brush)GetValue(ForegroundBrushProperty); }
            set { SetValue(ForegroundBrushProperty, value); }
        }
        public static readonly DependencyProperty ForegroundBrushProperty = DependencyProperty.Register("ForegroundBrush", typeof(Brush), typeof(NotificationBar), new PropertyMetadata(Brushes.White));


        // Dependency property signaling and identifier the current state of the bar (showing/hidden)
        public bool Show
        {
            get { return (bool)GetValue(ShowProperty); }
            set { SetValue(ShowProperty, value); }
        }
        public static readonly DependencyProperty ShowProperty = DependencyProperty.Register("Show", typeof(bool), typeof(NotificationBar), new PropertyMetadata(false, onShowChanged));


        // Dependecy property signaling and identifier the notification message content binding expression's datacontext
        public object NotificationContentDataContext
        {
            get
            {
                return GetValue(NotificationContentDataContextProperty);
            }
            set
            {
                SetValue(NotificationContentDataContextProperty, value);
            }
        }
        public static readonly DependencyProperty NotificationContentDataContextProperty = DependencyProperty.Register("NotificationContentDataContext", typeof(object), typeof(NotificationBar), new PropertyMetadata(null));


        // indicator variable for handling changing the value of Show property from inside the user control, it determents if the event handler has to hide/show the bar or not
        bool _showChanging = false;


        // Delegate for the event we trigger when it's hidden
        public event EventHandler OnHide;


        public NotificationBar()
        {
            InitializeComponent();
            // Bindings inside this control with no explicit source resolve against its own
            // properties, because the data context of its content root is set here.
            ((FrameworkElement)Content).DataContext = this;
        }

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            showHide(false, true);
        }

        // function for showing/hiding the notification bar
        void showHide(bool show, bool triggeredFromInside)
        {
            // Setting Show below runs onShowChanged synchronously. This flag makes that callback
            // return early, so the slide animation and OnHide run only once per call.
            _showChanging = true;

            // in case if the programmer set value of Show property in code, we have to update the variable containing its state
            if (Show != show) Show = show;

            _showChanging = false;
       
            if (show) // if it has to be shown, make it visible and slide it down with some animation
            {
                Visibility = Visibility.Visible;
                // The slide starts 10 pixels above the bar's full height and ends at a top margin
                // of 0. For example, an ActualHeight of 30 gives a start margin of -40. An
                // AccelerationRatio of .9 keeps it speeding up for 180 of the 200 ms.
                ThicknessAnimation thicknessanim = new ThicknessAnimation() { From = new Thickness(Margin.Left, -ActualHeight-10, Margin.Right, Margin.Bottom), To = new Thickness(Margin.Left, 0, Margin.Right, Margin.Bottom), Duration = TimeSpan.FromMilliseconds(200), AccelerationRatio = .9 };
                Storyboard.SetTarget(thicknessanim, this);
                Storyboard.SetTargetProperty(thicknessanim, new PropertyPath(MarginProperty));
                Storyboard sb = new Storyboard();
                sb.Children.Add(thicknessanim);
                // The animation keeps holding Margin after it ends, so the next call reads the
                // animated margin rather than a locally set one.
                sb.Begin(this);
            }
            else // if it hasn't to be shown, slide it up out of view with some animation
            {
                // This starts from the current Margin, which includes any running animation, so
                // hiding mid-slide continues from where the bar is. Visibility is left unchanged;
                // the bar is only moved out of view.
                ThicknessAnimation thicknessanim = new ThicknessAnimation(){From = Margin, To = new Thickness(Margin.Left, -ActualHeight-10, Margin.Right, Margin.Bottom), Duration = TimeSpan.FromMilliseconds(200), AccelerationRatio = .9 };
                Storyboard.SetTarget(thicknessanim, this);
                Storyboard.SetTargetProperty(thicknessanim, new PropertyPath(MarginProperty));
                Storyboard sb = new Storyboard();
                sb.Children.Add(thicknessanim);
                sb.Begin(this);

				// trigger the event that we hide the Notification bar
				EventHandler handler = OnHide;
				// OnHide fires as the slide-up begins, not when it ends. It fires both for the
				// hide button and for Show being set to false from outside. The local copy keeps a
				// handler that is removed in between from being called as null.
				if (handler != null) handler(this, new EventArgs());
			}
        }

        // this function is triggered whe the value of the dependecy property Show changes
        static void onShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NotificationBar nb = d as NotificationBar;

            // if the change has been triggered from inside the user control, don't execute the function
            if (nb == null || nb._showChanging) return;

            // WPF calls this only on an actual change, so setting Show to its current value
            // neither animates nor raises OnHide.
            bool show = (bool)e.NewValue;
            nb.showHide(show, false);
        }
    }
}
