/*
 * Code-behind for the document history list that localizes its texts at runtime and keeps the grid
 * header as wide as the list's visible area. It sizes the header again whenever the viewport width
 * changes.
 */
using System.Windows.Media;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for DocumentHistoryView.xaml
    /// </summary>
	partial class DocumentHistoryView : ViewBase
    {
        public DocumentHistoryView()
        {
            InitializeComponent();
            // The designer skips localization, which needs the running assembly's resources.
            if (WPFDesignHelper.IsDesigning())
                return;
            ControlLocalizer.Instance.SetAllWPFTexts(
                System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

		System.Windows.Controls.ScrollViewer scrollViewer;

		private void lvItems_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
		{
			if (scrollViewer == null)
			{
				System.Windows.DependencyObject firstChild = System.Windows.Media.VisualTreeHelper.GetChild(lvItems, 0);
				// Assumes the list template's first child holds the ScrollViewer as its own first
				// child; the result is cached after the first scroll event.
				scrollViewer = (System.Windows.Controls.ScrollViewer) System.Windows.Media.VisualTreeHelper.GetChild(firstChild, 0);
			}

			if (e.ViewportWidthChange == 0)
				return;

			double headerWidth;
			// With a visible scrollbar the header leaves room for it, e.g. width 500 with a
			// 17-pixel bar gives 500 - 4 - 17 = 479.
			if (scrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
				headerWidth = scrollViewer.ActualWidth - 4 - System.Windows.SystemParameters.VerticalScrollBarWidth;
			else
				headerWidth = scrollViewer.ActualWidth - 4;
			// Clamps to zero so a very narrow viewport never sets a negative width.
			gvHeader.Width = System.Math.Max(0, headerWidth);
		}
	}
}
