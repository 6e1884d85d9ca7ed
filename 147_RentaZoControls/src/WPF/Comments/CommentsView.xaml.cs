/*
 * Shows the comment list as a WPF view whose data context is built from the given comments. It
 * routes mouse wheel input from the list view to the outer scroll viewer. It also passes the list
 * view's mouse enter and leave as plain events. On Loaded it adds the handlers, and
 * ScrollToSelection brings the selected comment into view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Comments
{
    /// <summary>
    /// Interaction logic for CommentsView.xaml
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public partial class CommentsView : UserControl
    {
        /// <summary>
        /// Raised from the list view's routed events with EventArgs.Empty, and the list view is the
        /// sender.
        /// </summary>
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;

        private bool enterLeaveAdded;

        public CommentsView(List<CommentViewModel> comments)
        {
            InitializeComponent();
            DataContext = new CommentsViewModel(comments);
        }

        /// <summary>
        /// Needed for the WPF Designer
        /// </summary>
        public CommentsView()
        {
            // No data context is set, so ScrollToSelection does nothing for a view built this way.
            InitializeComponent();
        }

        private void svComments_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps repeated Loaded events from stacking wheel handlers, and
            // handledEventsToo still catches wheel events the list view has already handled.
            lvComments.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(OnMouseWheel));
            lvComments.AddHandler(MouseWheelEvent, new RoutedEventHandler(OnMouseWheel), handledEventsToo: true);
            // Loaded comes again each time the view is shown again; the enter and leave handlers
            // stay from the first load.
            if (enterLeaveAdded)
                return;
            enterLeaveAdded = true;
            lvComments.AddHandler(MouseEnterEvent, new RoutedEventHandler((s, a) => { if (MouseEnter != null) MouseEnter(s, System.EventArgs.Empty); }), handledEventsToo: true);
            lvComments.AddHandler(MouseLeaveEvent, new RoutedEventHandler((s, a) => { if (MouseLeave != null) MouseLeave(s, System.EventArgs.Empty); }), handledEventsToo: true);
        }

        private void OnMouseWheel(object sender, RoutedEventArgs e)
        {
            var returnEventArgs = (MouseWheelEventArgs)e;
            // A positive Delta from rolling the wheel away lowers the offset, so a Delta of 120
            // scrolls up by 120.
            svComments.ScrollToVerticalOffset(svComments.VerticalOffset - returnEventArgs.Delta);
        }

        public void ScrollToSelection()
        {
            var viewModel = DataContext as CommentsViewModel;
            // Does nothing when there is no view model or no selection.
            if (viewModel?.SelectedItem != null)
            {
                lvComments.ScrollIntoView(viewModel.SelectedItem);
            }
        }       
    }
}
