/*
 * Items expose a string to filter on, and list view comparers sort by a named property in a given
 * direction.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils;

namespace RentaZo.Controls.WPF.Common
{
	public interface IFilterableItem
	 {
		 string	FilterString	{ get; }
	 }

	 public interface IListViewCustomComparer : System.Collections.IComparer
	 {
		 string						SortBy			{ get; set; }
		 System.ComponentModel.ListSortDirection SortDirection	{ get; set; }
    }
}
