using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RentaZo.Common.Data
{
	/// <summary>
	/// A list that records its changes: the items added (NewList), removed (DeleteList) and
	/// replaced (UpdateList) since it was made.
	/// </summary>
	[Serializable]
	public class ChangeTrackinList<T> : Collection<T>
	{
		public List<T> NewList { get; } = new List<T>();
		public List<T> DeleteList { get; } = new List<T>();
		public List<T> UpdateList { get; } = new List<T>();

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			NewList.Add(item);
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			// An item added and removed again is no change.
			if (!NewList.Remove(item))
			{
				UpdateList.Remove(item);
				DeleteList.Add(item);
			}
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			if (!NewList.Contains(item) && !UpdateList.Contains(item))
				UpdateList.Add(item);
		}

		protected override void ClearItems()
		{
			for (int i = Count - 1; i >= 0; i--)
				RemoveItem(i);
		}
	}
}
