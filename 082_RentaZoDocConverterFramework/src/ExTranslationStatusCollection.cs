/*
 * Typed list of ExTranslationSegmentStatus on top of CollectionBase. The typed Add, Insert,
 * Remove, IndexOf and Contains methods pass straight to the inner List. That List calls the
 * OnInsert, OnRemove, OnSet and OnValidate hooks, and each hook rejects any object whose exact
 * runtime type is not ExTranslationSegmentStatus. Because the base OnValidate is not called, a
 * null value throws from the GetType call.
 */
using System;
using System.Collections;

namespace RentaZo.DocConverterFramework
{
	//Status of translation (new, draft, approve, ...) series as in TTX
	public sealed class ExTranslationStatusCollection : CollectionBase
	{
		public ExTranslationSegmentStatus this[int index]
		{
			get
			{
				// An out-of-range index returns null instead of throwing, so callers must check
				// for null.
				if (index >= List.Count || index < 0)
					return null;
				return (ExTranslationSegmentStatus) List[index];
			}
			// The setter has no such check, so an out-of-range index throws from the inner List.
			set { List[index] = value; }
		}

		public int Add(ExTranslationSegmentStatus value)
		{
			return List.Add(value);
		}

		public int IndexOf(ExTranslationSegmentStatus value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, ExTranslationSegmentStatus value)
		{
			List.Insert(index, value);
		}

		public void Remove(ExTranslationSegmentStatus value)
		{
			List.Remove(value);
		}

		public bool Contains(ExTranslationSegmentStatus value)
		{
			return List.Contains(value);
		}

		protected override void OnInsert(int index, object value)
		{
            if (value.GetType() != typeof(ExTranslationSegmentStatus))
                throw new ArgumentException("value must be of type TranslationSegmentStatus.", "value");
        }

		protected override void OnRemove(int index, object value)
		{
            if (value.GetType() != typeof(ExTranslationSegmentStatus))
                throw new ArgumentException("value must be of type TranslationSegmentStatus.", "value");
        }

		protected override void OnSet(int index, object oldValue, object newValue)
		{
            if (newValue.GetType() != typeof(ExTranslationSegmentStatus))
                throw new ArgumentException("value must be of type TranslationSegmentStatus.", "newValue");
        }

        /// <summary>
        /// Compares exact types, so an instance of a derived type is rejected as well.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(ExTranslationSegmentStatus))
                throw new ArgumentException("value must be of type TranslationSegmentStatus.", "value");
        }
    }
}
