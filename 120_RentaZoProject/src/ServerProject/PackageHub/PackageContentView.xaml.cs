/*
 * Sorts the list view when a column header is clicked, using the header's Tag as the property to
 * sort by, and marks the sorted column with an arrow header template. The last sorted header and
 * its direction are kept between clicks to decide whether to toggle.
 */
using System.ComponentModel;
using System.Windows.Controls;
using RentaZo.Controls;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project.ServerProject.PackageHub
{
	public partial class PackageContentView : UserControl
	{
		public PackageContentView()
		{
			InitializeComponent();

			if (WPFDesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}

		GridViewColumnHeader _lastHeaderSorted;
		ListSortDirection _lastDirection = ListSortDirection.Ascending;

		void gridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			var headerClicked = e.OriginalSource as GridViewColumnHeader;
			// Padding-role headers, the filler area past the last column, are ignored.
			if (headerClicked == null || headerClicked.Role == GridViewColumnHeaderRole.Padding)
				return;

			ListSortDirection direction;
			// A new header, or one last sorted descending, sorts ascending; clicking the same
			// header again flips the direction. For example, clicking the same column three times
			// gives ascending, descending, ascending.
			if (headerClicked != _lastHeaderSorted || _lastDirection == ListSortDirection.Descending)
			{
				direction = ListSortDirection.Ascending;
			}
			else
			{
				direction = ListSortDirection.Descending;
			}

			var sortBy = headerClicked.Tag as string;
			Sort(sortBy, direction, headerClicked);
		}

		private void Sort(string sortBy, ListSortDirection direction, GridViewColumnHeader current)
		{
			ICollectionView dataView = CollectionViewSource.GetDefaultView(listView.ItemsSource);

			// Clearing first keeps a single sort key, so sorts from different columns never stack.
			dataView.SortDescriptions.Clear();
			SortDescription sd = new SortDescription(sortBy, direction);
			dataView.SortDescriptions.Add(sd);
			dataView.Refresh();

			if (direction == ListSortDirection.Ascending)
			{
				current.Column.HeaderTemplate =
				  this.Resources["HeaderArrowDown"] as DataTemplate;
			}
			else
			{
				current.Column.HeaderTemplate =
				  this.Resources["HeaderArrowUp"] as DataTemplate;
			}

			// Remove style from last lastHeader clicked
			if (_lastHeaderSorted != null && _lastHeaderSorted != current)
			{
				_lastHeaderSorted.Column.HeaderTemplate = null;
			}

			_lastHeaderSorted = current;
			_lastDirection = direction;
		}

	}
}
