/*
 * Holds stopwords in lists keyed by the lowercased first character of each word, together with a
 * pending change set. The NoChange methods edit the stored lists directly. AddNew, Remove and
 * Change only record entries in the change set, which Contains can optionally take into account
 * and HasChanges reports. Switching to server side stamps untimed items so they take part in
 * timestamp-based change tracking.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Common.ResFx;
using RentaZo.Common.Interfaces;

namespace RentaZo.Common.LightResources.Stopwords
{
	/// <summary>
	/// A dictionary with some special methods.
	/// </summary>
	[Serializable]
	public class StopwordsData : Dictionary<char, List<StopwordsDataItem>>, ISupportChangeSet, IDataWithTimestamp
	{
		#region IDataWithTimestamp Members

		public DateTime Timestamp { get; set; }

		public object Data { get { return this; } }
		public object ChangeSet { get { return changeSet; } }
		private bool dataIsOnServerSide = false;

		/// <summary>
		/// A one-way switch: false throws. On the first switch, each item still at the minimum
		/// timestamp gets a fresh timestamp and is marked live.
		/// </summary>
		public bool DataIsOnServerSide
		{
			get { return dataIsOnServerSide; }
			set
			{
				if (!value)
					throw new ArgumentException("This can only be set to true.");
				if (!dataIsOnServerSide)
				{
					dataIsOnServerSide = true;
					foreach (StopwordsDataItem item in this.EasyIterator())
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

		IncrementalChangeData<StopwordsDataItem> changeSet = new IncrementalChangeData<StopwordsDataItem>();

		public StopwordsData()
			: base()
		{
		}

		protected StopwordsData(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// The word must be non-empty. Its lowercased first character picks the bucket, and
		/// duplicates are not checked here.
		/// </summary>
		public void AddNoChange(StopwordsDataItem item)
		{
			char c = char.ToLower(item.Word[0]);
			if (!this.ContainsKey(c))
				this.Add(c, new List<StopwordsDataItem>());
			this[c].Add(item);
		}

		public bool Contains(string word, bool caseSensitive)
		{
			StopwordsDataItem sdi;
			return this.Contains(word, caseSensitive, false, out sdi);
		}

		public bool Contains(string wordstr, bool caseSensitive, out StopwordsDataItem stopWord)
		{
			return this.Contains(wordstr, caseSensitive, false, out stopWord);
		}

		/// <summary>
		/// Searches only the word's bucket and skips tombstoned items; caseSensitive chooses
		/// invariant-culture comparison with or without case.
		/// </summary>
		public bool Contains(string word, bool caseSensitive, bool checkChangeSetToo, out StopwordsDataItem stopWord)
		{
			stopWord = null;
			char c = char.ToLower(word[0]);
			bool contained = false;
			if (this.ContainsKey(c))
				for (int i = 0; i < this[c].Count; ++i)
					if (!((IIncrementalResourceDataItem)this[c][i]).Deleted)
						if (string.Equals(this[c][i].Word, word, caseSensitive ? System.StringComparison.InvariantCulture : System.StringComparison.InvariantCultureIgnoreCase))
						{
							stopWord = this[c][i];
							contained = true;
							break;
						}

			if (checkChangeSetToo)
			{
				// A pending delete hides the stored word; a pending add, such as the edited copy
				// that Change puts in, shows it again.
				foreach (StopwordsDataItem item in changeSet.DeleteList)
					if (string.Equals(item.Word, word, caseSensitive ? System.StringComparison.InvariantCulture : System.StringComparison.InvariantCultureIgnoreCase))
					{
						contained = false;
						break;
					}
				foreach (StopwordsDataItem item in changeSet.NewList)
					if (string.Equals(item.Word, word, caseSensitive ? System.StringComparison.InvariantCulture : System.StringComparison.InvariantCultureIgnoreCase))
					{
						stopWord = item;
						contained = true;
						break;
					}
			}

			return contained;
		}

		/// <summary>
		/// Physically removes the first exact, case-sensitive match and leaves no tombstone; a word
		/// that is not there is ignored.
		/// </summary>
		public void RemoveNoChange(string originalItem)
		{
			char c = char.ToLower(originalItem[0]);
			if (base.ContainsKey(c))
				for (int i = 0; i < this[c].Count; ++i)
					if (string.Equals(this[c][i].Word, originalItem, StringComparison.InvariantCulture))
					{
						this[c].RemoveAt(i);
						return;
					}
		}

		public IEnumerable<StopwordsDataItem> EasyIterator()
		{
			foreach (List<StopwordsDataItem> item in this.Values)
				foreach (StopwordsDataItem item2 in item)
					yield return item2;
		}

		public void AddNew(StopwordsDataItem item)
		{
			changeSet.AddNew(item);
		}

		/// <summary>
		/// Marks the passed item as deleted immediately, before any change set is applied, and
		/// queues it for removal.
		/// </summary>
		public void Remove(StopwordsDataItem item)
		{
			((IIncrementalResourceDataItem)item).Deleted = true;
			changeSet.RemoveItem(item);
		}

		/// <summary>
		/// An edit is a delete of the old item plus an add of the new one. ApplyChanges processes
		/// deletes first, so the word ends up present.
		/// </summary>
		public void Change(StopwordsDataItem olditem, StopwordsDataItem newitem)
		{
			this.Remove(olditem);
			this.AddNew(newitem);
		}

		public bool HasChanges
		{
			get
			{
				return changeSet != null && changeSet.HasChanges;
			}
		}
	}
}
