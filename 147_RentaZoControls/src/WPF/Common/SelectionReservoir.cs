/*
 * Stores the selection on construction and restores it on Dispose, so a using block around a list
 * rebuild keeps the selection. With a null adapter nothing is stored and Dispose does nothing.
 */
using System;

namespace RentaZo.Controls.WPF.Common
{
	public class SelectionReservoir<T> : IDisposable where T : IMemorizableItem
	{
		public SelectionReservoir(IMemorizableSelection<T> listItemAdapter) 
		{
			if (listItemAdapter == null)
				return;

			this.listItemAdapter = listItemAdapter;
			this.selectionMemory = new SelectionMemory<T>();

			this.selectionMemory.Memorize(listItemAdapter);
		}

		public void Dispose() 
		{
			this.selectionMemory?.Recall(this.listItemAdapter);
		}

		private IMemorizableSelection<T> listItemAdapter;
		private SelectionMemory<T> selectionMemory;
	}
}
