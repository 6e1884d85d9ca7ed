using System;
using System.Collections;

namespace RentaZo.Common
{
	/// <summary>
	/// Typed list of TranslationSegmentStatus; the On* overrides reject any other type, including
	/// subclasses, since the type check is exact.
	/// </summary>
	[Serializable]
	public class TranslationStatusCollection : CollectionBase
	{
		/// <summary>
		/// Get or set translation status by index. Returns null if index is not valid.
		/// </summary>
		public TranslationSegmentStatus this[int index]
		{
			get
			{
				// Out-of-range reads give null instead of throwing, but the setter below still
				// throws for a bad index.
				if ((index>=List.Count)||(index<0))
				{
					return null;
				}
				return (TranslationSegmentStatus)List[index];
			}
			set
			{
				List[index]=value;
			}
		}

		/// <summary>
		/// Add a segment status to the collection. Returns the index at which
		/// the new status has been inserted.
		/// </summary>
		public int Add(TranslationSegmentStatus value)
		{
			return List.Add(value);
		}
		/// <summary>
		/// Returns the index of the first appearance of a certain status in the collection.
		/// </summary>
		public int IndexOf(TranslationSegmentStatus value)
		{
			return List.IndexOf(value);
		}
		/// <summary>
		/// Insert a status at a certain point.
		/// </summary>
		public void Insert(int index, TranslationSegmentStatus value)
		{
			List.Insert(index,value);
		}
		/// <summary>
		/// Removes a certain status from the collection.
		/// </summary>
		public void Remove(TranslationSegmentStatus value)
		{
			List.Remove(value);
		}
		/// <summary>
		/// Returns true if the collection contains a certain status.
		/// </summary>
		public bool Contains(TranslationSegmentStatus value)
		{
			// If value is not of type TranslationSegmentStatus, 
			// this will return false.
			return List.Contains(value);
		}

		protected override void OnInsert(int index, Object value)
		{
			// A null value throws NullReferenceException here rather than ArgumentException, so
			// nulls can never be stored.
			if (value.GetType() != typeof(TranslationSegmentStatus))
				throw new ArgumentException("value must be of type TranslationSegmentStatus.", "value");
		}
		protected override void OnRemove(int index, Object value)
		{
			if (value.GetType() != typeof(TranslationSegmentStatus))
				throw new ArgumentException("value must be of type TranslationSegmentStatus.", "value");
		}
		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType() != typeof(TranslationSegmentStatus))
				throw new ArgumentException("value must be of type TranslationSegmentStatus.", "newValue");
		}
		/// <summary>
		/// Runs before every insert, remove and set, so the exact-type rule holds even for calls
		/// through the untyped IList interface.
		/// </summary>
		protected override void OnValidate(Object value)
		{
			if (value.GetType() != typeof(TranslationSegmentStatus))
				throw new ArgumentException("value must be of type TranslationSegmentStatus.", "value");
		}

		/// <summary>
		/// Clone this status collection.
		/// </summary>
		public TranslationStatusCollection Clone()
		{
			TranslationStatusCollection tsc=new TranslationStatusCollection();
			// Deep copy: each status is cloned, so changes to the copy never reach the statuses in
			// this collection.
			foreach (TranslationSegmentStatus tss in List)
			{
				tsc.Add(tss.Clone());
			}
			return tsc;
		}
	}
}
