using RentaZo.Controls;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Project.ServerProject.People
{
    public partial class AddUsersToRolesView : UserControl
    {
        /// <summary>
        /// Skips localization and binding in the designer, so the view renders with no model there.
        /// </summary>
        public AddUsersToRolesView(AddUsersToRolesViewModel model)
        {
            InitializeComponent();
            if (WPFDesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            DataContext = model;
        }


        /// <summary>
        /// True while the list is scrolled to the bottom; new rows then keep the view pinned to the
        /// end.
        /// </summary>
        private bool AutoScroll = true;

        private void ScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // A zero extent change means the user scrolled; only then is the pinned state
            // recomputed from the offset.
            if (e.ExtentHeightChange == 0)
            {
                // Content unchanged : user scroll event
                if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
                {
                    // Scroll bar is in bottom
                    // Set auto scroll mode
                    AutoScroll = true;
                }
                else
                {
                    // Scroll bar isn't in bottom
                    // Unset auto scroll mode 
                    AutoScroll = false;
                }
            }

            // Content scroll event : auto scroll eventually
            if (AutoScroll && e.ExtentHeightChange != 0)
            {
                // Content changed and auto scroll mode set
                // Autoscroll
                scrollViewer.ScrollToVerticalOffset(scrollViewer.ExtentHeight);
            }
        }

        private void ScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls by the raw wheel delta in pixels, so one notch of 120 moves the list 120
            // units up or down.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }
    }
}
