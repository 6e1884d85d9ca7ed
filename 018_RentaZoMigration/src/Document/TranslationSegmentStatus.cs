using System;
using System.Collections.Generic;
using System.Collections;
using RentaZo.CoreStructures;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Contains the repetition information for the segment.
	/// Legacy copy for migration purposes - should never be changed.
	/// </summary>
	[Serializable]
	class LegacyRepetitionInfo
	{
		/// <summary>
		/// This is true when this repetition is the first occurance in the document.
		/// </summary>
		public bool IsFirstOccurrence;

		/// <summary>
		/// This is the number of repetitions of this segment in the document.
		/// </summary>
		public int Count;

		#region ctor

		public LegacyRepetitionInfo(bool isFirst, int count)
		{
			this.IsFirstOccurrence = isFirst;
			this.Count = count;
		}

		#endregion ctor
		
		#region public interface
		public void IncreaseRepCount()
		{
			this.Count++;
		}
		public void MakeFirstAndIncrease()
		{
			this.Count++;
			this.IsFirstOccurrence = true;
		}

		public bool IsRepetitionButNotFirst()
		{
			// The first occurrence of a repeated segment, or a segment with a count of 1, is not
			// counted as a repeat.
			return ((!this.IsFirstOccurrence) && this.Count > 1);
		}

		public LegacyRepetitionInfo Clone()
		{
			LegacyRepetitionInfo rv = new LegacyRepetitionInfo(this.IsFirstOccurrence, this.Count);
			return rv;
		}

		#endregion public interface
	}

	/// <summary>
	/// Legacy copy for migration purposes - should never be changed.
	/// </summary>
	[Serializable]
	class LegacyTranslationStatusCollection : CollectionBase
	{
		public LegacyTranslationSegmentStatus this[int index]
		{
			get 
			{ 
				// An index out of range returns null instead of throwing. The setter does throw
				// for an out-of-range index.
				if(index >= List.Count || index < 0) 
					return null;
				else
					return (LegacyTranslationSegmentStatus)List[index]; 
			}
			set 
			{ List[index] = value; }
		}

		public int Add (LegacyTranslationSegmentStatus value)
		{ return List.Add (value); }
		public int IndexOf(LegacyTranslationSegmentStatus value)
		{ return List.IndexOf (value); }
		public void Insert (int index, LegacyTranslationSegmentStatus value)
		{ List.Insert (index, value); }
		public void Remove (LegacyTranslationSegmentStatus value)
		{ List.Remove (value); }
		public bool Contains (LegacyTranslationSegmentStatus value)
		{ return List.Contains (value); }

		/// <summary>
		/// Overrides thje base class so type-safety can be enforced.
		/// </summary>
		/// <param name="index">Index of insertion.</param>
		/// <param name="value">Value to insert.</param>
		protected override void OnInsert(int index, Object value)
		{
			// Requires the exact type, so subclasses are rejected. A null value throws a
			// NullReferenceException here.
			if (value.GetType() != typeof(LegacyTranslationSegmentStatus)) 
				throw new ArgumentException ("value must be of type TranslationSegmentStatus.", "value");
		}

		/// <summary>
		/// Overrides thje base class so type-safety can be enforced.
		/// </summary>
		/// <param name="index">Index of insertion.</param>
		/// <param name="value">Value to insert.</param>
		protected override void OnRemove(int index, Object value)
		{
			if (value.GetType() != typeof(LegacyTranslationSegmentStatus)) 
				throw new ArgumentException ("value must be of type TranslationSegmentStatus.", "value");
		}

		/// <summary>
		/// Overrides thje base class so type-safety can be enforced.
		/// </summary>
		/// <param name="index">Index of insertion.</param>
		/// <param name="value">Value to insert.</param>
		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if (newValue.GetType() != typeof(LegacyTranslationSegmentStatus)) throw new ArgumentException("value must be of type TranslationSegmentStatus.", "newValue");
		}

		/// <summary>
		/// Overrides thje base class so type-safety can be enforced.
		/// </summary>
		/// <param name="index">Index of insertion.</param>
		/// <param name="value">Value to insert.</param>
		protected override void OnValidate(Object value)
		{
			if (value.GetType() != typeof(LegacyTranslationSegmentStatus)) 
				throw new ArgumentException ("value must be of type TranslationSegmentStatus.", "value");
		}

		public LegacyTranslationStatusCollection Clone()
		{
			LegacyTranslationStatusCollection rv = new LegacyTranslationStatusCollection();
			foreach (LegacyTranslationSegmentStatus s in this.List)
			{
				// A deep copy, where each status is cloned through
				// LegacyTranslationSegmentStatus.Clone.
				rv.Add (s.Clone ());
			}

			return rv;
		}
	}
}
