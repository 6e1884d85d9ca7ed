/*
 * Remembers a selection by item Ids rather than object references, then reselects whichever
 * current items carry those Ids, so the selection survives the items being rebuilt.
 */
using System;
using System.Linq;

namespace RentaZo.Controls.WPF.Common
{
    public class SelectionMemory<T> where T : IMemorizableItem
	{
		public void Memorize(IMemorizableSelection<T> listItemAdapter)
		{
			if (listItemAdapter == null)
				return;

			this.selectedItems = new Guid[listItemAdapter.SelectedItems.Count()];
			int i = 0;
			foreach (T item in listItemAdapter.SelectedItems)
			{
				selectedItems[i] = item.Id;
				i++;
			}
		}

		public void Recall(IMemorizableSelection<T> listItemAdapter)
		{
			if (this.selectedItems != null && listItemAdapter != null)
			{
				// With ListBoxItemsAdapter, a recall that matches no Ids leaves nothing selected.
				listItemAdapter.SelectedItems = listItemAdapter.MemorizableItems.Where(i => this.selectedItems.Any(s => s == i.Id));
			}
		}

		private Guid[] selectedItems;
	}
}
