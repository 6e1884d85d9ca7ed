/*
 * Scrolls a ScrollViewer smoothly with up and down buttons, and opens hyperlinks in an external
 * handler. ScrollViewer's own VerticalOffset is read-only, so a storyboard animates an attached
 * property instead. That property's change callback pushes each animated value into
 * ScrollToVerticalOffset.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace RentaZo.Project.TabDocuments.Dashboard.TPro {

    [Bridarix.Utils.GUI.NonLocalized]
    public partial class NewsView : UserControl, IComponentConnector, IStyleConnector {

        #region Construction

        /// <summary>Blank constructor</summary>
        public NewsView() {
            this.InitializeComponent();

            
        }

        public class ScrollViewerBehavior
        {

            /// <summary>
            /// Its default is 0.0, and any change, including each animation frame, runs
            /// OnVerticalOffsetChanged.
            /// </summary>
            public static DependencyProperty VerticalOffsetProperty = DependencyProperty.RegisterAttached("VerticalOffset", typeof(Double), typeof(ScrollViewerBehavior), new UIPropertyMetadata((Double)0.0, new PropertyChangedCallback(OnVerticalOffsetChanged)));

            public static void SetVerticalOffset(FrameworkElement target, Double value)
            {
                target.SetValue(VerticalOffsetProperty, value);
            }

            public static Double GetVerticalOffset(FrameworkElement target)
            {
                return (Double)target.GetValue(VerticalOffsetProperty);
            }

            static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
            {
                // On a target that is not a ScrollViewer, the value is stored but nothing scrolls.
                var scrollViewer = target as ScrollViewer;
                if (scrollViewer != null)
                    scrollViewer.ScrollToVerticalOffset((Double)e.NewValue);
            }


        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The shell opens the absolute URI, and marking the event handled stops further
            // routing.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Button_Click_Down(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each click targets 50 units below the current offset, for example 120 to 170.
            scrollTo(myScrollviewer.VerticalOffset + 50.0);
        }

        private void Button_Click_Up(object sender, System.Windows.RoutedEventArgs e)
        {
            // For example, 120 becomes 70; targets past the top are clamped by ScrollViewer.
            scrollTo(myScrollviewer.VerticalOffset - 50.0);
        }


        private void scrollTo(double offset)
        {
            var animation = new DoubleAnimation();
            // The animation starts from the viewer's real offset, so scrolling by hand between
            // clicks causes no jump.
            animation.From = myScrollviewer.VerticalOffset;
            animation.To = offset;

            // The last 20% of the 200 ms, which is 40 ms, slows down.
            animation.DecelerationRatio = 0.2;
            animation.Duration = TimeSpan.FromMilliseconds(200);

            var storyboard = new Storyboard();

            storyboard.Children.Add(animation);
            Storyboard.SetTarget(animation, myScrollviewer);
            Storyboard.SetTargetProperty(animation, new PropertyPath(ScrollViewerBehavior.VerticalOffsetProperty));
            storyboard.Begin();
        }

        #endregion
    }
}
