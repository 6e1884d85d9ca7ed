using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Discussion
{
    /// <summary>
    /// Interaction logic for TopicsView.xaml
    /// </summary>
    public partial class TopicsView : Common.ViewBase
    {
        public TopicsView()
        {
            InitializeComponent();
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        public void SetDataContext(TopicsViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Two-way by default; setting it scrolls svTopics to the new offset through the change
        /// callback.
        /// </summary>
        public double ScrollOffset
        {
            get
            {
                return (double)GetValue(ScrollOffsetProperty);
            }
            set
            {
                SetValue(ScrollOffsetProperty, value);
            }
        }

        public static readonly DependencyProperty ScrollOffsetProperty =
            DependencyProperty.Register("ScrollOffset", typeof(double),
            typeof(TopicsView), new FrameworkPropertyMetadata((double)0.0,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            scollOffsetPropertyChangedCallback));

        private static void scollOffsetPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // get the offset the item should move
            var instance = (TopicsView)sender;
            instance.svTopics.ScrollToVerticalOffset((double)args.NewValue);
        }

        /// <summary>
        /// Handler is added with handledEventsToo set to true so it still runs after the ListView
        /// has marked the wheel event handled.
        /// </summary>
        private void svTopics_Loaded(object sender, RoutedEventArgs e)
        {
            // overriding the native behaviour of the list view wheel scroll
            // the itemslist wants to scroll but it should measure with the scrollviewer (to avoid the scroll viewers' default bounce effect)
            lvTopics.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(OnMouseWheel));
            lvTopics.AddHandler(MouseWheelEvent, new RoutedEventHandler(OnMouseWheel), true);
        }

        private void OnMouseWheel(object sender, RoutedEventArgs e)
        {
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up; e.g. Delta 120 at offset 500 moves to 380.
            MouseWheelEventArgs eargs = (MouseWheelEventArgs)e;

            // the wheel scrolling of the ScrollViewer should be disabled (to avoid the scroll viewers' default bounce effect)
            svTopics.ScrollToVerticalOffset(svTopics.VerticalOffset - eargs.Delta);
        }
    }
}
