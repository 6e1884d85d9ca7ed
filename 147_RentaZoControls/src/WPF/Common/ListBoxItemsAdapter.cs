/*
 * Wraps a WPF ListBox so its items and selection are handled as typed view models, with template
 * and selection-change hooks passed straight to the box. Add keeps items ordered with the optional
 * comparer and this adapter's sort direction, not the comparer's own SortDirection. The getters
 * hand back copied lists, so a lazy query over them can be assigned to SelectedItems while that
 * setter clears the live selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
	public class ListBoxItemsAdapter<TViewModel> : IMemorizableSelection<TViewModel> where TViewModel : class
	{
		public ListBoxItemsAdapter(ListBox listBox, ListViewCustomComparer<TViewModel> comparer = null, System.ComponentModel.ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Ascending)
		{
			this.listBox = listBox;
			this.comparer = comparer;
			this.sortDirection = sortDirection;
		}

		public IEnumerable<TViewModel> MemorizableItems
		{
			get
            {
				// Each item is cast to TViewModel, so an item of another type throws here.
				List<TViewModel> items = new List<TViewModel>();
				foreach (TViewModel item in listBox.Items)
				{
					items.Add(item);
				}
				return items;
			}
		}

		public DataTemplateSelector ItemTemplateSelector
		{ 
			get 
			{
				return listBox.ItemTemplateSelector;
			}
			set
            {
				listBox.ItemTemplateSelector = value;
            }
		}
		
		public TViewModel SelectedItem => (TViewModel)listBox.SelectedItem;

		public int SelectedItemCount => listBox.SelectedItems.Count;

		public IEnumerable<TViewModel> SelectedItems
		{
			get
			{
				List<TViewModel> items = new List<TViewModel>(listBox.SelectedItems.Count);
				foreach (TViewModel item in listBox.SelectedItems)
				{
					items.Add(item);
				}
				return items;
			}
			set
			{
				// A null value leaves the selection as it is, while an empty sequence clears it.
				if (value != null)
				{
					listBox.SelectedItems.Clear();
					foreach (TViewModel item in value)
					{
						listBox.SelectedItems.Add(item);
					}
				}
			}
		}

		public event SelectionChangedEventHandler SelectionChanged
		{
			add
			{
				listBox.SelectionChanged += value;
			}
			remove
			{
				listBox.SelectionChanged -= value;
			}
		}

		public void Add(TViewModel viewModel)
		{
			if (comparer == null)
			{
				listBox.Items.Add(viewModel);
				return;
			}

			// The new item goes before the first existing item that does not sort ahead of it:
			// ascending, with items 1, 3, 5 and a new 3, the loop stops at index 1, ahead of the
			// old 3.
			int realAscendOrDescend = (sortDirection == System.ComponentModel.ListSortDirection.Ascending) ? 1 : -1;
			for (int i = 0; i < listBox.Items.Count; i++)
			{
				int comparerValue = comparer.Compare(listBox.Items[i], viewModel);
				if (comparerValue * realAscendOrDescend >= 0)
				{
					listBox.Items.Insert(i, viewModel);
					return;
				}
			}

			// Reached when the box is empty or every existing item sorts before the new one.
			listBox.Items.Add(viewModel);
		}

		public void Remove(TViewModel viewModel)
		{
			listBox.Items.Remove(viewModel);
		}

		private ListViewCustomComparer<TViewModel> comparer;
		private ListBox listBox;
		private System.ComponentModel.ListSortDirection sortDirection;
	}
}
