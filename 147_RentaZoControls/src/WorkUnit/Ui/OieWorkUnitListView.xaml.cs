/*
 * Code-behind of the work-unit list control: it loads the XAML and hands out ListBoxItemsAdapter
 * instances bound to its listView.
 */
using System.ComponentModel;
using System.Windows.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WorkUnit.Ui
{
	[NonLocalized]
	public partial class OieWorkUnitListView : UserControl
	{
		public OieWorkUnitListView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each call creates a separate adapter over the same listView, with an optional comparer
		/// and sort direction.
		/// </summary>
		public ListBoxItemsAdapter<TViewModel> CreateItemsAdapter<TViewModel>(ListViewCustomComparer<TViewModel> comparer = null,
			ListSortDirection sortDirection = ListSortDirection.Ascending)
			where TViewModel : class
		{
			return new ListBoxItemsAdapter<TViewModel>(this.listView, comparer, sortDirection);
		}
	}
}
