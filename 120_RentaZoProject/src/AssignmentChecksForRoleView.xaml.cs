/*
 * Hosts a localized list of completeness errors and keeps the grid view header as wide as the
 * list's scroll viewer, minus the vertical scroll bar width while that bar is showing.
 */
using RentaZo.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RentaZo.Project
{
	/// <summary>
	/// Interaction logic for AssignmentChecksForRoleView.xaml
	/// </summary>
	internal partial class AssignmentChecksForRoleView : UserControl
	{
		ScrollViewer scrollViewer;

		public AssignmentChecksForRoleView()
		{
			InitializeComponent();

			if (WPFDesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		private void lvCompletenessErrors_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (scrollViewer == null)
			{
				// This assumes the list's first visual child is a border whose first child is the
				// ScrollViewer; otherwise the cast throws.
				var border = VisualTreeHelper.GetChild(this.lvCompletenessErrors, 0);
				this.scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(border, 0);
			}

			if (e.ViewportWidthChange != 0)
			{
				// Example: with a 400 px viewer and a 17 px scroll bar, the header becomes 379 px
				// wide.
				if (scrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
					this.gvHeader.Width = scrollViewer.ActualWidth - 4 - SystemParameters.VerticalScrollBarWidth;
				else
					this.gvHeader.Width = scrollViewer.ActualWidth - 4;
			}
		}
	}
}
