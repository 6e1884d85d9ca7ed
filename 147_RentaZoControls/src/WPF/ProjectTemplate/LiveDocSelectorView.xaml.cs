using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Interaction logic for LiveDocSelectorView.xaml
    /// </summary>
    public partial class LiveDocSelectorView : UserControl
    {
        /// <summary>
        /// Stays null in the designer, because the constructor returns before creating it.
        /// </summary>
        private LiveDocSelectorViewModel model;

        private bool enterLeaveAdded;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDocSelectorView"/> class.
        /// </summary>
        /// <param name="contentInfo">The content info.</param>
        public LiveDocSelectorView(LiveDocSelectorContentInfo contentInfo)
            : base()
        {
            InitializeComponent();
            // In the designer, localization and view model creation are skipped, so the view has
            // no DataContext there.
            if (WPFDesignHelper.IsDesigning())
            {
                return;
            }
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            model = new LiveDocSelectorViewModel(contentInfo);
            this.DataContext = model;
        }

        /// <summary>
        /// Occurs when the mouse enters the live doc list.
        /// </summary>
        public event EventHandler MouseEnter;

        /// <summary>
        /// Occurs when the mouse leaves the live doc list.
        /// </summary>
        public event EventHandler MouseLeave;

        private void svLiveDocs_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with handledEventsToo, so the wheel still scrolls the outer ScrollViewer
            // after the ListView has marked the event handled.
            lvLiveDocs.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(this.OnLiveDocsMouseWheel));
            lvLiveDocs.AddHandler(MouseWheelEvent, new RoutedEventHandler(this.OnLiveDocsMouseWheel), true);
            // Loaded comes again each time the view is shown again; the enter and leave handlers
            // stay from the first load.
            if (enterLeaveAdded)
                return;
            enterLeaveAdded = true;
            // These re-raise the routed enter and leave events through the plain EventHandler
            // events, which hide the UIElement events of the same name.
            lvLiveDocs.AddHandler(MouseEnterEvent, new RoutedEventHandler((object s, RoutedEventArgs a) => 
            {
                if (MouseEnter != null)
                {
                    MouseEnter(s, EventArgs.Empty);
                }
            }), true);
            lvLiveDocs.AddHandler(MouseLeaveEvent, new RoutedEventHandler((object s, RoutedEventArgs a) => 
            {
                if (MouseLeave != null)
                {
                    MouseLeave(s, EventArgs.Empty);
                }
            }), true);
        }

        private void OnLiveDocsMouseWheel(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs me = (MouseWheelEventArgs)e;
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up; one notch of 120 moves 120 device-independent units.
            svLiveDocs.ScrollToVerticalOffset(svLiveDocs.VerticalOffset - me.Delta);
        }
    }
}
