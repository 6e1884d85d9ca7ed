/*
 * Keeps a list of non-translatable strings whose items carry a hidden timestamp and deleted flag,
 * plus a change set of pending additions and removals. AddNew and OnNewItem hand items to the
 * change set without adding them to the list, while Remove drops a list entry without touching the
 * change set. Contains checks live list entries and can let the change set's lists override that
 * result. Setting DataIsOnServerSide to true stamps the items that still have the minimum
 * timestamp.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Common.Interfaces;
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.NonTranslation
{
	[Serializable]
	public class NonTranslatableDataItem : IIncrementalResourceDataItem
	{
		private string _data;

		public string Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public NonTranslatableDataItem(string data)
		{
			this.Data = data;
		}

		/// <summary>
		/// Timestamp and Deleted are explicit interface members, so they are reached only through
		/// an IIncrementalResourceDataItem cast, as the rest of this file does.
		/// </summary>
		DateTime IIncrementalResourceDataItem.Timestamp { get; set; }

		bool IIncrementalResourceDataItem.Deleted { get; set; }

		/// <summary>
		/// Converting a null item throws, because Data is read without a check.
		/// </summary>
		public static implicit operator string(NonTranslatableDataItem i)
		{
			return i.Data;
		}
	}

	[Serializable]
	public class NonTranslatableData : List<NonTranslatableDataItem>, ISupportChangeSet, IDataWithTimestamp
	{
		private IncrementalChangeData<NonTranslatableDataItem> changeSet = new IncrementalChangeData<NonTranslatableDataItem>();

		private bool dataIsOnServerSide;

		public bool Contains(string word)
		{
			return Contains(word, false);
		}

		/// <summary>
		/// Comparisons are exact and case-sensitive. For example, a word in the list and also in
		/// DeleteList gives false, and a word only in NewList gives true.
		/// </summary>
		public bool Contains(string word, bool checkChangeListToo)
		{
			bool contains = false;
			foreach (NonTranslatableDataItem item in this)
			{
				if (!((IIncrementalResourceDataItem)item).Deleted && (item.Data == word))
				{
					contains = true;
					break;
				}
			}

			// The delete list is checked last, so it wins over both the list and the new list.
			if (checkChangeListToo && (changeSet != null))
			{
				foreach (NonTranslatableDataItem item in changeSet.NewList)
				{
					if (item.Data == word)
					{
						contains = true;
						break;
					}
				}

				foreach (NonTranslatableDataItem item in changeSet.DeleteList)
				{
					if (item.Data == word)
					{
						contains = false;
						break;
					}
				}
			}

			return contains;
		}

		public void AddNew(string word)
		{
			NonTranslatableDataItem item = new NonTranslatableDataItem(word);
			OnNewItem(item);
		}

		/// <summary>
		/// Only the first entry with equal text is removed, whatever its Deleted flag is.
		/// </summary>
		public void Remove(string item)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Data == item)
				{
					RemoveAt(i);
					break;
				}
			}
		}

		public void OnNewItem(NonTranslatableDataItem item)
		{
			changeSet.AddNew(item);
		}

		/// <summary>
		/// Setting Deleted first makes list-based lookups such as Contains skip the item at once.
		/// </summary>
		public void OnItemDeleted(NonTranslatableDataItem item)
		{
			((IIncrementalResourceDataItem)item).Deleted = true;
			changeSet.RemoveItem(item);
		}

		public bool HasChanges
		{
			get { return changeSet != null && changeSet.HasChanges; }
		}

		#region ISupportChangeSet and IDataWithTimestamp Members

		public DateTime Timestamp { get; set; }

		public object Data
		{
			get { return this; }
		}

		public object ChangeSet
		{
			get { return changeSet; }
		}

		/// <summary>
		/// Whenever we set this property from false to true (not any other way)
		/// after the data is sent to the server, we will also
		/// increment the timeStamp counter for all items missing it!
		/// </summary>
		public bool DataIsOnServerSide
		{
			get { return dataIsOnServerSide; }
			set
			{
				// False is rejected even when the value is already false.
				if (!value)
					throw new ArgumentException("This can only be set to true.");

				// Only the first change from false to true stamps items, and later sets to true do
				// nothing.
				if (!dataIsOnServerSide)
				{
					dataIsOnServerSide = true;
					foreach (NonTranslatableDataItem item in this)
					{
						IIncrementalResourceDataItem incrementalItem = item;
						if (incrementalItem.Timestamp == TimeStampHelper.MinTimeStamp)
						{
							incrementalItem.Timestamp = TimeStampHelper.NewTimeStamp();
							// Deleted is cleared only on the items stamped here.
							incrementalItem.Deleted = false;
						}
					}
				}
			}
		}

		#endregion
	}
}
