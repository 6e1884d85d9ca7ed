/*
 * Stores autocorrect string pairs in buckets keyed by the lower-cased last character of each
 * pair's first string. Pending additions and deletions are tracked in a separate change set. Add,
 * Contains and Remove all compute the same key, so each scans only one bucket. OnDeleteItem marks
 * an item deleted and records it in the change set but leaves it in its bucket. Remove instead
 * takes an item out directly and does not touch the change set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Model;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
	/// <summary>
	/// Wraps one StringPair. Its timestamp and deleted flag can be reached only through the
	/// IIncrementalResourceDataItem interface, which is why the code below casts to it.
	/// </summary>
	[Serializable]
	public class AutoCorrectDataItem : IIncrementalResourceDataItem
	{
		public readonly StringPair Data;

		public AutoCorrectDataItem(StringPair data)
		{
			Data = data;
		}

		public string String1
		{
			get { return Data.S1; }
		}

		public string String2
		{
			get { return Data.S2; }
		}

		DateTime IIncrementalResourceDataItem.Timestamp
		{
			get; set;
		}

		bool IIncrementalResourceDataItem.Deleted
		{
			get; set;
		}

		public static implicit operator StringPair(AutoCorrectDataItem i)
		{
			return i.Data;
		}
	}

	[Serializable]
	public class AutoCorrectData : Dictionary<char, List<AutoCorrectDataItem>>, ISupportChangeSet, IDataWithTimestamp
	{
		private bool dataIsOnServerSide = false;
		private IncrementalChangeData<AutoCorrectDataItem> changeSet = new IncrementalChangeData<AutoCorrectDataItem>();
		
		
		public void Add(AutoCorrectDataItem item)
		{
			// String1 must be non-empty, or the index throws. For "Teh" the key is 'h', and for
			// "TEH" it is also 'h'.
			char key = Char.ToLower(item.String1[item.String1.Length-1]);

			if (!ContainsKey(key))
				Add(key, new List<AutoCorrectDataItem>());
			this[key].Add(item);
		}

		public bool Contains(string originalItem)
		{
			return Contains(originalItem, false);
		}

		/// <summary>
		/// Without checkChangeSetToo only the buckets count. With it, a match in NewList sets
		/// found, and a later match in DeleteList clears it again. An item that is both newly added
		/// and deleted in the change set therefore reports false.
		/// </summary>
		public bool Contains(string originalItem, bool checkChangeSetToo)
		{
			char key = Char.ToLower(originalItem[originalItem.Length - 1]);

			bool found = false;

			if (ContainsKey(key))
			{
				for (int i = 0; i < this[key].Count; i++)
				{
					// Items flagged by OnDeleteItem stay in their bucket but are skipped here, so
					// they no longer count as present.
					if (!((IIncrementalResourceDataItem)this[key][i]).Deleted)
					{
						if (this[key][i].String1 == originalItem)
						{
							found = true;
							break;
						}
					}
				}
			}

			if (checkChangeSetToo)
			{
				foreach (AutoCorrectDataItem item in changeSet.NewList)
				{
					if (item.Data.S1 == originalItem)
					{
						found = true;
						break;
					}
				}
				foreach (AutoCorrectDataItem item in changeSet.DeleteList)
				{
					if (item.Data.S1 == originalItem)
					{
						found = false;
						break;
					}
				}
			}

			return found;
		}


		/// <summary>
		/// Removes only the first exact match in the bucket, whether or not it is flagged deleted,
		/// and records nothing in the change set.
		/// </summary>
		public void Remove(string originalItem)
		{
			char key = Char.ToLower(originalItem[originalItem.Length - 1]);

			if (ContainsKey(key))
			{
				for (int i = 0; i < this[key].Count; i++)
				{
					if (this[key][i].String1 == originalItem)
					{
						this[key].RemoveAt(i);
						return;
					}
				}
			}
		}


		public IEnumerable<AutoCorrectDataItem> EasyIterator()
		{
			foreach (List<AutoCorrectDataItem> categorized in Values)
			{
				foreach (AutoCorrectDataItem item in categorized)
					yield return item;
			}
		}
		

		public void OnAddNew(AutoCorrectDataItem item)
		{
			changeSet.AddNew(item);
		}

		public void OnDeleteItem(AutoCorrectDataItem item)
		{
			((IIncrementalResourceDataItem)item).Deleted = true;
			changeSet.RemoveItem(item);
		}


		#region ISupportChangeSet Members

		public bool HasChanges
		{
			get { return changeSet != null && changeSet.HasChanges; }
		}

		#endregion

		#region IDataWithTimestamp Members

		public DateTime Timestamp
		{
			get; set;
		}

		#endregion

		#region ISupportChangeSet Members

		public object Data
		{
			get { return this; }
		}

		public object ChangeSet
		{
			get { return changeSet; }
		}

		/// <summary>
		/// A one-way switch: assigning false throws. Only the first assignment of true walks every
		/// item and gives each item still at the minimum timestamp a fresh timestamp and a cleared
		/// deleted flag. Later assignments of true do nothing.
		/// </summary>
		public bool DataIsOnServerSide
		{
			get
			{
				return dataIsOnServerSide;
			}
			set
			{
				if (!value)
					throw new ArgumentException("This can only be set to true.");
				if (!dataIsOnServerSide)
				{
					dataIsOnServerSide = true;
					foreach (AutoCorrectDataItem item in EasyIterator())
					{
						if (((IIncrementalResourceDataItem)item).Timestamp == TimeStampHelper.MinTimeStamp)
						{
							((IIncrementalResourceDataItem)item).Timestamp = TimeStampHelper.NewTimeStamp();
							((IIncrementalResourceDataItem)item).Deleted = false;
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Deserialization constructor that Dictionary's ISerializable support calls; it passes the
		/// stored entries to the base dictionary.
		/// </summary>
		protected AutoCorrectData(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public AutoCorrectData()
			: base()
		{
		}
	}
}
