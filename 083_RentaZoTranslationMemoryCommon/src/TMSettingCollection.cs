using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Strongly typed collection for TMSettings.
    /// </summary>
    [Serializable]
    public class TMSettingCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Adds a TMSettings.
        /// </summary>
        /// <param name="value">The TMSettings to add to the collection.</param>
        /// <returns>The index of the added item.</returns>
        public int Add(TMSettings value) // Adds an object to the end of the TMSettingCollection.
        {
            return (List.Add(value));
        }

        /// <summary>
        /// Gets the index of the TMSettings in the collection.
        /// </summary>
        /// <param name="value">The TMSettings.</param>
        /// <returns>The index of the TMSettings if contained; -1 otherwise.</returns>
        public int IndexOf(TMSettings value) // Returns the index in the TMSettingCollection of the specified object.
        {
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Inserts the specified TMSettings to the collection.
        /// </summary>
        /// <param name="index">Insertion index</param>
        /// <param name="value">The TMSettings to insert.</param>
        public void Insert(int index, TMSettings value) // Inserts an element into the TMSettingCollection at the specified index.
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes a TMSettings from the collection.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(TMSettings value) // Removes the first occurrence of a specific object from the TMSettingCollection.
        {
            List.Remove(value);
        }

        /// <summary>
        /// Query whether a TMSettings is contained in the collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns><c>true</c> if the TMSettings is contained, <c>false</c> otherwise.</returns>
        public bool Contains(TMSettings value) // Determines whether a TMSettingCollection contains a specific element.
        {
            return (List.Contains(value));
        }

        /// <summary>
        /// The exact type is required, so subclasses of TMSettings are rejected as well.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            if (value.GetType() != typeof(TMSettings))
            {
                throw new ArgumentException("value must be of type TMSettings.", "value");
            }
        }

        protected override void OnRemove(int index, object value)
        {
            if (value.GetType() != typeof(TMSettings))
            {
                throw new ArgumentException("value must be of type TMSettings.", "value");
            }
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (newValue.GetType() != typeof(TMSettings))
            {
                throw new ArgumentException("value must be of type TMSettings.", "newValue");
            }
        }

        /// <summary>
        /// CollectionBase calls this before it changes the list, and then calls the hooks above; a
        /// null value throws NullReferenceException on GetType rather than ArgumentException.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(TMSettings))
            {
                throw new ArgumentException("value must be of type TMSettings.", "value");
            }
        }
    }
}
