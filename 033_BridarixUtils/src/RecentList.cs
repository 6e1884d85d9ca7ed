using System;
using System.Collections.Generic;

namespace Bridarix.Utils
{
	/// <summary>
	/// A most-recently-used list: the latest item is first, and the list keeps at most MaxItems.
	/// Subclasses say when two items are the same entry (contains) and when an item is empty.
	/// XML-serializable for the user settings.
	/// </summary>
	[Serializable]
	public class RecentList<T>
	{
		private List<T> items = new List<T>();
		private int maxItems;

		public RecentList()
			: this(10)
		{
		}

		public RecentList(int maxItems)
		{
			this.maxItems = maxItems;
		}

		public List<T> Items
		{
			get { return items; }
			set { items = value ?? new List<T>(); }
		}

		public int MaxItems
		{
			get { return maxItems; }
			set
			{
				maxItems = value;
				trim();
			}
		}

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>Makes the item the most recent one: its entry moves (or it is added) to the front.</summary>
		public void AddAndSetLast(T item)
		{
			if (isNullOrEmpty(item))
				return;
			Remove(item);
			items.Insert(0, item);
			trim();
		}

		public bool Remove(T item)
		{
			int index = contains(item);
			if (index < 0)
				return false;
			items.RemoveAt(index);
			return true;
		}

		/// <summary>The index of the entry that stands for item, or -1.</summary>
		protected virtual int contains(T item)
		{
			return items.IndexOf(item);
		}

		protected virtual bool isNullOrEmpty(T item)
		{
			return item == null;
		}

		private void trim()
		{
			if (maxItems >= 0 && items.Count > maxItems)
				items.RemoveRange(maxItems, items.Count - maxItems);
		}
	}
}
