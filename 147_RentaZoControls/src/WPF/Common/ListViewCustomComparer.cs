/*
 * Bridges the non-generic IComparer to a typed Compare that subclasses supply, and carries a sort
 * key name and direction for them to read.
 */
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace RentaZo.Controls.WPF.Common
{
	public abstract class ListViewCustomComparer<T> : IComparer , IListViewCustomComparer where T : class
	{
		public string SortBy 
		{
			get 
			{
				return this.sortBy;
			}
			set
			{
				this.sortBy = value;
			}
		}

		public ListSortDirection SortDirection
		{
			get
			{
				return this.direction;
			}
			set
			{
				this.direction = value;
			}
		}

		public int Compare(object x, object y)
		{
			T x_T = x as T;
			T y_T = y as T;
			
			// Nulls and items of another type count as equal, so sorting goes on after a trace
			// message.
			if (x_T == null || y_T == null)
			{
				Trace.Write("either x or y is null in compare(x,y)");
				return 0;
			}
			return Compare(x_T, y_T);
		}

		public abstract int Compare(T x, T y);

		private string sortBy = string.Empty;
		private ListSortDirection direction;

	}
}
