/*
 * Code-behind for the notification history view, which has two lists: notifications and inactive
 * notifications. Each list's grid header is resized to that list's viewport, using its own cached
 * ScrollViewer. Mouse-wheel input over either list is marked handled and raised again on the
 * ScrollViewer found above the list. This lets the surrounding page scroll instead of the list.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewBase = RentaZo.Controls.WPF.Common.ViewBase;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for NotificationHistoryView.xaml
    /// </summary>
	partial class NotificationHistoryView : ViewBase
    {
        public NotificationHistoryView()
        {
            InitializeComponent();
            if (WPFDesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllWPFTexts(
                System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Each list gets its own cached viewer so the two headers size independently.
        /// </summary>
        System.Windows.Controls.ScrollViewer scrollViewer;
        System.Windows.Controls.ScrollViewer inactiveScrollViewer;

		private void lvItems_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
		{
			if (scrollViewer == null)
			{
				System.Windows.DependencyObject firstChild = System.Windows.Media.VisualTreeHelper.GetChild(lvItems, 0);
				scrollViewer = (System.Windows.Controls.ScrollViewer) System.Windows.Media.VisualTreeHelper.GetChild(firstChild, 0);
			}

			// Only viewport width changes matter; plain scrolling leaves the header width alone.
			if (e.ViewportWidthChange == 0)
				return;

			if (scrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
				gvHeader.Width = scrollViewer.ActualWidth - 4 - System.Windows.SystemParameters.VerticalScrollBarWidth;
			else
				gvHeader.Width = scrollViewer.ActualWidth - 4;
		}

		private void lvInactiveNotifications_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
		{
			// The inactive header is sized from the inactive list's own viewport.
			if (inactiveScrollViewer == null)
			{
				System.Windows.DependencyObject firstChild = System.Windows.Media.VisualTreeHelper.GetChild(lvInactiveNotifications, 0);
				inactiveScrollViewer = (System.Windows.Controls.ScrollViewer)System.Windows.Media.VisualTreeHelper.GetChild(firstChild, 0);
			}

			if (e.ViewportWidthChange == 0)
				return;

			if (inactiveScrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
				inactiveNotificationsHeader.Width = inactiveScrollViewer.ActualWidth - 4 - System.Windows.SystemParameters.VerticalScrollBarWidth;
			else
				inactiveNotificationsHeader.Width = inactiveScrollViewer.ActualWidth - 4;
		}

		private void LvItems_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var listView = sender as ListView;
			if (listView == null)
				return;
			// Marking the original event handled stops the list from scrolling itself, and the
			// check avoids redirecting an event that something else already handled.
			if (!e.Handled)
			{
				e.Handled = true;
				RedirectMouseWheelEvtToParentScrollViewer(lvItems, e);
			}
		}

		private void LvInactiveNotifications_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			var listView = sender as ListView;
			if (listView == null)
				return;
			if (!e.Handled)
			{
				e.Handled = true;
				RedirectMouseWheelEvtToParentScrollViewer(lvInactiveNotifications, e);
			}
		}

		private void RedirectMouseWheelEvtToParentScrollViewer(System.Windows.Controls.Control listViewControl, MouseWheelEventArgs originalEventArgs)
		{
			// Builds a fresh bubbling MouseWheel event with the same device, timestamp and delta,
			// because the original preview event cannot be raised again.
			var mwe = new MouseWheelEventArgs(originalEventArgs.MouseDevice, originalEventArgs.Timestamp, originalEventArgs.Delta)
			{
				RoutedEvent = UIElement.MouseWheelEvent,
				Source = listViewControl
			};

			var scrollViewer = listViewControl.TryFindParent<ScrollViewer>();
			// If no ScrollViewer is found, the wheel input is dropped, since the original was
			// already marked handled.
			if (scrollViewer != null)
				scrollViewer.RaiseEvent(mwe);
		}
	}
}
